// Stand-in for the cloud ink server: the sign-in service, the user data service and the file
// storage (and, in Catalogue.cs, the notebook catalogue). A small HTTP server on loopback that keeps
// its accounts, tokens, data and files in a folder, so they last between runs.
// Start: mono InkServer.exe <port> <data folder>    e.g. mono InkServer.exe 8898 /tmp/inkdata
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace InkServer
{
    partial class Server
    {
        const int PAGE_SIZE = 10;
        const int TOKEN_SECONDS = 3600;

        class Token
        {
            public string email;
            public DateTime expires;
        }

        class Handle
        {
            public int handleId;
            public string email;
            public string dataPointer = "0";
            public string createdAt;
            public string modifiedAt;
        }

        class Entry
        {
            public int id;
            public string email;
            public int handleId;
            public string mimeType;
            public string data;
            public string tag;
            public string createDate;
            public string uploadDate;
        }

        // Everything but the files; saved as state.json in the data folder.
        class State
        {
            public Dictionary<string, Token> accessTokens = new Dictionary<string, Token>();
            public Dictionary<string, string> refreshTokens = new Dictionary<string, string>();
            public List<Handle> handles = new List<Handle>();
            public List<Entry> data = new List<Entry>();
        }

        // A signed storage address: one file of one account, for upload or download.
        class Ticket
        {
            public string folder;
            public string name;
            public bool upload;
        }

        string dataDir;
        string baseUrl;
        HttpListener listener = new HttpListener();
        State state;
        Dictionary<string, string> codes = new Dictionary<string, string>();
        Dictionary<string, Ticket> tickets = new Dictionary<string, Ticket>();

        static void Main(string[] args)
        {
            new Server(args.Length > 0 ? int.Parse(args[0]) : 8898, args.Length > 1 ? args[1] : "inkdata").Run();
        }

        Server(int port, string dir)
        {
            dataDir = Path.GetFullPath(dir);
            Directory.CreateDirectory(dataDir);
            string statePath = Path.Combine(dataDir, "state.json");
            state = File.Exists(statePath) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(statePath)) : new State();
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(baseUrl);
        }

        void Run()
        {
            listener.Start();
            Console.WriteLine("InkServer listening on " + baseUrl + " with data in " + dataDir);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Dispatch(ctx);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    try
                    {
                        SendJson(ctx, 500, Error("server_error"));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        void Dispatch(HttpListenerContext ctx)
        {
            if (HandleCatalogue(ctx))
            {
                return;
            }
            string method = ctx.Request.HttpMethod;
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            var query = ctx.Request.QueryString;
            Console.WriteLine(method + " " + path);

            // sign-in service
            if (method == "GET" && path == "/signin")
            {
                SignInPage(ctx, query["redirect_uri"], 200, "");
                return;
            }
            if (method == "GET" && path == "/signin/code")
            {
                SignInCode(ctx, (query["email"] ?? "").Trim(), query["redirect_uri"]);
                return;
            }
            if (method == "POST" && path == "/token")
            {
                IssueToken(ctx, HttpUtility.ParseQueryString(ReadBody(ctx)));
                return;
            }
            // storage addresses carry their own ticket
            if (path.StartsWith("/storage/"))
            {
                Storage(ctx, method, path.Substring("/storage/".Length));
                return;
            }

            string email = GetUser(ctx);
            if (email == null)
            {
                SendJson(ctx, 401, Error("invalid_token"));
                return;
            }
            if (method == "GET" && path == "/token/check")
            {
                SendJson(ctx, 200, new JObject { { "email", email } });
                return;
            }

            // user data
            if (method == "POST" && path == "/handles")
            {
                var handle = new Handle { handleId = state.handles.Count + 1, email = email, createdAt = Now(), modifiedAt = Now() };
                state.handles.Add(handle);
                Save();
                SendJson(ctx, 200, HandleRes(handle));
                return;
            }
            Match match = Regex.Match(path, @"^/handles/(\d+)(/\w+)?$");
            if (match.Success)
            {
                int id = int.Parse(match.Groups[1].Value);
                Handle handle = state.handles.Find(h => h.handleId == id && h.email == email);
                string sub = match.Groups[2].Value;
                if (handle == null)
                {
                    SendJson(ctx, 404, Error("not_found"));
                }
                else if (method == "GET" && sub == "")
                {
                    SendJson(ctx, 200, HandleRes(handle));
                }
                else if (method == "PUT" && sub == "/pointer")
                {
                    handle.dataPointer = int.Parse((string)JObject.Parse(ReadBody(ctx))["dataPointer"]).ToString();
                    handle.modifiedAt = Now();
                    Save();
                    SendJson(ctx, 200, HandleRes(handle));
                }
                else if (method == "GET" && sub == "/data")
                {
                    DownloadData(ctx, email, int.Parse(query["pointer"] ?? handle.dataPointer));
                }
                else if (method == "POST" && sub == "/data")
                {
                    UploadData(ctx, handle, JArray.Parse(ReadBody(ctx)));
                }
                else
                {
                    SendJson(ctx, 405, Error("method_not_allowed"));
                }
                return;
            }

            // file storage
            string folder = Path.Combine(dataDir, "files", Key(email));
            string metaFolder = Path.Combine(dataDir, "meta", Key(email));
            string name = query["name"];
            if (method == "GET" && path == "/files")
            {
                string prefix = query["prefix"] ?? "";
                var names = Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).Where(n => n.StartsWith(prefix)) : new string[0];
                SendJson(ctx, 200, new JObject { { "files", new JArray(names.OrderBy(n => n)) } });
            }
            else if (method == "POST" && path == "/files/upload-url")
            {
                var body = JObject.Parse(ReadBody(ctx));
                if (!IsFileName((string)body["name"]))
                {
                    SendJson(ctx, 400, Error("invalid_name"));
                    return;
                }
                SendJson(ctx, 200, new JObject { { "url", NewTicket(folder, (string)body["name"], true) } });
            }
            else if (!IsFileName(name) || !File.Exists(Path.Combine(folder, name)))
            {
                SendJson(ctx, 404, Error("not_found"));
            }
            else if (method == "GET" && path == "/files/download-url")
            {
                SendJson(ctx, 200, new JObject { { "url", NewTicket(folder, name, false) } });
            }
            else if (method == "PUT" && path == "/files/metadata")
            {
                var meta = JObject.Parse(ReadBody(ctx));
                Directory.CreateDirectory(metaFolder);
                File.WriteAllText(Path.Combine(metaFolder, name + ".json"), meta.ToString());
                SendJson(ctx, 200, meta);
            }
            else if (method == "DELETE" && path == "/files")
            {
                File.Delete(Path.Combine(folder, name));
                File.Delete(Path.Combine(metaFolder, name + ".json"));
                SendJson(ctx, 200, new JObject { { "deleted", name } });
            }
            else
            {
                SendJson(ctx, 404, Error("not_found"));
            }
        }

        void SignInPage(HttpListenerContext ctx, string redirectUri, int status, string message)
        {
            if (redirectUri == null)
            {
                SendJson(ctx, 400, Error("invalid_request"));
                return;
            }
            string html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Sign in</title></head><body>"
                + "<h1>Sign in</h1><p>" + message + "</p>"
                + "<form method=\"get\" action=\"/signin/code\">"
                + "<input type=\"hidden\" name=\"redirect_uri\" value=\"" + WebUtility.HtmlEncode(redirectUri) + "\">"
                + "<label>E-mail <input type=\"email\" name=\"email\" required></label> "
                + "<button type=\"submit\">Sign in</button></form></body></html>";
            Send(ctx, status, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html));
        }

        // The form's target: sends the browser back to the program with a one-time code.
        void SignInCode(HttpListenerContext ctx, string email, string redirectUri)
        {
            if (!email.Contains("@"))
            {
                SignInPage(ctx, redirectUri, 400, "Enter an e-mail address.");
                return;
            }
            string code = NewKey();
            codes[code] = email;
            ctx.Response.Redirect(redirectUri + (redirectUri.Contains("?") ? "&" : "?") + "code=" + code);
            Send(ctx, 302, "text/plain", new byte[0]);
        }

        // grant_type authorization_code (code) or refresh_token (refresh_token); answers a session.
        void IssueToken(HttpListenerContext ctx, System.Collections.Specialized.NameValueCollection form)
        {
            string email = null;
            string refresh = form["refresh_token"];
            if (form["grant_type"] == "authorization_code" && form["code"] != null && codes.TryGetValue(form["code"], out email))
            {
                codes.Remove(form["code"]);
                refresh = NewKey();
            }
            else if (form["grant_type"] == "refresh_token" && refresh != null)
            {
                state.refreshTokens.TryGetValue(refresh, out email);
            }
            if (email == null)
            {
                SendJson(ctx, 400, Error("invalid_grant"));
                return;
            }
            string access = NewKey();
            state.accessTokens[access] = new Token { email = email, expires = DateTime.UtcNow.AddSeconds(TOKEN_SECONDS) };
            state.refreshTokens[refresh] = email;
            Save();
            SendJson(ctx, 200, new JObject
            {
                { "access_token", access },
                { "token_type", "bearer" },
                { "refresh_token", refresh },
                { "expires_in", TOKEN_SECONDS.ToString() },
                { "scope", "userdata files" },
                { "jti", NewKey() },
                { "email", email }
            });
        }

        string GetUser(HttpListenerContext ctx)
        {
            string auth = ctx.Request.Headers["Authorization"];
            Token token;
            if (auth == null || !auth.StartsWith("Bearer ") || !state.accessTokens.TryGetValue(auth.Substring(7), out token) || token.expires < DateTime.UtcNow)
            {
                return null;
            }
            return token.email;
        }

        // The account's entries after pointer, PAGE_SIZE at a time; 404 when there are none.
        void DownloadData(HttpListenerContext ctx, string email, int pointer)
        {
            var list = state.data.Where(d => d.email == email && d.id > pointer).ToList();
            if (list.Count == 0)
            {
                SendJson(ctx, 404, Error("no_data"));
                return;
            }
            var page = list.Take(PAGE_SIZE).ToList();
            SendJson(ctx, 200, new JObject
            {
                { "kind", "userDataList" },
                { "totalElements", page.Count },
                { "resultElements", new JArray(page.Select(EntryRes)) },
                { "nextDataPointer", page.Last().id.ToString() },
                { "previousDataPointer", pointer.ToString() },
                { "totalDataSize", page.Sum(d => d.data.Length) },
                { "hasMore", list.Count > PAGE_SIZE }
            });
        }

        void UploadData(HttpListenerContext ctx, Handle handle, JArray items)
        {
            var entries = new List<Entry>();
            foreach (JObject item in items)
            {
                var entry = new Entry
                {
                    id = state.data.Count + entries.Count + 1,
                    email = handle.email,
                    handleId = handle.handleId,
                    mimeType = (string)item["mimeType"],
                    data = (string)item["data"],
                    tag = (string)item["tag"],
                    createDate = (string)item["createDate"],
                    uploadDate = Now()
                };
                Convert.FromBase64String(entry.data);
                entries.Add(entry);
            }
            state.data.AddRange(entries);
            Save();
            SendJson(ctx, 200, new JObject
            {
                { "kind", "userDataList" },
                { "totalElements", entries.Count },
                { "resultElements", new JArray(entries.Select(EntryRes)) }
            });
        }

        void Storage(HttpListenerContext ctx, string method, string id)
        {
            Ticket ticket;
            if (!tickets.TryGetValue(id, out ticket))
            {
                SendJson(ctx, 404, Error("not_found"));
                return;
            }
            string path = Path.Combine(ticket.folder, ticket.name);
            if (ticket.upload && method == "PUT")
            {
                Directory.CreateDirectory(ticket.folder);
                using (var file = File.Create(path))
                {
                    ctx.Request.InputStream.CopyTo(file);
                }
                tickets.Remove(id);
                SendJson(ctx, 200, new JObject { { "name", ticket.name }, { "size", new FileInfo(path).Length } });
            }
            else if (!ticket.upload && method == "GET" && File.Exists(path))
            {
                Send(ctx, 200, "application/octet-stream", File.ReadAllBytes(path));
            }
            else
            {
                SendJson(ctx, 404, Error("not_found"));
            }
        }

        string NewTicket(string folder, string name, bool upload)
        {
            string id = NewKey();
            tickets[id] = new Ticket { folder = folder, name = name, upload = upload };
            return baseUrl + "storage/" + id;
        }

        JObject HandleRes(Handle handle)
        {
            return new JObject
            {
                { "handleId", handle.handleId },
                { "scope", "userdata" },
                { "dataPointer", handle.dataPointer },
                { "expireDate", "" },
                { "isActive", true },
                { "createdAt", handle.createdAt },
                { "modifiedAt", handle.modifiedAt }
            };
        }

        JObject EntryRes(Entry entry)
        {
            return new JObject
            {
                { "userDataId", entry.id.ToString() },
                { "uploadHandle", entry.handleId.ToString() },
                { "mimeType", entry.mimeType },
                { "data", entry.data },
                { "createDate", entry.createDate },
                { "uploadDate", entry.uploadDate }
            };
        }

        static bool IsFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name != "." && name != ".." && Path.GetFileName(name) == name;
        }

        // Folder name of an account.
        static string Key(string email)
        {
            using (var sha = SHA1.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(email.ToLowerInvariant()))).Replace("-", "").ToLowerInvariant();
            }
        }

        static string NewKey()
        {
            return Guid.NewGuid().ToString("N");
        }

        static string Now()
        {
            return DateTime.UtcNow.ToString("s");
        }

        static JObject Error(string error)
        {
            return new JObject { { "error", error } };
        }

        static string ReadBody(HttpListenerContext ctx)
        {
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        void Save()
        {
            File.WriteAllText(Path.Combine(dataDir, "state.json"), JsonConvert.SerializeObject(state, Formatting.Indented));
        }

        void SendJson(HttpListenerContext ctx, int status, JToken json)
        {
            Send(ctx, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToString()));
        }

        void Send(HttpListenerContext ctx, int status, string contentType, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
