using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Agent.Tests
{
    // Runs the program as Program.Main does (MainFrm on its own UI thread) beside the stand-in ink server.
    public class AppFixture : IDisposable
    {
        public static readonly string Home = Environment.GetEnvironmentVariable("HOME");
        public const int ServerPort = 8897;
        public Process Server;
        public MainFrm Main;

        public AppFixture()
        {
            File.Delete(Path.Combine(Application.StartupPath, "settings"));
            StartServer();
            Thread ui = new Thread(() =>
            {
                Main = MainFrm.GetInstance();
                Application.Run(Main);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Wait(() => Main != null && Main.IsHandleCreated && Ui(() => Main.currentScene != -1), 60000);
        }

        public void StartServer()
        {
            string dir = Path.GetDirectoryName(typeof(AppFixture).Assembly.Location);
            Server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "InkServer.exe") + "\" " + ServerPort + " \"" + Path.Combine(Home, "inkserver") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Server.StandardOutput.ReadLine();
        }

        public void StopServer()
        {
            Server.Kill();
            Server.WaitForExit();
        }

        public void Ui(Action action)
        {
            Main.Invoke(action);
        }

        public T Ui<T>(Func<T> func)
        {
            return (T)Main.Invoke(func);
        }

        public static void Wait(Func<bool> condition, int timeout = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeout, "timed out");
                Thread.Sleep(50);
            }
        }

        // Closes the message boxes and dialogs the program opens on its UI thread; returns their texts.
        public string[] CloseDialogs(DialogResult result = DialogResult.OK)
        {
            return Ui(() => Application.OpenForms.Cast<Form>().Where(f => f != Main && f.Modal).ToArray()
                .Select(f => { string text = MessageText(f); f.DialogResult = result; return text; }).ToArray());
        }

        // Mono's MessageBox draws its text and keeps it only in a private field of its form; other forms give their title.
        public static string MessageText(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? form.Text : (string)text.GetValue(form);
        }

        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        // What a mouse click on the control raises.
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", Any).Invoke(control, new object[] { EventArgs.Empty });
        }

        // A string of the program's table (Agent.Str) in the given language, else in the program's current one.
        public static string Str(string name, string culture = null)
        {
            culture = culture ?? (Settings.GetInstance().language == Settings.SETTING_LANGUAGE.english ? "en-US" : "ko-KR");
            return new ResourceManager("Agent.Str", typeof(MainFrm).Assembly).GetString(name, CultureInfo.GetCultureInfo(culture));
        }

        public void Dispose()
        {
            // Mono's tray icon fails in the runner's shutdown while it is shown, as when the program exits
            Ui(() => ((NotifyIcon)typeof(MainFrm).GetField("systemTray", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main)).Visible = false);
            StopServer();
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
