using Agent.Models;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Agent.InkServer
{
    /// <summary>
    /// Sign-in with the ink server (base address: the InkServerUrl setting). Login opens the sign-in
    /// page in the browser and waits on a loopback port for the code it sends back.
    /// </summary>
    public class SessionProvider
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SessionProvider));
        private static SessionProvider instance;
        private readonly string baseUrl = ConfigurationManager.AppSettings["InkServerUrl"];
        private HttpListener listener;

        public static SessionProvider GetInstance()
        {
            if (instance == null)
            {
                instance = new SessionProvider();
            }
            return instance;
        }

        public void Login()
        {
            // A sign-in still waiting is dropped.
            if (listener != null)
            {
                listener.Close();
            }
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string redirectUri = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();

            HttpListener current = new HttpListener();
            current.Prefixes.Add(redirectUri);
            current.Start();
            listener = current;

            string signInUrl = baseUrl + "signin?redirect_uri=" + Uri.EscapeDataString(redirectUri);
            Console.WriteLine("Sign in: " + signInUrl);
            try
            {
                Process.Start(signInUrl);
            }
            catch (Exception e)
            {
                log.Error("Sign in: no browser: " + e.Message);
            }

            Task.Run(() =>
            {
                try
                {
                    string code = null;
                    while (code == null)
                    {
                        HttpListenerContext ctx = current.GetContext();
                        code = ctx.Request.QueryString["code"];
                        byte[] page = Encoding.UTF8.GetBytes(code == null ? "" : "<html><body>Signed in. You can close this window.</body></html>");
                        ctx.Response.StatusCode = code == null ? 404 : 200;
                        ctx.Response.ContentType = "text/html; charset=utf-8";
                        ctx.Response.OutputStream.Write(page, 0, page.Length);
                        ctx.Response.Close();
                    }
                    current.Close();

                    Session session = RequestToken(new NameValueCollection
                    {
                        { "grant_type", "authorization_code" },
                        { "code", code },
                        { "redirect_uri", redirectUri }
                    });
                    if (session != null)
                    {
                        MainFrm.GetInstance().Invoke(new MethodInvoker(() =>
                        {
                            MainFrm.GetInstance().Login(session);
                        }));
                    }
                }
                catch (Exception e)
                {
                    log.Error("Sign in: " + e.Message);
                }
            });
        }

        /// <summary>
        /// A new session for the refresh token, or null when the server refuses it.
        /// </summary>
        public Session Refresh(string refreshToken)
        {
            return RequestToken(new NameValueCollection
            {
                { "grant_type", "refresh_token" },
                { "refresh_token", refreshToken ?? "" }
            });
        }

        private Session RequestToken(NameValueCollection form)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    Session session = JsonConvert.DeserializeObject<Session>(Encoding.UTF8.GetString(client.UploadValues(baseUrl + "token", form)));
                    session.issuedTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                    return session;
                }
            }
            catch (Exception e)
            {
                log.Error("Token: " + e.Message);
                return null;
            }
        }
    }
}
