using Agent.Models;
using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace Agent.InkServer
{
    /// <summary>
    /// Client of the ink server's notebook catalogue (GET notebooks?updated=N, a JSON array of
    /// notebook entries, each read by NoteBook(JsonObject)).
    /// </summary>
    public class NoteServerChecker
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NoteServerChecker));
        private readonly string baseUrl = ConfigurationManager.AppSettings["InkServerUrl"];

        /// <summary>
        /// Notebooks updated at or after the given time (0: the whole catalogue). When the server
        /// cannot be read the list is empty.
        /// </summary>
        public async Task<List<NoteBook>> GetNoteList(int updated)
        {
            List<NoteBook> noteList = new List<NoteBook>();
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string text = await client.GetStringAsync(baseUrl + "notebooks?updated=" + updated);
                    foreach (JToken note in JArray.Parse(text))
                    {
                        noteList.Add(new NoteBook(JsonObject.Parse(note.ToString())));
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("Note list download failed", e);
            }
            return noteList;
        }
    }
}
