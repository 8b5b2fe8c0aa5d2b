/*
 * Drives sign-in, account removal and data sync end to end against the ink server the fixture
 * runs, reading results from the settings singleton, the account combo, the program's SQLite
 * database and the server's own API. Each test signs in through SignIn, which catches the sign-in
 * URL the program prints to the console and plays the browser's part by following the server's
 * redirect back to the program. Call and Token talk to the server directly, as a second device of
 * the same account would. Each test ends with SignOut, so the next test starts from the login
 * panel as a guest; tests that stop the server start it again in a finally block.
 */
using Agent.InkServer;
using Agent.Models;
using Agent.Panels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Agent.Tests.AppFixture;

namespace Agent.Tests
{
    // Jobs 3, 4 and 14: sign-in, log out / forget, data sync with the stand-in ink server the fixture starts.
    [Collection("App")]
    public class CloudJobsTests
    {
        /// <summary>
        /// Base URL of the server from the test config; every request below appends a relative path
        /// to it, so it must end with a slash.
        /// </summary>
        private static readonly string Server = ConfigurationManager.AppSettings["InkServerUrl"];
        private readonly AppFixture app;

        public CloudJobsTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void SignInCreatesHandleListsAccountAndSyncs()
        {
            // True turns auto-sync on, so a sync starts by itself after sign-in; the wait below
            // sees it finish.
            SignIn("signin@example.com", true);

            Assert.False(app.Ui(() => LoginPanel.GetInstance().Visible));
            // The combo lists the signed-in email first and the log-out entry last; SignOut relies
            // on that last position.
            Assert.Equal("signin@example.com", app.Ui(() => Combo().Items[0]));
            Assert.Equal(Str("LOGIN_Logout"), app.Ui(() => Combo().Items[Combo().Items.Count - 1]));
            // The handle id kept in the settings is also stored in the extra table and must exist
            // on the server for the account's token.
            Assert.Equal(Settings.GetInstance().dataHandle.ToString(), Scalar("SELECT value FROM extra WHERE id = 'handleId'"));
            Assert.Equal(Settings.GetInstance().dataHandle, (int)Call("GET", "handles/" + Settings.GetInstance().dataHandle, Settings.GetInstance().account.access_token, null)["handleId"]);
            // A synctime row together with syncState 0 is what this file takes as a finished,
            // successful sync.
            AppFixture.Wait(() => Scalar("SELECT value FROM extra WHERE id = 'synctime'") != null && Settings.GetInstance().syncState == 0);
            SignOut();
        }

        [Fact]
        public void ForgetAccountLogsOutAndTheNextAccountStartsApart()
        {
            SignIn("first@example.com", false);
            // The stroke at downtime 5000 belongs to the first account; after forgetting it and
            // signing in a second account, a count of zero strokes shows that none of it reached
            // the second account, locally or from the server.
            app.Ui(() => app.Main.InsertStroke("9c:7b:d2:00:00:01", NewStroke(5000)));
            app.Main.DataSync(true);
            Assert.Equal(0, Settings.GetInstance().syncState);
            SignOut();

            Assert.True(app.Ui(() => LoginPanel.GetInstance().Visible));
            Assert.True(Settings.GetInstance().isGuest);
            Assert.DoesNotContain(Settings.GetInstance().accountList, s => s.email == "first@example.com");

            SignIn("second@example.com", false);
            app.Main.DataSync(true);
            Assert.Equal(0, Settings.GetInstance().syncState);
            Assert.Equal("0", Scalar("SELECT count(*) FROM strokes"));
            SignOut();
        }

        [Fact]
        public void SyncUploadsAndDownloadsStrokesAndRecordings()
        {
            // SignIn returns the folder of the database file, which is where recordings (.m4a) are
            // written and read back after sync.
            string folder = SignIn("trip@example.com", false);
            Stroke mine = NewStroke(7000);
            // The blob is taken before the insert so the later download can be compared byte for
            // byte with what was written.
            byte[] blob = mine.GetDotBlob();
            app.Ui(() => app.Main.InsertStroke("9c:7b:d2:00:00:01", mine));
            File.WriteAllBytes(folder + "1700000000000_mine.m4a", new byte[] { 1, 2, 3 });

            app.Main.DataSync(true);
            Assert.Equal(0, Settings.GetInstance().syncState);
            // An empty prefix lists every file of the account.
            Assert.Contains("1700000000000_mine.m4a", Call("GET", "files?prefix=", Settings.GetInstance().account.access_token, null)["files"].Values<string>());

            // another device of the same account uploads a stroke and a recording
            string token = (string)Token("trip@example.com")["access_token"];
            // A new handle on the server acts as the other device; its page is posted as JSON with
            // the dots as a base64 blob, and the tag is built from section, owner, book and page
            // (3_27_603_2).
            int handle = (int)Call("POST", "handles", token, "{}")["handleId"];
            Stroke other = NewStroke(9000);
            JObject page = new JObject { { "version", 1 }, { "page", new JObject { { "section", 3 }, { "owner", 27 }, { "bookCode", 603 }, { "pageNumber", 2 }, { "strokes", new JArray(new JObject {
                { "mac", "9c:7b:d2:00:00:02" }, { "startTime", other.downtime }, { "updated", other.uptime }, { "dotCount", other.dots.Count }, { "dots", Convert.ToBase64String(other.GetDotBlob()) } }) } } } };
            Call("POST", "handles/" + handle + "/data", token, new JArray(new JObject { { "mimeType", "application/vnd.melrovex.stroke+json" },
                { "data", Convert.ToBase64String(Encoding.UTF8.GetBytes(page.ToString())) }, { "tag", "3_27_603_2" }, { "createDate", "2026-01-01T00:00:00" } }).ToString());
            using (WebClient client = new WebClient())
            {
                // The recording goes up in two steps: the server hands out an upload URL, and the
                // bytes are sent there with a PUT.
                client.UploadData((string)Call("POST", "files/upload-url", token, "{\"name\": \"1700000000001_other.m4a\", \"mimeType\": \"audio/m4a\"}")["url"], "PUT", new byte[] { 4, 5 });
            }

            // the own stroke is gone here: it comes back from the server with all its dots, forces and times
            Scalar("DELETE FROM strokes WHERE downtime = '7000'");
            // This sync must both restore the deleted own stroke and pull the other device's
            // stroke and recording.
            app.Main.DataSync(true);
            Assert.Equal(0, Settings.GetInstance().syncState);
            Assert.Equal(blob, app.Ui(() => new SQLiteCommand("SELECT dot FROM strokes WHERE downtime = '7000' AND uptime = '7300' AND dotcount = 4 AND bookcode = '3.27.603.1'", app.Main.command.Connection).ExecuteScalar()));
            Assert.Equal(other.GetDotBlob(), app.Ui(() => new SQLiteCommand("SELECT dot FROM strokes WHERE downtime = '9000' AND bookcode = '3.27.603.2'", app.Main.command.Connection).ExecuteScalar()));
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(folder + "1700000000001_other.m4a"));
            SignOut();
        }

        [Fact]
        public void SyncRefreshesAnExpiredToken()
        {
            SignIn("expired@example.com", false);
            // An unusable access token makes the sync renew it with the refresh token; the
            // token/check call then asks the server whether the new token belongs to the same
            // email.
            Settings.GetInstance().account.access_token = "expired";

            app.Main.DataSync(true);

            Assert.Equal(0, Settings.GetInstance().syncState);
            Assert.Equal("expired@example.com", Settings.GetInstance().account.email);
            Assert.Equal("expired@example.com", (string)Call("GET", "token/check", Settings.GetInstance().account.access_token, null)["email"]);
            SignOut();
        }

        [Fact]
        public void SyncWithTheServerDownShowsTheError()
        {
            SignIn("down@example.com", false);
            // With the server stopped the sync fails; finally starts the server again even if
            // DataSync throws, so later tests still have it.
            app.StopServer();
            try
            {
                app.Main.DataSync(true);
            }
            finally
            {
                app.StartServer();
            }

            // This failure leaves state 100 and error code 4, and the right settings panel shows
            // both the server error text and a line starting with the sync-failed text.
            Assert.Equal(100, Settings.GetInstance().syncState);
            Assert.Equal(4, Settings.GetInstance().syncErrorCode);
            string[] texts = app.Ui(() => Texts(RightSettingPanel.GetInstance()));
            Assert.Contains(Str("SYNC_ErrorServerComm"), texts);
            Assert.Contains(texts, t => t.StartsWith(Str("SET_SyncFailed")));

            // Once the server is back, a second sync resets the state and removes the error text.
            app.Main.DataSync(true);
            Assert.Equal(0, Settings.GetInstance().syncState);
            Assert.DoesNotContain(Str("SYNC_ErrorServerComm"), app.Ui(() => Texts(RightSettingPanel.GetInstance())));
            SignOut();
        }

        [Fact]
        public void SignInWhoseHandleCannotBeMadeGoesBackToTheLoginPanel()
        {
            app.StopServer();
            try
            {
                // Login is queued on the form's message loop; the 10 second wait fails the test if
                // creating the handle is retried without end while the server is down.
                IAsyncResult login = app.Main.BeginInvoke((MethodInvoker)(() => app.Main.Login(new Session { email = "nohandle@example.com", access_token = "a", refresh_token = "r" })));
                Assert.True(login.AsyncWaitHandle.WaitOne(10000), "the login retries for ever");
            }
            finally
            {
                app.StartServer();
                // The account entry is removed by hand so it does not stay in the settings list
                // for later tests.
                Settings.GetInstance().accountList.RemoveAll(s => s.email == "nohandle@example.com");
            }
            Assert.True(app.Ui(() => LoginPanel.GetInstance().Visible));
            Assert.True(Settings.GetInstance().isGuest);
        }

        [Fact]
        public void SyncBeforeTheCatalogueIsLoadedUploadsTheStrokes()
        {
            SignIn("early@example.com", false);
            app.Ui(() => app.Main.InsertStroke("9c:7b:d2:00:00:01", NewStroke(11000)));
            // Clearing isSetAllNote makes the sync run as if the notebook catalogue were not
            // loaded yet; finally sets it back because SignIn waits on it.
            app.Main.isSetAllNote = false;
            try
            {
                app.Main.DataSync(true);
            }
            finally
            {
                app.Main.isSetAllNote = true;
            }
            Assert.Equal(0, Settings.GetInstance().syncState);
            // The test takes datapointer '1' on the stroke as the mark that it was uploaded.
            Assert.Equal("1", Scalar("SELECT datapointer FROM strokes WHERE downtime = '11000'"));
            SignOut();
        }

        [Fact]
        public void AutoSyncTimerTickSyncs()
        {
            SignIn("timer@example.com", false);
            // No synctime row yet: with auto-sync off, sign-in did not sync, so the row that
            // appears below comes from the timer handler.
            Assert.Null(Scalar("SELECT value FROM extra WHERE id = 'synctime'"));

            // The handler is called directly, with null sender and arguments, instead of waiting
            // for the timer to fire.
            app.Main.OnTimerAutoSync(null, null);
            AppFixture.Wait(() => Scalar("SELECT value FROM extra WHERE id = 'synctime'") != null && Settings.GetInstance().syncState == 0);
            SignOut();
        }

        // Presses the Google button's action and does what the browser does; returns the account folder.
        private string SignIn(string email, bool autoSync)
        {
            // Checked first because without a non-loopback interface up the waits below would only
            // time out.
            Assert.True(NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback), "the program syncs only with a network interface up besides loopback");
            // Sign-in waits up to 30000 ms for the notebook catalogue to be loaded.
            AppFixture.Wait(() => app.Main.isSetAllNote, 30000);
            Settings.GetInstance().isAutoSync = autoSync;
            StringWriter output = new StringWriter();
            TextWriter stdout = Console.Out;
            // Console output is captured while Login runs, because the program prints the sign-in
            // URL there; finally puts stdout back.
            Console.SetOut(output);
            try
            {
                app.Ui(() => SessionProvider.GetInstance().Login());
            }
            finally
            {
                Console.SetOut(stdout);
            }
            // The redirect_uri value is cut from the printed URL up to the next whitespace and
            // unescaped, then escaped again for the server's signin/code request.
            string redirect = Uri.UnescapeDataString(Regex.Match(output.ToString(), @"Sign in: \S+redirect_uri=(\S+)").Groups[1].Value);
            HttpWebRequest request = WebRequest.CreateHttp(Server + "signin/code?email=" + Uri.EscapeDataString(email) + "&redirect_uri=" + Uri.EscapeDataString(redirect));
            // Following redirects carries the server's answer to the program's own redirect URI,
            // completing the sign-in as a browser would.
            request.AllowAutoRedirect = true;
            request.GetResponse().Close();
            // Done once both the settings and the combo show the new email; the next wait then
            // lets syncState leave -1.
            AppFixture.Wait(() => app.Ui(() => Settings.GetInstance().account.email == email && Combo().Text == email));
            AppFixture.Wait(() => Settings.GetInstance().syncState != -1);
            string db = app.Main.command.Connection.FileName;
            // The returned folder keeps its trailing separator, backslash or slash, so callers
            // append a file name directly.
            return db.Substring(0, db.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        // Forgets the account: the last item of the account combo.
        private void SignOut()
        {
            AppFixture.Wait(() => Settings.GetInstance().syncState != -1);
            // Selecting the last item, the log-out entry, forgets the account; the wait before it
            // holds off while syncState is -1.
            app.Ui(() => Combo().SelectedIndex = Combo().Items.Count - 1);
        }

        private ComboBox Combo()
        {
            return (ComboBox)app.Main.Controls.Find("cbAccount", true)[0];
        }

        private string Scalar(string sql)
        {
            // A null result, such as no matching row, stays null instead of throwing.
            return app.Ui(() => new SQLiteCommand(sql, app.Main.command.Connection).ExecuteScalar()?.ToString());
        }

        private static Stroke NewStroke(long downtime)
        {
            Stroke stroke = new Stroke { section = 3, owner = 27, book = 603, page = 1, downtime = downtime, uptime = downtime + 300 };
            for (int i = 0; i < 4; i++)
            {
                // The four dots differ in position, time (100 ms apart), force, tilt and twist, so
                // the blob comparison after a server round trip covers varied values in each
                // field.
                stroke.dots.Add(new CDot(10 + i * 1.5f, 20 + i * 0.25f) { Timestamp = downtime + i * 100, Force = 200 + i * 150, TiltX = 40 + i, TiltY = 60, Twist = i });
            }
            return stroke;
        }

        private static JObject Token(string email)
        {
            // The redirect URI points at a port where nothing listens; with auto-redirect off, the
            // code is read from the Location header instead.
            HttpWebRequest request = WebRequest.CreateHttp(Server + "signin/code?email=" + Uri.EscapeDataString(email) + "&redirect_uri=" + Uri.EscapeDataString("http://127.0.0.1:1/"));
            request.AllowAutoRedirect = false;
            string location;
            using (WebResponse response = request.GetResponse())
            {
                location = response.Headers["Location"];
            }
            using (WebClient client = new WebClient())
            {
                // Everything after code= is taken as the code, so the code must be the last
                // parameter of the Location URL.
                NameValueCollection form = new NameValueCollection { { "grant_type", "authorization_code" }, { "code", location.Substring(location.IndexOf("code=") + 5) } };
                return JObject.Parse(Encoding.UTF8.GetString(client.UploadValues(Server + "token", form)));
            }
        }

        private static JObject Call(string method, string path, string token, string body)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // With no body the request is always a GET, whatever method is passed; with a
                // body, the given method is sent.
                return JObject.Parse(body == null ? client.DownloadString(Server + path) : client.UploadString(Server + path, method, body));
            }
        }

        private static string[] Texts(Control control)
        {
            // Collects the texts of all nested controls depth first, then adds the control's own
            // text.
            return control.Controls.Cast<Control>().SelectMany(Texts).Concat(new[] { control.Text }).ToArray();
        }
    }
}
