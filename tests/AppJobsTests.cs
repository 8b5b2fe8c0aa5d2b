/*
 * Drives the running program from the shared App fixture: each check calls into MainFrm and its
 * panel singletons on the UI thread through app.Ui and reads private controls by name through
 * Field. Other checks start a second Pen Manager process from the test folder, beside the first,
 * and judge it only by the lines it prints to standard output before it is killed. Tests that
 * change the language, checkboxes, the registry or the settings file undo this in finally blocks
 * or at their end, because all tests in the collection share one MainFrm and one Settings
 * instance.
 */
using Agent.Panels;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using static Agent.Tests.AppFixture;

namespace Agent.Tests
{
    // Jobs 1, 2, 13, 17-19: start, guest mode, the settings panel and the window, through MainFrm and its panels.
    [Collection("App")]
    public class AppJobsTests
    {
        /// <summary>
        /// Folder of the test assembly; StartSecond launches Agent.exe from here, and SettingsFile
        /// is looked for here.
        /// </summary>
        private static readonly string Dir = Path.GetDirectoryName(typeof(AppJobsTests).Assembly.Location);
        /// <summary>
        /// The file SaveSettings writes and a second process reads; tests that write it delete it
        /// again when they finish.
        /// </summary>
        private static readonly string SettingsFile = Path.Combine(Dir, "settings");
        private readonly AppFixture app;

        public AppJobsTests(AppFixture app)
        {
            this.app = app;
        }

        // --- Start (jobs 1, 17) ---

        [Fact]
        public void StartRunsTheLoadToItsEnd()
        {
            // All checks run inside one UI-thread call, since the tray icon, panels and timers
            // belong to that thread.
            app.Ui(() =>
            {
                NotifyIcon tray = Field<NotifyIcon>(app.Main, "systemTray");
                Assert.True(tray.Visible && tray.Icon != null);
                Assert.Equal(new[] { "Pen Manager", "Exit" }, tray.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Same(Field<Control>(app.Main, "menuPanel"), LeftPanel.GetInstance().Parent);
                Assert.Same(Field<Control>(app.Main, "viewPanel"), RightPanel.GetInstance().Parent);
                Assert.Equal(new Point(300, 95), RightPanel.GetInstance().Parent.Location);
                Assert.Same(app.Main, LoginPanel.GetInstance().Parent);
                Assert.True(Field<System.Timers.Timer>(app.Main, "batteryTimer").Enabled);
                // the update host cannot be reached: no update, and the start goes on
                Assert.False((bool)typeof(MainFrm).GetMethod("UpdateCheck", Any).Invoke(app.Main, null));
            });
            // the server's three-part version against the program's four-part one
            MethodInfo version = typeof(LiveUpdater).GetMethod("getVersionAsLong", Any);
            // The higher third part must win over the four-part string, so a version cannot rank
            // lower or higher just for having fewer parts.
            Assert.True((long)version.Invoke(new LiveUpdater(), new object[] { "1.2.4" }) > (long)version.Invoke(new LiveUpdater(), new object[] { "1.2.3.9" }));
        }

        [Fact]
        public void SecondStartWhileOneRunsEndsOnPortIsRunning()
        {
            // Filled from the process's output-reading thread, so every read goes through Has,
            // which takes the same lock.
            List<string> output = new List<string>();
            using (Process second = StartSecond(output))
            {
                // Waits up to a minute for the second process to reach its web socket step, then
                // three seconds more to show that it stays held there.
                AppFixture.Wait(() => Has(output, "Set web socket"), 60000);
                Thread.Sleep(3000);
                // held by its DLG_PortIsRunning box, after which it kills itself
                Assert.False(second.HasExited);
                // It must never get as far as the note server step.
                Assert.False(Has(output, "Set note server"));
                second.Kill();
            }
            // The first program must still be running after the second one is killed.
            Assert.True(app.Ui(() => app.Main.IsHandleCreated));
        }

        [Fact]
        public void SettingsSurviveSaveSettingsAndARestart()
        {
            ShowSettings();
            RightSettingPanel panel = RightSettingPanel.GetInstance();
            // The five boxes pair up, in order, with the five keys read from the restarted
            // process's JSON below: cbTrayEnable with isTrayEnabled, cbUpR100Connect with
            // isUpR100, and so on.
            string[] boxes = { "cbTrayEnable", "cbUpR100Connect", "mtMinimizeNoti", "mtAlertBattery", "mtBGM" };
            // Kept both to restore each box afterwards and to expect its inverted value after the
            // restart.
            bool[] before = app.Ui(() => boxes.Select(b => Field<CheckBox>(panel, b).Checked).ToArray());
            List<string> output = new List<string>();
            try
            {
                app.Ui(() =>
                {
                    // Index 1 must come back as language 1 from the second process.
                    Field<ComboBox>(panel, "comboLanguage").SelectedIndex = 1;
                    foreach (string b in boxes)
                    {
                        Field<CheckBox>(panel, b).Checked = !Field<CheckBox>(panel, b).Checked;
                    }
                    // Writes SettingsFile, which the second process reads when it starts.
                    app.Main.SaveSettings();
                });
                using (Process second = StartSecond(output))
                {
                    // The second process is expected to print one line starting with '{' that
                    // holds its settings as JSON; it is parsed after the process is killed.
                    AppFixture.Wait(() => Has(output, "{"), 60000);
                    second.Kill();
                }
            }
            finally
            {
                app.Ui(() =>
                {
                    // Index 0 is the language the other tests expect, as
                    // LanguageChangesThePanelTexts also ends on it.
                    Field<ComboBox>(panel, "comboLanguage").SelectedIndex = 0;
                    for (int i = 0; i < boxes.Length; i++)
                    {
                        Field<CheckBox>(panel, boxes[i]).Checked = before[i];
                    }
                });
                File.Delete(SettingsFile);
            }
            // First cannot fail here: Wait already found a line starting with '{'.
            JObject restarted = JObject.Parse(output.First(l => l.StartsWith("{")));
            Assert.Equal(1, (int)restarted["language"]);
            // Each key must hold the opposite of the state its box had before the toggle.
            Assert.Equal(before.Select(b => !b), new[] { "isTrayEnabled", "isUpR100", "isMinimizeNoti", "isAlertBattery", "isOnBGM" }.Select(k => (bool)restarted[k]));
        }

        [Fact]
        public void ADamagedSettingsFileIsRefused()
        {
            // A fresh save gives a known good file to damage.
            app.Ui(() => app.Main.SaveSettings());
            char[] text = File.ReadAllText(SettingsFile).ToCharArray();
            // The middle character is swapped for a different one ('A' becomes 'B', anything else
            // becomes 'A'), so the text always changes, whatever it held.
            text[text.Length / 2] = text[text.Length / 2] == 'A' ? 'B' : 'A';
            File.WriteAllText(SettingsFile, new string(text));
            List<string> output = new List<string>();
            try
            {
                using (Process second = StartSecond(output))
                {
                    // Waits for the settings step, then five more seconds to show that the process
                    // stays held before reading any settings or fonts.
                    AppFixture.Wait(() => Has(output, "Set setting options"), 60000);
                    Thread.Sleep(5000);
                    // held by its DLG_SettingsError box: the text never reached Settings
                    Assert.False(second.HasExited || Has(output, "{") || Has(output, "Set fonts"));
                    second.Kill();
                }
            }
            finally
            {
                File.Delete(SettingsFile);
            }
        }

        // --- Guest mode (job 2) ---

        [Fact]
        public void GuestLinkOpensTheGuestDatabaseAndPenList()
        {
            // Logging out first brings the login panel back, whatever state earlier tests left.
            app.Ui(() => app.Main.Logout());
            Assert.True(app.Ui(() => LoginPanel.GetInstance().Visible));

            app.Ui(() => Click(Field<Control>(LoginPanel.GetInstance(), "linkLabelGuest")));

            Assert.False(app.Ui(() => LoginPanel.GetInstance().Visible));
            Assert.Equal("GUEST", app.Ui(() => Field<ComboBox>(app.Main, "cbAccount").Text));
            // The separators are literal backslashes, so this matches only if the program joins
            // the guest folder the same way.
            Assert.True(File.Exists(Settings.GetInstance().saveLocation + "\\GUEST\\data"));
            // Uses the connection MainFrm holds, so the count comes from the database that guest
            // mode just opened.
            using (SQLiteCommand command = new SQLiteCommand("SELECT count(*) FROM pens", app.Main.command.Connection))
            {
                // SQLite returns count(*) as a long, hence the cast of Count before comparing.
                Assert.Equal((long)app.Main.penList.Count, command.ExecuteScalar());
            }
        }

        // --- Settings panel (job 13, 19) ---

        [Fact]
        public void StartWithWindowsRegistersTheLogonTaskAndRemovesIt()
        {
            // The TaskScheduler classes here save each task as a file named after it under the
            // user's home folder, so registration is checked by reading that file.
            string task = Path.Combine(AppFixture.Home, ".TaskScheduler", "Tasks", "Pen Manager");
            ShowSettings();
            CheckBox box = Field<CheckBox>(RightSettingPanel.GetInstance(), "cbAutoStart");

            // Checking the box must register the task at once, before the file is loaded on the
            // next line.
            app.Ui(() => box.Checked = true);
            XElement xml = XDocument.Load(task).Root;
            Assert.True(Settings.GetInstance().isStartUp);
            // The registered action must start this same executable, and a logon trigger must
            // start it.
            Assert.Equal(Application.ExecutablePath, (string)xml.Element("Actions").Element("Exec").Element("Command"));
            Assert.NotNull(xml.Element("Triggers").Element("LogonTrigger"));

            // Unchecking must delete the task file again.
            app.Ui(() => box.Checked = false);
            Assert.False(File.Exists(task));
        }

        [Fact]
        public void LanguageChangesThePanelTexts()
        {
            ShowSettings();
            RightSettingPanel panel = RightSettingPanel.GetInstance();
            // Reads the settings title and the FAQ tile's label in one UI call each time it is
            // invoked.
            Func<string[]> texts = () => app.Ui(() => new[] { Field<Label>(panel, "title").Text, Field<BaseButton>(LeftCSPanel.GetInstance(), "tileCS").label.Text });
            try
            {
                // Index 1 must give the English texts and index 0 the Korean ones, compared with
                // the resource table in each culture rather than with fixed strings.
                app.Ui(() => Field<ComboBox>(panel, "comboLanguage").SelectedIndex = 1);
                Assert.Equal(new[] { Str("SET_Settings", "en-US"), Str("SET_FAQ", "en-US") }, texts());
                app.Ui(() => Field<ComboBox>(panel, "comboLanguage").SelectedIndex = 0);
                Assert.Equal(new[] { Str("SET_Settings", "ko-KR"), Str("SET_FAQ", "ko-KR") }, texts());
                Assert.Equal("Pen Manager Ver " + typeof(MainFrm).Assembly.GetName().Version, app.Ui(() => Field<Label>(panel, "labelAppVersion").Text));
            }
            finally
            {
                app.Ui(() => Field<ComboBox>(panel, "comboLanguage").SelectedIndex = 0);
            }
        }

        [Fact]
        public void SwitchingAutoSyncOffStopsTheAutomaticSyncs()
        {
            ShowSettings();
            CheckBox toggle = Field<CheckBox>(RightSettingPanel.GetInstance(), "mtAutoSync");
            bool before = app.Ui(() => toggle.Checked);
            app.Ui(() =>
            {
                // Switched on first, because setting Checked to the value it already has raises no
                // change, and turning it off must be a real change.
                toggle.Checked = true;
                // Started here so that switching the toggle off has a running timer to stop.
                app.Main.syncTimer.Start();    // the 15-minute timer, as MainFrm_Load starts it
                toggle.Checked = false;
            });

            Assert.False(Settings.GetInstance().isAutoSync);
            Assert.False(app.Main.syncTimer.Enabled);
            // Puts back the state the toggle had before the test.
            app.Ui(() => toggle.Checked = before);
        }

        [Fact]
        public void FaqTileAndLegalLinksOpenTheirAddressInTheBrowser()
        {
            // A shell script named chrome serves as the browser: it appends the arguments of each
            // call as one line to log.
            string dir = Directory.CreateDirectory(Path.Combine(AppFixture.Home, "app-browser")).FullName;
            string browser = Path.Combine(dir, "chrome"), log = Path.Combine(dir, "log");
            File.WriteAllText(browser, "#!/bin/sh\necho \"$@\" >> '" + log + "'\n");
            Process.Start("chmod", "+x " + browser).WaitForExit();
            // the browser the code looks for first (Util.GetChromePath)
            Registry.SetValue(@"HKEY_CLASSES_ROOT\ChromeHTML\shell\open\command", "", "\"" + browser + "\" -- \"%1\"");
            try
            {
                ShowSettings();
                app.Ui(() =>
                {
                    BaseButton tile = Field<BaseButton>(LeftCSPanel.GetInstance(), "tileCS");
                    // The FAQ tile and the terms link each start the browser once, so two log
                    // lines are expected.
                    tile.OnClick(tile, EventArgs.Empty);
                    LinkLabel terms = Field<LinkLabel>(RightSettingPanel.GetInstance(), "linkLabelTerm");
                    // OnLinkClicked is what a click on the link's first area raises.
                    typeof(LinkLabel).GetMethod("OnLinkClicked", Any).Invoke(terms, new object[] { new LinkLabelLinkClickedEventArgs(terms.Links[0]) });
                });

                // Each script runs in its own process, so the test polls until both lines are
                // written.
                AppFixture.Wait(() => File.Exists(log) && File.ReadAllLines(log).Length == 2);
                // Each line must be the address of its click, in click order, taken from the
                // Korean table, the language the other tests leave.
                Assert.Equal(new[] { Str("FAQ_Page", "ko-KR"), Str("URL_Terms", "ko-KR") }, File.ReadAllLines(log));
            }
            finally
            {
                // Removes the key again; false means no exception if it is already gone.
                Registry.ClassesRoot.DeleteSubKeyTree("ChromeHTML", false);
            }
        }

        // --- Window (job 18) ---

        [Fact]
        public void CornerResizeStaysWithinItsLimitsAndIsKept()
        {
            // From 1000 by 700, dragging 500 pixels inward must stop at the smallest size, 1000 by
            // 700; dragging 600 outward gives 1600 by 1300, which must be capped at 1200 by 900;
            // each result must also be kept in Settings.
            Assert.Equal(new Size(1000, 700), DragCorner(-500, -500));
            Assert.Equal(new Size(1000, 700), new Size(Settings.GetInstance().formWidth, Settings.GetInstance().formHeight));
            Assert.Equal(new Size(1200, 900), DragCorner(600, 600));
            Assert.Equal(new Size(1200, 900), new Size(Settings.GetInstance().formWidth, Settings.GetInstance().formHeight));
        }

        [Fact]
        public void CloseGoesToTheTrayAndItsMenuBringsTheWindowBack()
        {
            // The first tray menu item, Pen Manager as StartRunsTheLoadToItsEnd checks, is fetched
            // while the window is still shown.
            ToolStripItem show = app.Ui(() => Field<NotifyIcon>(app.Main, "systemTray").ContextMenuStrip.Items[0]);
            ShowSettings();
            // With the tray option on, closing must hide the form rather than end the program.
            app.Ui(() => Field<CheckBox>(RightSettingPanel.GetInstance(), "cbTrayEnable").Checked = true);

            app.Ui(() => Click(Field<Control>(app.Main, "btnClose")));
            Assert.False(app.Ui(() => app.Main.Visible));
            app.Ui(() => show.PerformClick());
            Assert.True(app.Ui(() => app.Main.Visible));
        }

        [Fact]
        public void F1ShowsTheAboutBox()
        {
            // BeginInvoke rather than Invoke: the About box is modal and would block the call
            // until closed, so the test thread closes it through CloseBox instead.
            app.Main.BeginInvoke((MethodInvoker)(() => typeof(MainFrm).GetMethod("ProcessCmdKey", Any).Invoke(app.Main, new object[] { new Message(), Keys.F1 })));

            // no user ID: the eula host that gives one cannot be reached
            Assert.Equal("Pen Manager v " + typeof(MainFrm).Assembly.GetName().Version + "\n\nCopyright © MelroVex 2020", CloseBox("About"));
        }

        // --- helpers ---

        private void ShowSettings()
        {
            // Shows the settings panel, whose controls the tests then reach by field name.
            app.Ui(() => app.Main.SetState((int)MainFrm.MENU.BTN_SETTING));
        }

        // a second Pen Manager beside the tests (same settings file), printing into output
        private static Process StartSecond(List<string> output)
        {
            // Output is redirected so that it can be read line by line on a background thread.
            Process second = new Process { StartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "Agent.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true } };
            // Data is null when the stream ends, and is stored as an empty line so that StartsWith
            // never meets null.
            second.OutputDataReceived += (s, e) => { lock (output) { output.Add(e.Data ?? ""); } };
            second.Start();
            second.BeginOutputReadLine();
            return second;
        }

        private static bool Has(List<string> output, string start)
        {
            lock (output)
            {
                // True when any printed line begins with start; the lock matches the one in the
                // output handler.
                return output.Any(l => l.StartsWith(start));
            }
        }

        private string CloseBox(string caption)
        {
            Form box = null;
            // Polls up to the default ten seconds for a modal form with that caption.
            AppFixture.Wait(() => (box = app.Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Text == caption))) != null);
            return app.Ui(() =>
            {
                // Setting DialogResult closes the modal form; its text is read in the same UI
                // call.
                box.DialogResult = DialogResult.OK;
                return MessageText(box);
            });
        }

        private Size DragCorner(int dx, int dy)
        {
            return app.Ui(() =>
            {
                MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                // The cursor is put 5 pixels inside the lower right corner, where a press is
                // expected to start a corner resize.
                Cursor.Position = new Point(app.Main.Right - 5, app.Main.Bottom - 5);
                app.Main.MainFrm_MouseDown(app.Main, left);
                // The cursor moves by dx and dy, and the handlers then run in press, move and
                // release order, as in a real drag.
                Cursor.Position = new Point(Cursor.Position.X + dx, Cursor.Position.Y + dy);
                app.Main.MainFrm_MouseMove(app.Main, left);
                app.Main.MainFrm_MouseUp(app.Main, left);
                // The size after release, which must already be within the limits.
                return app.Main.Size;
            });
        }
    }
}
