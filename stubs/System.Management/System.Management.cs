// Stand-in for WMI (System.Management), which throws NotImplementedException under Mono.
// It answers "SELECT * FROM Win32_DiskDrive" from this machine's disks as Linux lists them
// under /sys/block (vendor and model of each disk), naming them as Windows does.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private const string blockPath = "/sys/block";

        private string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        [DllImport("libc")]
        private static extern IntPtr readlink(string path, byte[] buf, IntPtr bufsiz);

        public ManagementObjectCollection Get()
        {
            string className = query.Substring(query.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase) + 6).Trim();
            if (!className.Equals("Win32_DiskDrive", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Only Win32_DiskDrive is served here: " + query);
            }

            ManagementObjectCollection drives = new ManagementObjectCollection();
            List<string> disks = new List<string>(Directory.GetDirectories(blockPath));
            disks.Sort(StringComparer.Ordinal);
            foreach (string disk in disks)
            {
                // Physical disks have a device; loop, zram and device-mapper disks do not
                if (!Directory.Exists(Path.Combine(disk, "device")))
                {
                    continue;
                }

                string vendor = ReadValue(Path.Combine(disk, "device", "vendor"));
                string model = ReadValue(Path.Combine(disk, "device", "model"));

                byte[] buf = new byte[4096];
                int len = (int)readlink(disk, buf, (IntPtr)buf.Length);
                bool isUsb = len > 0 && Encoding.UTF8.GetString(buf, 0, len).Contains("/usb");

                // Windows names a USB disk "<vendor> <product> USB Device" and other disks by their model
                ManagementObject drive = new ManagementObject();
                drive.properties["Model"] = isUsb ? (vendor + " " + model + " USB Device").Trim() : model;
                drives.Add(drive);
            }
            return drives;
        }

        private static string ReadValue(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        internal Dictionary<string, object> properties = new Dictionary<string, object>();

        public object GetPropertyValue(string propertyName)
        {
            object value;
            return properties.TryGetValue(propertyName, out value) ? value : null;
        }
    }
}
