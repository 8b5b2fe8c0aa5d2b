using Agent.Models;
using Agent.Panels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Agent.Tests.AppFixture;

namespace Agent.Tests
{
    // Job 16: the InkLink bridge, with a WebSocket client in place of the browser extension.
    [Collection("App")]
    public class InkLinkTests
    {
        private readonly AppFixture app;

        public InkLinkTests(AppFixture app)
        {
            this.app = app;
        }

        // Connects a virtual pen (PEN_VIRTUAL_PENS) that writes the given strokes after authentication.
        public static PeldevioPen ConnectPen(AppFixture app, string mac, string strokes)
        {
            // The file holds exactly this one pen, with no password and a maximum force of 1023,
            // replacing any pens written before; strokes is a JSON array inserted as is.
            File.WriteAllText(Environment.GetEnvironmentVariable("PEN_VIRTUAL_PENS"), "[{\"name\":\"Pen\",\"mac\":\"" + mac + "\",\"subName\":\"Peldevio F30\",\"maxForce\":1023,\"password\":\"\",\"battery\":80,\"strokes\":" + strokes + "}]");
            // The pen is created and connected through app.Ui, and the method returns once the pen
            // reports isConnected.
            PeldevioPen pen = app.Ui(() => new PeldevioPen { mac = mac, profileName = "Pen" });
            app.Ui(() => pen.Connect());
            AppFixture.Wait(() => pen.isConnected);
            return pen;
        }

        // Connects a WebSocket client as the extension; it answers {'cmd':'time'} with timeReply. Returns once
        // the server has called SetInkLink, whose CheckR100 clears isInkLink (no recorder is present here).
        private WebSocketSharp.WebSocket Extension(ConcurrentQueue<JObject> received, string timeReply)
        {
            // Setting isInkLink true first means its turning false in the wait below shows that
            // the server ran SetInkLink.
            app.Ui(() => Settings.GetInstance().isInkLink = true);
            var ws = new WebSocketSharp.WebSocket("ws://127.0.0.1:8899/");
            ws.OnMessage += (s, e) =>
            {
                JObject message = JObject.Parse(e.Data);
                // The reply is sent before the message is queued.
                if ((string)message["cmd"] == "time")
                {
                    ws.Send(timeReply);
                }
                received.Enqueue(message);
            };
            ws.Connect();
            AppFixture.Wait(() => WebSocketServer.GetInstance().IsConnected() && !Settings.GetInstance().isInkLink);
            return ws;
        }

        [Fact]
        public void ServerCallsSetInkLinkWhenTheExtensionComesAndGoes()
        {
            var ws = Extension(new ConcurrentQueue<JObject>(), "{}");
            // Without a recorder the first app tile stays unselected.
            Assert.False(app.Ui(() => LeftAppPanel.GetInstance().listTileApps[0].isSelect));

            // with a recorder the tile would be on; it goes off when the extension leaves
            app.Ui(() => LeftPanel.GetInstance().EnableApp((int)MainFrm.MENU.BTN_INKLINK, true));
            ws.Close();
            AppFixture.Wait(() => !app.Ui(() => LeftAppPanel.GetInstance().listTileApps[0].isSelect));
            Assert.False(WebSocketServer.GetInstance().IsConnected());
        }

        [Fact]
        public void WritingStoresTheExtensionsTimeLinkAndATapSendsPlay()
        {
            app.Ui(() => app.Main.GuestLogin());
            var received = new ConcurrentQueue<JObject>();
            var ws = Extension(received, "{\"type\":\"youtube\",\"id\":\"vid42\",\"time\":42}");
            // a recorder is present (CheckR100 would set it)
            app.Ui(() => Settings.GetInstance().isInkLink = true);

            // The first stroke runs from 1000 to 1700 ms; the second, two dots 80 ms apart at (12,
            // 11), lands on a point of the first and counts as a tap.
            PeldevioPen pen = ConnectPen(app, "9C:7B:D2:00:08:01", "[{\"section\":3,\"owner\":27,\"note\":8,\"page\":1,\"dots\":["
                + "{\"x\":10,\"y\":10,\"force\":300,\"time\":1000},{\"x\":12,\"y\":11,\"force\":300,\"time\":1200},{\"x\":14,\"y\":12.5,\"force\":300,\"time\":1400},{\"x\":16,\"y\":14,\"force\":300,\"time\":1700}]},"
                + "{\"section\":3,\"owner\":27,\"note\":8,\"page\":1,\"dots\":[{\"x\":12,\"y\":11,\"force\":300,\"time\":3000},{\"x\":12.05,\"y\":11.05,\"force\":300,\"time\":3080}]}]");
            // Two messages are awaited: the time request and the play request from the tap.
            AppFixture.Wait(() => received.Count >= 2);
            pen.Disconnect(true);
            ws.Close();

            JObject[] messages = received.ToArray();
            // Order matters: time first, then play carrying the id that came back in the reply.
            Assert.Equal("time", (string)messages[0]["cmd"]);
            Assert.Equal("play", (string)messages[1]["cmd"]);
            Assert.Equal("vid42", (string)messages[1]["id"]);
            Assert.Equal(37, (int)messages[1]["time"]);
            using (SQLiteCommand command = new SQLiteCommand("SELECT inklink FROM strokes WHERE bookcode = '3.27.8.1'", app.Main.command.Connection))
            {
                Assert.Equal("youtube", (string)JObject.Parse((string)command.ExecuteScalar())["type"]);
            }
        }
    }
}
