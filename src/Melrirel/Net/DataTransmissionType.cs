/*
 * Byte-sized codes that mark data as an event (0) or a request-response (1).
 */
namespace Melrirel.Net
{
    public enum DataTransmissionType : byte
    {
        Event = 0x00,
        RequestResponse = 0x01,
    }
}
