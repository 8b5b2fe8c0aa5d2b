// Stands in for the Bluetooth pen itself: the virtual pens described in the JSON file whose path
// is in the environment variable PEN_VIRTUAL_PENS (example: virtual-pens.json). The file is the
// pens' memory: it is read at each scan and connect, and a pen's password and profile changes are
// written back to it.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Melrirel.Net
{
    internal class VirtualPen
    {
        public const string FILE_VARIABLE = "PEN_VIRTUAL_PENS";

        private static readonly object fileLock = new object();

        public string name = "";
        public string mac = "";         // "AA:BB:CC:DD:EE:FF"
        public string subName = "";
        public string firmwareVersion = "";
        public int maxForce;
        public string password = "";    // empty: the pen has none
        public int battery;
        public int usedMem;             // percent
        public List<OfflineDataInfo> offlineNotes = new List<OfflineDataInfo>();
        public List<Profile> profiles = new List<Profile>();
        public List<Stroke> strokes = new List<Stroke>();

        public class Profile
        {
            public string name = "";
            public string password = "";
            public Dictionary<string, string> values = new Dictionary<string, string>();
        }

        public class Stroke
        {
            public int section;
            public int owner;
            public int note;
            public int page;
            public List<StrokeDot> dots = new List<StrokeDot>();
        }

        public class StrokeDot
        {
            public float x;
            public float y;
            public int force;
            public long time;           // ms after the pen is authenticated
        }

        /// <summary>
        /// No variable or no file means no pen is in reach.
        /// </summary>
        public static List<VirtualPen> LoadAll()
        {
            string path = Environment.GetEnvironmentVariable(FILE_VARIABLE);
            lock (fileLock)
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    return new List<VirtualPen>();
                }
                return JsonConvert.DeserializeObject<List<VirtualPen>>(File.ReadAllText(path));
            }
        }

        public static VirtualPen Find(string mac)
        {
            return LoadAll().Find(pen => string.Equals(pen.mac, mac, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Writes this pen's state over its entry in the file; the other pens stay as they are.
        /// </summary>
        public void Save()
        {
            lock (fileLock)
            {
                List<VirtualPen> pens = LoadAll();
                int index = pens.FindIndex(pen => string.Equals(pen.mac, mac, StringComparison.OrdinalIgnoreCase));
                if (index >= 0)
                {
                    pens[index] = this;
                    var settings = new JsonSerializerSettings { ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() } };
                    File.WriteAllText(Environment.GetEnvironmentVariable(FILE_VARIABLE), JsonConvert.SerializeObject(pens, Formatting.Indented, settings));
                }
            }
        }
    }
}
