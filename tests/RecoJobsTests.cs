/*
 * These xUnit tests drive the program's recorder panel and transfer dialog against a fake
 * recorder: a temp folder whose "X:" subfolders stand in for the device's drive, holding ver.txt,
 * one silent recording and matching stroke (.t) and coordinate (.c) files. MakeDevice builds that
 * folder, Connect registers it with the main form the way detection would, and each test then
 * works the UI through app.Ui or BeginInvoke and polls with AppFixture.Wait. Results are read back
 * from the strokes table through Scalar, keyed on the stroke's downtime: the recording's start in
 * milliseconds plus 500. Connect must run before StartTransfer or the panel's buttons, because
 * both read the device list and the connected flag.
 */
using Agent.Dialogs;
using Agent.Models;
using Agent.Panels;
using NAudio.Wave;
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Xunit;
using static Agent.Tests.AppFixture;

namespace Agent.Tests
{
    // R100 (RECO) jobs on a recorder folder laid out as the device's drive: <dir>/X:/SYSTEM, PEN_DATA, REC.
    [Collection("App")]
    public class RecoJobsTests
    {
        /// <summary>
        /// One fixture instance is shared by every test in the "App" collection, so the main form,
        /// the database and the Settings singleton carry over from test to test.
        /// </summary>
        private readonly AppFixture app;
        /// <summary>
        /// Written into the stroke record at bytes 11 to 16, and expected back as the stroke's
        /// penid.
        /// </summary>
        private const string Mac = "11:22:33:44:55:66";

        public RecoJobsTests(AppFixture app)
        {
            this.app = app;
        }

        // A device with one stroke of three dots written 500 ms into the recording recName (1 s of audio).
        private static R100 MakeDevice(string recName, bool damaged = false)
        {
            string drive = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "X");
            Directory.CreateDirectory(drive + ":/SYSTEM");
            Directory.CreateDirectory(drive + ":/PEN_DATA");
            Directory.CreateDirectory(drive + ":/REC");
            File.WriteAllText(drive + ":/SYSTEM/ver.txt", "[Dev Name] NPR-R100\r\n[Software Version] 1.0.5\r\n");
            using (WaveFileWriter wav = new WaveFileWriter(drive + ":/REC/" + recName + ".wav", new WaveFormat(8000, 16, 1)))
            {
                wav.Write(new byte[16000], 0, 16000);
            }

            byte[] stroke = new byte[64];
            stroke[0] = 0x54;
            BitConverter.GetBytes(601).CopyTo(stroke, 3);
            stroke[7] = 27;
            stroke[10] = 3;
            Mac.Split(':').Select(h => Convert.ToByte(h, 16)).ToArray().CopyTo(stroke, 11);
            // Bytes 0 to 30 form a header sealed into byte 31; bytes 32 to 62 form a second block
            // sealed into byte 63.
            Seal(stroke, 0, 31);
            // The downtime sits 500 ms after the recording's start, which the transfer test
            // expects back as the link's timems.
            BitConverter.GetBytes(MusicTime(recName) + 500).CopyTo(stroke, 32);
            BitConverter.GetBytes(100).CopyTo(stroke, 40);
            BitConverter.GetBytes(5).CopyTo(stroke, 44);
            BitConverter.GetBytes(32).CopyTo(stroke, 56);
            // The short 3 here matches the three dot records written to the .c file and the
            // dotcount the transfer test expects.
            BitConverter.GetBytes((short)3).CopyTo(stroke, 60);
            Seal(stroke, 32, 31);
            // The 1 is added after sealing, so a damaged record's last byte no longer equals its
            // sum; the damaged test expects error 201 for this.
            stroke[63] += (byte)(damaged ? 1 : 0);
            File.WriteAllBytes(drive + ":/PEN_DATA/NOTE0001.t", stroke);

            byte[] coord = new byte[32 + 3 * 16];
            coord[0] = 0x43;
            // Copies stroke bytes 3 to 16 (the 601, 27 and 3 values and the MAC) into coordinate
            // bytes 5 to 18, so both files carry the same identifying fields.
            Array.Copy(stroke, 3, coord, 5, 14);
            Seal(coord, 0, 31);
            // Three 16-byte dot records follow the 32-byte header; for n = 2 the record starts at
            // 32 + 32 = 64, and its checksum lands in byte 79, the array's last.
            for (int n = 0; n < 3; n++)
            {
                int start = 32 + 16 * n;
                coord[start] = 10;
                BitConverter.GetBytes((short)512).CopyTo(coord, start + 1);
                BitConverter.GetBytes((short)(10 + n)).CopyTo(coord, start + 3);
                BitConverter.GetBytes((short)20).CopyTo(coord, start + 5);
                coord[start + 7] = 25;
                coord[start + 8] = 50;
                Seal(coord, start, 15);
            }
            File.WriteAllBytes(drive + ":/PEN_DATA/NOTE0001.c", coord);

            // as RefreshR100List fills it from ver.txt and the drive
            return new R100 { drive = drive, devName = "NPR-R100", firmVersion = "1.0.5", memoryTotal = 8L << 30, memoryFree = 6L << 30 };
        }

        // The start of a recording named yyMMdd_HHmmss_fff, in milliseconds as Util.GetMusicTime counts them.
        private static long MusicTime(string recName)
        {
            return (long)(DateTime.ParseExact(recName, "yyMMdd_HHmmss_fff", null) - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// Stores the byte sum of buffer[start] to buffer[start + len - 1] in buffer[start + len],
        /// keeping only its low byte: bytes summing to 300 store 44.
        /// </summary>
        private static void Seal(byte[] buffer, int start, int len)
        {
            buffer[start + len] = (byte)buffer.Skip(start).Take(len).Sum(b => b);
        }

        // The recorder as CheckR100 reports it: listed, connected, and the RECO panel showing it.
        private void Connect(R100 device)
        {
            // The list is cleared first so this device is the only one listed, whatever an earlier
            // test added.
            app.Ui(() =>
            {
                app.Main.GuestLogin();
                app.Main.r100List.Clear();
                app.Main.r100List.Add(device);
                Settings.GetInstance().isR100Connected = true;
                app.Main.SetState((int)MainFrm.MENU.BTN_R100);
            });
        }

        /// <summary>
        /// Searches the panel's nested controls too and takes the first match; a missing name
        /// throws instead of returning null.
        /// </summary>
        private Control Find(string name)
        {
            return RightR100Panel.GetInstance().Controls.Find(name, true)[0];
        }

        private DlgR100DataTransfer StartTransfer(R100 device)
        {
            // BeginInvoke keeps the modal ShowDialog loop off the test thread; the test then polls
            // until the form appears and returns it.
            app.Main.BeginInvoke(new Action(() => new DlgR100DataTransfer(device).ShowDialog()));
            AppFixture.Wait(() => app.Ui(() => Application.OpenForms.OfType<DlgR100DataTransfer>().Any()));
            return app.Ui(() => Application.OpenForms.OfType<DlgR100DataTransfer>().First());
        }

        // Waits for a message box over the program and returns its text.
        private string WaitBox()
        {
            // The transfer dialog is itself modal, so it is left out; what remains are the boxes
            // it or the panel raised, and their texts are joined with spaces.
            Func<Form[]> boxes = () => Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is DlgR100DataTransfer)).ToArray();
            AppFixture.Wait(() => app.Ui(() => boxes().Any()));
            return app.Ui(() => string.Join(" ", boxes().Select(MessageText)));
        }

        private object Scalar(string sql, long downtime)
        {
            // Callers pass only the select list; ExecuteScalar returns the first column of the
            // first row, and count(*) comes back as a long.
            using (SQLiteCommand command = new SQLiteCommand(sql + " FROM strokes WHERE downtime = @t", app.Main.command.Connection))
            {
                // The downtime is bound as a string, not as a number.
                command.Parameters.AddWithValue("@t", downtime.ToString());
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void PanelShowsNoDeviceHereThenTheRecorderFormatsAndEjects()
        {
            app.Ui(() => app.Main.GuestLogin());
            Assert.False(app.Ui(() => app.Main.CheckR100()));
            app.Ui(() => app.Main.SetState((int)MainFrm.MENU.BTN_R100));
            // The no-device label is found by its localized text, since it is picked out by Text
            // rather than by name.
            Assert.True(app.Ui(() => RightR100Panel.GetInstance().Controls.Cast<Control>().Single(c => c.Text == Str("RECO_labelNoDevice")).Visible && !Find("btnFormat").Visible));

            R100 device = MakeDevice("200102_030405_000");
            Connect(device);
            Assert.Equal("v 1.0.5", app.Ui(() => Find("labelFirmVersion").Text));
            // 8L << 30 bytes is 8 GiB, shown as "8.00 GB".
            Assert.Equal("GB / 8.00 GB", app.Ui(() => Find("labelMaxSpace").Text));
            Assert.True(app.Ui(() => Find("panelSpace").Visible && Find("btnFormat").Visible && Find("btnDisconnect").Visible && Find("btnDataTransfer").Visible));

            // Queued with BeginInvoke because InitializeData raises a confirmation box that would
            // otherwise block this thread.
            app.Main.BeginInvoke(new Action(() => RightR100Panel.GetInstance().InitializeData()));
            Assert.Equal(Str("DLG_RecoFormat"), WaitBox());
            app.CloseDialogs(DialogResult.Yes);
            // Formatting empties PEN_DATA and REC but keeps SYSTEM/ver.txt.
            AppFixture.Wait(() => !Directory.EnumerateFiles(device.drive + ":/PEN_DATA").Any() && !Directory.EnumerateFiles(device.drive + ":/REC").Any());
            Assert.True(File.Exists(device.drive + ":/SYSTEM/ver.txt"));

            // with notifications off: a tray balloon left open makes Mono's NotifyIcon finalizer fail the run at exit
            Settings.GetInstance().isMinimizeNoti = true;
            app.Ui(() => ((Button)Find("btnDisconnect")).PerformClick());
            Settings.GetInstance().isMinimizeNoti = false;
            Assert.False(Settings.GetInstance().isR100Connected);
            Assert.True(app.Ui(() => RightR100Panel.GetInstance().Controls.Cast<Control>().Single(c => c.Text == Str("RECO_labelNoDevice")).Visible));
        }

        [Fact]
        public void TransferStoresTheRecordingAndStrokesWithAudioLinkAndEmptiesTheDevice()
        {
            R100 device = MakeDevice("200203_040506_000");
            long downtime = MusicTime("200203_040506_000") + 500;
            byte[] wav = File.ReadAllBytes(device.drive + ":/REC/200203_040506_000.wav");
            Connect(device);

            DlgR100DataTransfer dlg = StartTransfer(device);
            // The test treats btnOK becoming enabled as the end of the transfer and asserts only
            // after clicking it.
            AppFixture.Wait(() => app.Ui(() => dlg.Controls["btnOK"].Enabled));
            app.Ui(() => ((Button)dlg.Controls["btnOK"]).PerformClick());

            Assert.Equal(3L, Scalar("SELECT dotcount", downtime));
            Assert.Equal("3.27.601.5", Scalar("SELECT bookcode", downtime));
            Assert.Equal(Mac, Scalar("SELECT penid", downtime));
            Newtonsoft.Json.Linq.JObject link = Newtonsoft.Json.Linq.JObject.Parse((string)Scalar("SELECT inklink", downtime));
            Assert.Equal("audio", (string)link["type"]);
            Assert.Equal(500, (int)link["timems"]);
            // The link's filename is taken relative to the guest folder under saveLocation; its
            // bytes must equal the device's .wav exactly.
            string m4a = Settings.GetInstance().saveLocation + "\\GUEST\\" + (string)link["filename"];
            Assert.Equal(wav, File.ReadAllBytes(m4a));
            // A finished transfer removes both the stroke files and the recording from the device.
            Assert.Empty(Directory.GetFiles(device.drive + ":/PEN_DATA"));
            Assert.Empty(Directory.GetFiles(device.drive + ":/REC"));
            app.Ui(() => app.Main.CheckR100());
        }

        [Fact]
        public void CancelConfirmedDuringTheTransferImportsNothingAndKeepsTheDevice()
        {
            R100 device = MakeDevice("200405_060708_000");
            long downtime = MusicTime("200405_060708_000") + 500;
            Connect(device);

            // queued at once: the click and the Yes reach the dialog while its first step is awaited
            app.Main.BeginInvoke(new Action(() => new DlgR100DataTransfer(device).ShowDialog()));
            app.Main.BeginInvoke(new Action(() => ((Button)Application.OpenForms.OfType<DlgR100DataTransfer>().Single().Controls["btnCancel"]).PerformClick()));
            app.Main.BeginInvoke(new Action(() => Application.OpenForms.Cast<Form>().Single(f => f.Modal && !(f is DlgR100DataTransfer)).DialogResult = DialogResult.Yes));
            AppFixture.Wait(() => app.Ui(() => !Application.OpenForms.OfType<DlgR100DataTransfer>().Any()));
            // the transfer's remaining steps run on after the dialog has closed
            System.Threading.Thread.Sleep(1000);

            // No stroke row with this downtime exists, and no file whose name starts with the
            // recording's start time is in the guest folder.
            Assert.Equal(0L, Scalar("SELECT count(*)", downtime));
            Assert.Empty(Directory.GetFiles(Settings.GetInstance().saveLocation + "\\GUEST", MusicTime("200405_060708_000") + "_*"));
            // Both the .t and the .c file are still there, along with the one recording.
            Assert.Equal(2, Directory.GetFiles(device.drive + ":/PEN_DATA").Length);
            Assert.Single(Directory.GetFiles(device.drive + ":/REC"));
            app.Ui(() => app.Main.CheckR100());
        }

        [Fact]
        public void DamagedStrokeRecordEndsInError201AndKeepsEverything()
        {
            R100 device = MakeDevice("200304_050607_000", true);
            long downtime = MusicTime("200304_050607_000") + 500;
            Connect(device);

            StartTransfer(device);
            // The error message's "#" placeholder is filled with the code 201.
            Assert.Equal(Str("DLG_ErrorMsg").Replace("#", "201"), WaitBox());
            app.CloseDialogs();
            AppFixture.Wait(() => app.Ui(() => !Application.OpenForms.OfType<DlgR100DataTransfer>().Any()));

            Assert.Equal(0L, Scalar("SELECT count(*)", downtime));
            Assert.Equal(2, Directory.GetFiles(device.drive + ":/PEN_DATA").Length);
            Assert.Single(Directory.GetFiles(device.drive + ":/REC"));
            app.Ui(() => app.Main.CheckR100());
        }
    }
}
