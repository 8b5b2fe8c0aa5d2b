using System.Collections.Generic;
using System.Text;
using Agent.Models;
using Newtonsoft.Json;

namespace Agent
{
    /// <summary>
    /// The user's settings and the program's run-time state, one instance for the whole program.
    /// GetData gives the saved part as JSON (MainFrm encrypts it into the settings file) and
    /// SetData restores it. The run-time state and the fixed values are never saved.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Settings
    {
        private static Settings instance;

        public static Settings GetInstance()
        {
            if (instance == null)
            {
                instance = new Settings();
            }
            return instance;
        }

        // The order must match the language combo box in RightSettingPanel.
        public enum SETTING_LANGUAGE
        {
            korean,
            english
        }

        //user settings (saved)
        [JsonProperty] public SETTING_LANGUAGE language = SETTING_LANGUAGE.korean;
        [JsonProperty] public Session account;
        [JsonProperty] public List<Session> accountList = new List<Session>();
        [JsonProperty] public bool isGuest = true;
        [JsonProperty] public string saveLocation = "";
        [JsonProperty] public int formWidth = 1200;
        [JsonProperty] public int formHeight = 900;
        [JsonProperty] public string lastUpdateDay = "";
        [JsonProperty] public bool isAutoSync = true;
        [JsonProperty] public bool isTrayEnabled = true;
        [JsonProperty] public bool isStartUp = false;
        [JsonProperty] public bool isUpR100 = true;
        [JsonProperty] public bool isMinimizeNoti = false;
        [JsonProperty] public bool isAlertBattery = true;
        [JsonProperty] public bool isOnBGM = true;

        //run-time state (not saved)
        public bool isR100Connected = false;
        public bool isInkLink = false;
        public int syncState = 0;        // 0 done, -1 syncing, 100 failed
        public int syncErrorCode = 0;    // one bit per failed step
        public string syncTime = "";
        public int dataHandle = 0;

        //fixed values
        public readonly string[] allowedPenList = { "Peldevio", "MelroVex" };
        public readonly string keyName = "penname";
        public readonly string peldevioStudioProfileName = "PeldevioStudio";
        public readonly string brareNorProfileName = "BrareNorNotes";
        public readonly byte[] profilePasswordStudio = Encoding.ASCII.GetBytes("PMStudio");
        public readonly byte[] profilePasswordNotes = Encoding.ASCII.GetBytes("PMNotes!");

        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private Settings()
        {
        }

        public string GetData()
        {
            return JsonConvert.SerializeObject(this, jsonSettings);
        }

        /// <summary>
        /// Throws (JsonException) when the text is not a settings object.
        /// </summary>
        public void SetData(string data)
        {
            JsonConvert.PopulateObject(data, this, jsonSettings);
        }
    }
}
