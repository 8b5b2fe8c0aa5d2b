// Stand-in for the notebook catalogue of the cloud ink server. It serves the catalogue
// (GET /notebooks?updated=N) and the notebooks' zips (GET /notebooks/<file>) from the folder
// data/notebooks beside this exe: catalogue.json lists the entries, and each entry's
// resource.zipimage names a zip file in that folder, sent as this server's address for it.
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;

namespace InkServer
{
    partial class Server
    {
        bool HandleCatalogue(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            if (ctx.Request.HttpMethod != "GET" || (path != "/notebooks" && !path.StartsWith("/notebooks/")))
            {
                return false;
            }
            Console.WriteLine("GET " + path);
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "notebooks");
            if (path == "/notebooks")
            {
                long updated = long.Parse(ctx.Request.QueryString["updated"] ?? "0");
                JArray notes = new JArray();
                foreach (JObject note in JArray.Parse(File.ReadAllText(Path.Combine(folder, "catalogue.json"))))
                {
                    if ((long)note["updated"] >= updated)
                    {
                        JObject resource = (JObject)note["resource"];
                        string zip = (string)resource["zipimage"];
                        resource["zipimage"] = ctx.Request.Url.GetLeftPart(UriPartial.Authority) + "/notebooks/" + zip;
                        resource["zipimage_size"] = new FileInfo(Path.Combine(folder, zip)).Length;
                        notes.Add(note);
                    }
                }
                SendJson(ctx, 200, notes);
                return true;
            }
            string file = Path.Combine(folder, Path.GetFileName(path));
            if (!File.Exists(file))
            {
                SendJson(ctx, 404, Error("not_found"));
                return true;
            }
            Send(ctx, 200, "application/zip", File.ReadAllBytes(file));
            return true;
        }
    }
}
