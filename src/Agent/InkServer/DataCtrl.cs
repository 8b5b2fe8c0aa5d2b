using Agent.Models.InkServer;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace Agent.InkServer
{
    /// <summary>
    /// Client of the ink server's user data (handles, data pointers, stroke pages) and file storage.
    /// On failure the calls return null or false and keep the server's error and HTTP status.
    /// </summary>
    internal class DataCtrl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DataCtrl));
        private static DataCtrl instance;
        private readonly string baseUrl = ConfigurationManager.AppSettings["InkServerUrl"];
        private string accessToken;
        private string lastError = "";
        private int lastErrorCode;

        public static DataCtrl GetInstance()
        {
            if (instance == null)
            {
                instance = new DataCtrl();
            }
            return instance;
        }

        public string GetLastError()
        {
            return lastError;
        }

        public int GetLastErrorCode()
        {
            return lastErrorCode;
        }

        public void SetAccessToken(string token)
        {
            accessToken = token;
        }

        public bool CheckToken(string token)
        {
            return Request("GET", "token/check", token, null) != null;
        }

        public UserDatahandleRes CreateHandle(string token)
        {
            return Parse<UserDatahandleRes>(Request("POST", "handles", token, "{}"));
        }

        public UserDatahandleRes GetHandleData(int handle)
        {
            return Parse<UserDatahandleRes>(Request("GET", "handles/" + handle, accessToken, null));
        }

        /// <summary>
        /// The data after the pointer (the handle's own pointer when none is given); null with error
        /// code 404 when there is none.
        /// </summary>
        public UserDataDownloadResList DownloadData(int handle, string pointer = null)
        {
            string query = pointer == null ? "" : "?pointer=" + Uri.EscapeDataString(pointer);
            return Parse<UserDataDownloadResList>(Request("GET", "handles/" + handle + "/data" + query, accessToken, null));
        }

        public bool UpdateDataPointer(int pointer, int handle)
        {
            return Request("PUT", "handles/" + handle + "/pointer", accessToken, new JObject { { "dataPointer", pointer.ToString() } }.ToString()) != null;
        }

        public UserDataUploadResList UploadData(int handle, string json)
        {
            return Parse<UserDataUploadResList>(Request("POST", "handles/" + handle + "/data", accessToken, json));
        }

        public List<string> GetFileList(string prefix)
        {
            string res = Request("GET", "files?prefix=" + Uri.EscapeDataString(prefix), accessToken, null);
            return res == null ? null : JObject.Parse(res)["files"].ToObject<List<string>>();
        }

        public string GetUploadUrl(string name, string mimeType)
        {
            string res = Request("POST", "files/upload-url", accessToken, new JObject { { "name", name }, { "mimeType", mimeType } }.ToString());
            return res == null ? null : (string)JObject.Parse(res)["url"];
        }

        public bool UploadFile(string url, string path, string mimeType)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = mimeType;
                    client.UploadData(url, "PUT", File.ReadAllBytes(path));
                    return true;
                }
            }
            catch (Exception e)
            {
                SetError(e);
                return false;
            }
        }

        public string GetDownloadUrl(string name)
        {
            string res = Request("GET", "files/download-url?name=" + Uri.EscapeDataString(name), accessToken, null);
            return res == null ? null : (string)JObject.Parse(res)["url"];
        }

        public bool DownloadFile(string url, string path)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    File.WriteAllBytes(path, client.DownloadData(url));
                    return true;
                }
            }
            catch (Exception e)
            {
                SetError(e);
                return false;
            }
        }

        /// <summary>
        /// pages is the JSON array of the page keys whose strokes link to the recording.
        /// </summary>
        public bool UploadMetaData(string name, long endTime, string pages)
        {
            JObject meta = new JObject { { "endTime", endTime }, { "pages", JArray.Parse(pages) } };
            return Request("PUT", "files/metadata?name=" + Uri.EscapeDataString(name), accessToken, meta.ToString()) != null;
        }

        public bool DeleteFile(string name)
        {
            return Request("DELETE", "files?name=" + Uri.EscapeDataString(name), accessToken, "") != null;
        }

        /// <summary>
        /// Sends a GET (body null) or a JSON body and returns the answer's text, or null on failure.
        /// </summary>
        private string Request(string method, string path, string token, string body)
        {
            lastError = "";
            lastErrorCode = 0;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    if (token != null)
                    {
                        client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                    }
                    if (body == null)
                    {
                        return client.DownloadString(baseUrl + path);
                    }
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return client.UploadString(baseUrl + path, method, body);
                }
            }
            catch (Exception e)
            {
                SetError(e);
                return null;
            }
        }

        private void SetError(Exception e)
        {
            lastError = e.Message;
            HttpWebResponse response = (e as WebException)?.Response as HttpWebResponse;
            if (response != null)
            {
                lastErrorCode = (int)response.StatusCode;
                try
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        lastError = (string)JObject.Parse(reader.ReadToEnd())["error"] ?? lastError;
                    }
                }
                catch (Exception)
                {
                }
            }
            log.Error("Ink server: " + lastErrorCode + " " + lastError);
        }

        private static T Parse<T>(string text) where T : class
        {
            return text == null ? null : JsonConvert.DeserializeObject<T>(text);
        }
    }
}
