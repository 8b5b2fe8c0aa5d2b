/*
 * Runs the pen scenarios through the program's own panels and dialogs, with pens described in the
 * PEN_VIRTUAL_PENS JSON file that WritePens overwrites before each test. xUnit builds a new
 * instance for each test, so the constructor signs in as guest every time, and Dispose closes open
 * dialogs, disconnects every pen that is not WAITING and removes the pens listed in macs. Register
 * adds a pen as the scan dialog does and records its MAC; Connect presses its row's connect
 * button. Private fields and controls are reached by name through Field, and database reads run
 * through app.Ui.
 */
using Agent.Dialogs;
using Agent.Models;
using Agent.Panels;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Xunit;
using static Agent.Tests.AppFixture;

namespace Agent.Tests
{
    // Pen jobs (DESIGN.md jobs 5-11) with the virtual pens of the PEN_VIRTUAL_PENS file, through the
    // program's own panels and dialogs.
    [Collection("App")]
    public class PenJobsTests : IDisposable
    {
        private readonly AppFixture app;
        /// <summary>
        /// MACs of the pens registered by the current test, removed again in Dispose.
        /// </summary>
        private readonly List<string> macs = new List<string>();

        public PenJobsTests(AppFixture app)
        {
            this.app = app;
            app.Ui(() => app.Main.GuestLogin());
        }

        [Fact]
        public void SearchListsUnregisteredPensAndRegistersTheChosenOne()
        {
            WritePens(Pen("9C:7B:D2:00:01:01"), Pen("9C:7B:D2:00:01:02", penName: "Found pen"));
            Register("9C:7B:D2:00:01:01");
            // This pen is registered by the dialog, not by Register, so its MAC is added here for
            // Dispose.
            macs.Add("9C:7B:D2:00:01:02");

            app.Ui(() => Click(Field<Control>(RightPenPanel.GetInstance(), "btnScan")));
            DlgScan dlg = WaitForm<DlgScan>();
            Func<ScannedPenPanel[]> rows = () => app.Ui(() => Field<Panel>(dlg, "panelScanList").Controls.OfType<ScannedPenPanel>().ToArray());
            AppFixture.Wait(() => rows().Length > 0);
            // Half a second more lets later scan results arrive, so the check that only the
            // unregistered pen is listed cannot pass too early.
            System.Threading.Thread.Sleep(500);
            Assert.Equal(new[] { "9C:7B:D2:00:01:02" }, rows().Select(r => r.data.mac));
            // The scan list must not overlap the OK button.
            Assert.False(app.Ui(() => Field<Panel>(dlg, "panelScanList").Bounds.IntersectsWith(Field<Control>(dlg, "btnOK").Bounds)));
            app.Ui(() => { Click(rows()[0]); Click(Field<Control>(dlg, "btnOK")); });

            AppFixture.Wait(() => app.Ui(() => app.Main.penList.Any(p => p.mac == "9C:7B:D2:00:01:02" && p.isConnected)));
            AppFixture.Wait(() => "Found pen".Equals(Scalar("SELECT profilename FROM pens WHERE mac = @p", "9C:7B:D2:00:01:02")));
            // A tile's text is the profile name followed by the battery percent, here 80.
            AppFixture.Wait(() => LeftTiles().Contains("Found pen ( 80% )"));
        }

        [Fact]
        public void RegisteredPenConnectsFromItsRowAndStoresItsProfileName()
        {
            const string mac = "9C:7B:D2:00:02:01";
            WritePens(Pen(mac, battery: 64, penName: "Studio pen"));
            PeldevioPen pen = Register(mac, "old name");
            // The connect button must lie fully inside the width of the row's parent.
            Assert.True(app.Ui(() => Field<Control>(Row(mac), "btnConnect").Right <= Row(mac).Parent.ClientSize.Width));

            Connect(mac);

            // The name in the pen's profile replaces the 'old name' given at registration.
            AppFixture.Wait(() => pen.isConnected && "Studio pen".Equals(Scalar("SELECT profilename FROM pens WHERE mac = @p", mac)));
            AppFixture.Wait(() => LeftTiles().Contains("Studio pen ( 64% )"));
        }

        [Fact]
        public void PenWithoutANameGetsItsSubNameWrittenAndShownOnReconnect()
        {
            const string mac = "9C:7B:D2:00:0A:01";
            WritePens(Pen(mac));
            PeldevioPen pen = Register(mac);

            Connect(mac);
            // With no profile name, the program writes the pen's sub name into a profile on the
            // pen; after reconnecting, the tile shows it.
            AppFixture.Wait(() => PenFile(mac)["profiles"].Any(p => (string)p["values"]["penname"] == "Peldevio F30"));
            app.Ui(() => pen.Disconnect(true));
            AppFixture.Wait(() => pen.state == PeldevioPen.STATE.WAITING);
            Connect(mac);

            AppFixture.Wait(() => pen.isConnected && LeftTiles().Contains("Peldevio F30 ( 80% )"));
        }

        [Fact]
        public void WrongPasswordShowsTheRetryCountAndCancelDisconnects()
        {
            const string mac = "9C:7B:D2:00:03:01";
            WritePens(Pen(mac, password: "1234"));
            PeldevioPen pen = Register(mac);

            Connect(mac);
            DlgPassword dlg = EnterPassword("0000");
            // The expected text is the format string with '#' replaced by 1.
            AppFixture.Wait(() => app.Ui(() => Field<Label>(dlg, "labelErrorMsg").Visible && Field<Label>(dlg, "labelErrorMsg").Text == Str("DLG_PasswordErrorFormat").Replace('#', '1')));
            app.Ui(() => Click(Field<Control>(dlg, "btnClose")));
            // Closing the dialog ends the attempt: the pen goes back to WAITING and the dialog is
            // gone.
            AppFixture.Wait(() => pen.state == PeldevioPen.STATE.WAITING && app.Ui(() => !Application.OpenForms.OfType<DlgPassword>().Any()));
            Assert.False(pen.isConnected);

            Connect(mac);
            EnterPassword("1234");
            AppFixture.Wait(() => pen.isConnected);
        }

        [Fact]
        public void WrittenStrokesBecomeNotesPagesAndStrokes()
        {
            const string mac = "9C:7B:D2:00:04:01";
            // Note 704: the triples give a four-dot stroke on page 1 and a three-dot stroke on
            // page 2.
            WritePens(Pen(mac, strokes: new[] { Stroke(704, 1, 10, 10, 1000, 12, 11, 1200, 14, 12.5f, 1400, 16, 14, 1700), Stroke(704, 2, 20, 20, 2000, 21, 22, 2100, 22, 24, 2200) }));
            Register(mac);

            Connect(mac);

            AppFixture.Wait(() => 2L.Equals(Scalar("SELECT count(*) FROM strokes WHERE penid = @p", mac)));
            object[] s = Query("SELECT dotcount, dot, downtime, uptime, l, t, r, b, bookcode FROM strokes WHERE penid = @p ORDER BY id", mac);
            byte[] dot = (byte[])s[1];
            Assert.Equal(4L, s[0]);
            // 17 bytes per dot. At offset 17, the second dot, the test reads 1200 - 1000 = 200 as
            // a UInt16, then force 512 / 1023 as a float at 19; the third dot's x and y sit at 34
            // + 6 and 34 + 10.
            Assert.Equal(4 * 17, dot.Length);
            Assert.Equal(200, BitConverter.ToUInt16(dot, 17));
            Assert.Equal(512f / 1023, BitConverter.ToSingle(dot, 17 + 2));
            Assert.Equal(14f, BitConverter.ToSingle(dot, 2 * 17 + 6));
            Assert.Equal(12.5f, BitConverter.ToSingle(dot, 2 * 17 + 10));
            // Down and up times are stored as text; 1700 - 1000 = 700 ms apart.
            Assert.Equal(700, long.Parse((string)s[3]) - long.Parse((string)s[2]));
            // Bounds l, t, r, b: the dots span x 10..16 and y 10..14, each widened by 0.5, giving
            // 9.5, 9.5, 16.5, 14.5.
            Assert.Equal(new[] { 9.5, 9.5, 16.5, 14.5 }, s.Skip(4).Take(4).Cast<double>());
            Assert.Equal("3.27.704.1", s[8]);
            // Two pages of note 704, one for each stroke's page.
            Assert.Equal(2L, Scalar("SELECT count(*) FROM pages JOIN notes ON notes.id = pages.noteid WHERE notes.book = @p", 704));
        }

        [Fact]
        public void TapOnLinkedStrokesOpensTheUrlAndTheRecording()
        {
            const string mac = "9C:7B:D2:00:05:01";
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pen-browser")).FullName;
            string chrome = Path.Combine(dir, "chrome"), log = Path.Combine(dir, "log");
            // A shell script registered as the ChromeHTML open command appends its arguments to
            // the log, so opened URLs can be read back.
            File.WriteAllText(chrome, "#!/bin/sh\necho \"$@\" >> '" + log + "'\n");
            File.Delete(log);
            Process.Start("chmod", "+x " + chrome).WaitForExit();
            Registry.SetValue(@"HKEY_CLASSES_ROOT\ChromeHTML\shell\open\command", "", "\"" + chrome + "\" -- \"%1\"");
            // The extension's store page opens once per run (ShowExtensionPage); here it counts as shown.
            FieldInfo alerted = typeof(MainFrm).GetField("isExtensionAlert", Any);
            object wasAlerted = alerted.GetValue(app.Main);
            // Marked as already alerted so the extension page does not open and write to the log.
            alerted.SetValue(app.Main, true);
            // The audio link below names this two-second file in the guest folder.
            File.WriteAllBytes(Settings.GetInstance().saveLocation + "\\GUEST\\tap.wav", Wav(2));
            try
            {
                app.Ui(() =>
                {
                    // Each stored link stroke runs from x to x + 2 at height y on note 705.
                    app.Main.InsertStroke(mac, Line(705, 10, 10, "{\"type\":\"url\",\"url\":\"http://127.0.0.1/page\"}"));
                    app.Main.InsertStroke(mac, Line(705, 30, 30, "{\"type\":\"audio\",\"filename\":\"tap.wav\",\"timems\":1000}"));
                    // a link to a local file is not a web address: nothing opens it
                    app.Main.InsertStroke(mac, Line(705, 50, 50, "{\"type\":\"url\",\"url\":\"C:\\\\Users\\\\me\\\\notes.txt\"}"));
                });
                // The taps, two dots 50 ms apart, land at (11, 10) on the URL line, (51, 50) on
                // the local-file line and (31, 30) on the audio line, in that time order.
                WritePens(Pen(mac, strokes: new[] { Stroke(705, 1, 11, 10, 800, 11.05f, 10.05f, 850), Stroke(705, 1, 51, 50, 1200, 51.05f, 50.05f, 1250), Stroke(705, 1, 31, 30, 1600, 31.05f, 30.05f, 1650) }));
                Register(mac);

                Connect(mac);

                AppFixture.Wait(() => File.Exists(log) && File.ReadAllText(log).Contains("http://127.0.0.1/page"));
                AppFixture.Wait(() => app.Ui(() => Application.OpenForms.OfType<DlgSeekbar>().Any(d => d.Visible && d.state == DlgSeekbar.STATE.PLAY && d.filename.EndsWith("tap.wav"))));
                // The local-file tap comes before the audio tap; the extra half second leaves time
                // for any write to the log before it is checked.
                System.Threading.Thread.Sleep(500);
                Assert.DoesNotContain("notes.txt", File.ReadAllText(log));
            }
            finally
            {
                // Closes the player, removes the registry key and restores the flag even when a
                // wait above fails.
                app.Ui(() => Application.OpenForms.OfType<DlgSeekbar>().ToList().ForEach(d => d.Close()));
                Registry.ClassesRoot.DeleteSubKeyTree("ChromeHTML", false);
                alerted.SetValue(app.Main, wasAlerted);
            }
        }

        [Fact]
        public void RecordingPlayedToItsEndResumesOnASeekAndNoFileStaysOpenAfterClose()
        {
            string first = Settings.GetInstance().saveLocation + "\\GUEST\\first.wav", second = Settings.GetInstance().saveLocation + "\\GUEST\\second.wav";
            File.WriteAllBytes(first, Wav(2));
            File.WriteAllBytes(second, Wav(2));
            // as a tap on an audio link plays it (MainFrm.PlayLink), the second one from its last second
            app.Ui(() =>
            {
                DlgSeekbar.GetInstance().Show();
                DlgSeekbar.GetInstance().SetMedia(first, 0);
                // The second file starts at 2000 ms of its 2 seconds, so it plays to its end and
                // the dialog pauses.
                DlgSeekbar.GetInstance().SetMedia(second, 2000);
            });
            DlgSeekbar dlg = WaitForm<DlgSeekbar>();
            AppFixture.Wait(() => app.Ui(() => dlg.state == DlgSeekbar.STATE.PAUSE));

            // Moving the track bar is the seek that must resume playing.
            app.Ui(() => Field<MetroFramework.Controls.MetroTrackBar>(dlg, "trackBar").Value = 50);
            Assert.Equal(DlgSeekbar.STATE.PLAY, app.Ui(() => dlg.state));

            app.Ui(() => dlg.Close());
            foreach (string file in new[] { first, second })
            {
                // Opening each file with FileShare.None throws if anything still holds it open
                // after the dialog closed.
                File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            }
        }

        [Fact]
        public void TapThatFindsNoStrokeOpensNothingAndIsNotStored()
        {
            const string mac = "9C:7B:D2:00:06:01";
            // The first stroke, two dots 50 ms apart, lands on no stored stroke; only the later
            // three-dot stroke is stored.
            WritePens(Pen(mac, strokes: new[] { Stroke(706, 1, 50, 50, 800, 50.05f, 50.05f, 850), Stroke(706, 1, 10, 10, 2000, 12, 11, 2300, 14, 12, 2600) }));
            Register(mac);

            Connect(mac);

            AppFixture.Wait(() => 1L.Equals(Scalar("SELECT count(*) FROM strokes WHERE penid = @p", mac)));
            // No player was opened for that tap.
            Assert.False(app.Ui(() => Application.OpenForms.OfType<DlgSeekbar>().Any()));
        }

        [Fact]
        public void PenDetailShowsStatusRenamesAndSetsAPassword()
        {
            const string mac = "9C:7B:D2:00:07:01";
            WritePens(Pen(mac, penName: "Desk pen"));
            PeldevioPen pen = Register(mac);
            Connect(mac);
            AppFixture.Wait(() => pen.isConnected && pen.profileName == "Desk pen" && pen.battery == 80);
            RightPenDetailPanel detail = RightPenDetailPanel.GetInstance();

            // Clicking the pen's panel opens its detail view.
            app.Ui(() => Click(All(RightPenPanel.GetInstance()).OfType<PenSimplePanel>().Single(p => Field<PeldevioPen>(p, "data") == pen)));
            app.Ui(() =>
            {
                Assert.Equal(RightPanel.STATE.PEN, RightPanel.GetInstance().GetState());
                // Battery 80 and usedMem 20 from Pen() show as these labels and as the third image
                // of each icon set.
                Assert.Equal("80 %", Field<Label>(detail, "labelBatteryPercent").Text);
                Assert.Same(app.Main.ic_battery_b[2], Field<PictureBox>(detail, "imgBatteryLevel").Image);
                Assert.Equal("20 / 100 %", Field<Label>(detail, "labelFreeSpace").Text);
                Assert.Same(app.Main.ic_graph[2], Field<PictureBox>(detail, "imgFreeStorage").Image);
                Assert.Equal("v 1.10", Field<Label>(detail, "labelFirmVersion").Text);
            });

            // Queued with BeginInvoke so the test thread is free to find and fill in the dialog
            // the click opens.
            app.Main.BeginInvoke((MethodInvoker)(() => Click(Field<Control>(detail, "btnNewName"))));
            DlgNewName name = WaitForm<DlgNewName>();
            app.Ui(() => { Field<Control>(name, "tbNewName").Text = "Travel pen"; Click(Field<Control>(name, "btnOK")); });
            AppFixture.Wait(() => "Travel pen".Equals(Scalar("SELECT profilename FROM pens WHERE mac = @p", mac)) && LeftTiles().Contains("Travel pen ( 80% )"));
            // The new name is also written into the pen's first profile.
            Assert.Equal("Travel pen", (string)PenFile(mac)["profiles"][0]["values"]["penname"]);

            app.Main.BeginInvoke((MethodInvoker)(() => Click(Field<Control>(detail, "btnNewPassword"))));
            DlgPassword dlg = WaitForm<DlgPassword>();
            // The password is typed twice, as entry and confirmation.
            foreach (string digits in new[] { "5678", "5678" })
            {
                app.Ui(() => { Field<Control>(dlg, "tbPassword").Text = digits; Click(Field<Control>(dlg, "btnOK")); });
            }
            // Waits until the fixture closes at least one dialog that follows.
            AppFixture.Wait(() => app.CloseDialogs().Length > 0);
            Assert.Equal("5678", (string)PenFile(mac)["password"]);
            // The detail panel shows the four digits masked.
            Assert.Equal("●●●●", app.Ui(() => Field<Control>(detail, "tbNewPassword").Text));
        }

        [Fact]
        public void LowStorageAndLowBatteryShowTheirBalloons()
        {
            const string mac = "9C:7B:D2:00:08:01";
            WritePens(Pen(mac, usedMem: 75));
            PeldevioPen pen = Register(mac);
            Connect(mac);
            // usedMem 75 leaves 100 - 75 = 25, the number put into the storage alert.
            AppFixture.Wait(() => Balloons().Contains(Str("DLG_StorageAlert").Replace("#", "25")));
            app.Ui(() => pen.Disconnect(true));
            AppFixture.Wait(() => pen.state == PeldevioPen.STATE.WAITING);

            // The same pen with battery 25 and the default usedMem 20, so no storage alert this
            // time.
            WritePens(Pen(mac, battery: 25));
            string battery = Str("DLG_BatteryAlert").Replace("#", "25");
            try
            {
                // With battery alerts off no balloon shows; switching them on and refreshing the
                // battery must show it. finally switches them back on for other tests.
                Settings.GetInstance().isAlertBattery = false;
                Connect(mac);
                AppFixture.Wait(() => pen.isConnected && pen.battery == 25);
                Assert.DoesNotContain(battery, Balloons());

                Settings.GetInstance().isAlertBattery = true;
                app.Ui(() => pen.RefreshBattery());
                AppFixture.Wait(() => Balloons().Contains(battery));
            }
            finally
            {
                Settings.GetInstance().isAlertBattery = true;
            }
        }

        [Fact]
        public void DisconnectGoesBackToThePenListAndDeregisterKeepsTheStrokes()
        {
            const string mac = "9C:7B:D2:00:09:01";
            WritePens(Pen(mac, strokes: new[] { Stroke(709, 1, 10, 10, 500, 12, 11, 800, 14, 12, 1100) }));
            PeldevioPen pen = Register(mac);
            Connect(mac);
            AppFixture.Wait(() => 1L.Equals(Scalar("SELECT count(*) FROM strokes WHERE penid = @p", mac)));
            app.Ui(() => Click(All(RightPenPanel.GetInstance()).OfType<PenSimplePanel>().Single(p => Field<PeldevioPen>(p, "data") == pen)));

            app.Main.BeginInvoke((MethodInvoker)(() => Click(Field<Control>(RightPenDetailPanel.GetInstance(), "btnDisconnect"))));
            // Answers the confirmation dialog with Yes.
            AppFixture.Wait(() => app.CloseDialogs(DialogResult.Yes).Length > 0);
            AppFixture.Wait(() => pen.state == PeldevioPen.STATE.WAITING && app.Ui(() => Row(mac) != null));
            Assert.False(pen.isConnected);
            Assert.Equal(RightPanel.STATE.PEN_ALL, app.Ui(() => RightPanel.GetInstance().GetState()));

            app.Main.BeginInvoke((MethodInvoker)(() => Click(Field<Control>(Row(mac), "btnDelete"))));
            AppFixture.Wait(() => app.CloseDialogs(DialogResult.Yes).Length > 0);
            AppFixture.Wait(() => 0L.Equals(Scalar("SELECT count(*) FROM pens WHERE mac = @p", mac)));
            Assert.Null(app.Ui(() => Row(mac)));
            // Deregistering removes the pen's row but keeps its stroke.
            Assert.Equal(1L, Scalar("SELECT count(*) FROM strokes WHERE penid = @p", mac));
        }

        // Every pen this test connected is disconnected and every pen it registered is removed.
        public void Dispose()
        {
            app.CloseDialogs(DialogResult.Cancel);
            // Each pen not WAITING is disconnected in turn, waiting until it reaches WAITING.
            foreach (PeldevioPen pen in app.Ui(() => app.Main.penList.Where(p => p.state != PeldevioPen.STATE.WAITING).ToArray()))
            {
                app.Ui(() => pen.Disconnect(true));
                AppFixture.Wait(() => pen.state == PeldevioPen.STATE.WAITING);
            }
            app.Ui(() => app.Main.penList.Where(p => macs.Contains(p.mac)).ToList().ForEach(p => app.Main.RemovePen(p)));
        }

        private static object Pen(string mac, string password = "", int battery = 80, int usedMem = 20, string penName = null, object[] strokes = null)
        {
            // A profile is written only when a pen name is given.
            object[] profiles = penName == null ? new object[0] : new object[] { new { name = "PeldevioStudio", password = "PMStudio", values = new Dictionary<string, string> { { "penname", penName } } } };
            // Serialises to the fields of a pen entry in the file; battery defaults to 80 and used
            // memory to 20.
            return new { name = "Pen " + mac, mac, subName = "Peldevio F30", firmwareVersion = "1.10", maxForce = 1023, password, battery, usedMem, profiles, strokes = strokes ?? new object[0] };
        }

        // Dots given as x, y, time (ms after the pen is authenticated).
        private static object Stroke(int note, int page, params float[] xyt)
        {
            // xyt holds x, y, time triples; the integer division drops a trailing incomplete
            // group. Force is always 512.
            return new { section = 3, owner = 27, note, page, dots = Enumerable.Range(0, xyt.Length / 3).Select(i => new { x = xyt[3 * i], y = xyt[3 * i + 1], force = 512, time = (long)xyt[3 * i + 2] }) };
        }

        // A stored stroke on page 1 from (x, y) to (x + 2, y) carrying a link.
        private static Stroke Line(int note, float x, float y, string link)
        {
            // Adding x keeps downtimes apart when several lines are made in the same millisecond.
            long time = DateTimeOffset.Now.ToUnixTimeMilliseconds() + (long)x;
            Stroke stroke = new Stroke { section = 3, owner = 27, book = note, page = 1, downtime = time, uptime = time + 200, inklink = link };
            for (int i = 0; i < 3; i++)
            {
                stroke.dots.Add(new CDot(x + i, y) { Timestamp = time + 100 * i, Force = 512 });
            }
            return stroke;
        }

        private void WritePens(params object[] pens)
        {
            File.WriteAllText(Environment.GetEnvironmentVariable("PEN_VIRTUAL_PENS"), JsonConvert.SerializeObject(pens));
        }

        // The pen's entry as the pen keeps it (read again while the pen is rewriting the file).
        private static JToken PenFile(string mac)
        {
            JArray pens = null;
            // Tries again whenever a read catches the file half written.
            AppFixture.Wait(() => { try { pens = JArray.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("PEN_VIRTUAL_PENS"))); return true; } catch (JsonReaderException) { return false; } });
            return pens.First(p => (string)p["mac"] == mac);
        }

        // As the scan dialog hands a found pen to MainFrm.AddPen.
        private PeldevioPen Register(string mac, string name = "new pen")
        {
            PeldevioPen pen = new PeldevioPen { mac = mac, profileName = name };
            app.Ui(() => app.Main.AddPen(pen));
            macs.Add(mac);
            return pen;
        }

        private PenLightPanel Row(string mac)
        {
            return All(RightPenPanel.GetInstance()).OfType<PenLightPanel>().FirstOrDefault(p => p.data.mac == mac);
        }

        private void Connect(string mac)
        {
            app.Ui(() => Click(Field<Control>(Row(mac), "btnConnect")));
        }

        private DlgPassword EnterPassword(string digits)
        {
            DlgPassword dlg = WaitForm<DlgPassword>();
            app.Ui(() => { Field<Control>(dlg, "tbPassword").Text = digits; Click(Field<Control>(dlg, "btnOK")); });
            return dlg;
        }

        private T WaitForm<T>() where T : Form
        {
            T form = null;
            // Only visible forms count.
            AppFixture.Wait(() => (form = app.Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null);
            return form;
        }

        private string[] LeftTiles()
        {
            return app.Ui(() => All(LeftPenPanel.GetInstance()).Select(c => c.Text).ToArray());
        }

        private string[] Balloons()
        {
            // Balloons are found by type name and read by their text.
            return app.Ui(() => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "BalloonWindow").Select(f => f.Text).ToArray());
        }

        private object Scalar(string sql, object p)
        {
            return Query(sql, p)[0];
        }

        private object[] Query(string sql, object p)
        {
            return app.Ui(() =>
            {
                using (SQLiteCommand command = new SQLiteCommand(sql, app.Main.command.Connection))
                {
                    command.Parameters.AddWithValue("@p", p);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is read.
                        reader.Read();
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        return values;
                    }
                }
            });
        }

        // A silent 8 kHz 16-bit mono WAV file.
        private static byte[] Wav(int seconds)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            int data = 16000 * seconds;
            // Header sizes: RIFF 36 + data, fmt 16, PCM format 1, one channel; then 8000 Hz, byte
            // rate 16000, block align 2, 16 bits. Wav(2) gives 32000 data bytes in a 32044 byte
            // file.
            w.Write("RIFF".ToCharArray()); w.Write(36 + data); w.Write("WAVEfmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(data); w.Write(new byte[data]);
            return stream.ToArray();
        }

        private static IEnumerable<Control> All(Control control)
        {
            // Every descendant, each control listed before its children.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }
}
