namespace Melrirel.Net
{
    /// <summary>
    /// USB(HID) 모드.
    /// </summary>
    public enum UsbMode : byte
    {
        /// <summary>
        /// Byte-backed; Disk is 0, so a default UsbMode value is Disk.
        /// </summary>
        Disk = 0x00,
        Bulk = 0x01
    }
}
