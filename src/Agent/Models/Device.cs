/*
 * Holds the profile name, MAC address, names, battery level, memory totals and firmware versions
 * of one device as public fields.
 */
using Melrirel.Net;

namespace Agent.Models
{
    public class Device
    {
        public string profileName;
        public string mac;
        public string devName;
        public string subName;
        public int battery;
        public long memoryTotal;
        public long memoryFree;
        public string firmVersion;
        public string lastFirmVersion;

        /// <summary>
        /// Starts every string as empty and every number as 0, so a freshly built Device holds no
        /// null strings.
        /// </summary>
        public Device()
        {
            this.profileName = "";
            this.mac = "";
            this.devName = "";
            this.subName = "";
            this.battery = 0;
            this.memoryTotal = 0;
            this.memoryFree = 0;
            this.firmVersion = "";
            this.lastFirmVersion = "";
        }
    }
}
