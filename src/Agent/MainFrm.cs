/*
 * A single main window runs the whole app: it loads the encrypted settings file, fonts and panels,
 * starts a local WebSocket server and a note-book catalogue DB, then logs in an account or a guest
 * and opens that account's own SQLite stroke DB. Pen strokes come in through InsertStroke, which
 * keeps the notes, pages and strokes tables in step, while Play and CheckSymbol read them back to
 * open linked media or export a page image. DataSync downloads strokes from the ink server,
 * uploads local strokes by moving their datapointer from 0 or null to -1 and then to 1, and
 * exchanges audio files. syncLock lets one sync start at a time, and dbLock guards the account
 * connection and its shared commands across the UI, timer and sync threads. The form also draws
 * its own frame: it is dragged through the top panel, resized from two corner grips within fixed
 * limits, and watches USB volume events to detect an R100 recorder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MetroFramework.Forms;
using System.Drawing.Text;
using MetroFramework.Controls;
using MetroFramework;
using Agent.Models;
using System.Management;
using System.IO;
using System.Data.SQLite;
using System.Data.Common;
using System.Reflection;
using System.Threading.Tasks;
using System.Globalization;
using Agent.Dialogs;
using BrareNor.Util;
using System.Threading;
using System.Media;
using System.IO.Compression;
using System.Net;
using Agent.InkServer;
using Agent.Models.InkServer;
using System.Linq;
using log4net;
using static Agent.Models.InkServer.UserDataDownloadResList;
using System.Runtime.Remoting.Messaging;
using Newtonsoft.Json.Linq;
using System.Text;

namespace Agent
{
    public partial class MainFrm : MetroForm
    {
        #region FIELD
        //singleton
        private static MainFrm instance;
        //navigation id
        public enum MENU
        {
            /// <summary>
            /// Values 0 to 3 are the main menu scenes that SetState handles one by one;
            /// currentScene keeps whichever value was passed last.
            /// </summary>
            BTN_PEN,
            BTN_R100,
            BTN_CS,
            BTN_SETTING,
            /// <summary>
            /// Pen buttons use the range 100 to 199, and SetState takes the offset from 100 as the
            /// pen index, so 103 selects pen 3.
            /// </summary>
            LEFT_PEN = 100,
            /// <summary>
            /// SetState treats every value from 200 up alike and opens the link page; SetInkLink
            /// passes this value to the left panel to enable or disable that entry.
            /// </summary>
            BTN_INKLINK = 200,
            BTN_GRIDABOARD,
            BTN_FINDER,
        }
        public enum SOUND
        {
            CONNECT,
            DISCONNECT,
            RECORD
        }
        /// <summary>
        /// Which edge or corner a border drag resizes. ResizeProcess handles all eight directions,
        /// while SetMouseState assigns only NONE, LEFT_TOP and RIGHT_BOTTOM.
        /// </summary>
        private enum RESIZE_STATE
        {
            NONE,
            TOP,
            LEFT,
            RIGHT,
            BOTTOM,
            LEFT_TOP,
            LEFT_BOTTOM,
            RIGHT_TOP,
            RIGHT_BOTTOM
        }

        //sound
        public SoundPlayer soundPenConnect;
        /// <summary>
        /// Both players are built from embedded resources in MainFrm_Load after the update check,
        /// so they stay null until start-up reaches that step.
        /// </summary>
        public SoundPlayer soundPenDisconnect;

        //body
        public int currentScene = -1;

        //data info
        public List<PeldevioPen> penList = new List<PeldevioPen>();
        /// <summary>
        /// RefreshR100List rebuilds this list from removable drives that carry SYSTEM\ver.txt, and
        /// CheckR100 clears it when no disk reports the recorder model.
        /// </summary>
        public List<R100> r100List = new List<R100>();
        /// <summary>
        /// Set in MainFrm_Load from the assembly version and shown in the F1 About box.
        /// </summary>
        private String appVersion;

        //size
        public Size sizeFormMin = new Size(1000, 700);
        /// <summary>
        /// ResizeProcess clamps every size it applies between sizeFormMin and sizeFormMax, whereas
        /// ShowMainForm enforces only the minimum.
        /// </summary>
        public Size sizeFormMax = new Size(1200, 900);

        /// <summary>
        /// The three panel sizes are recomputed from the form size after load and after each
        /// mouse-up: left is 300 wide at full height, top takes the rest of the width at 95 high,
        /// and right gets what is left below the top. A 1200×900 form gives 300×900, 900×95 and
        /// 900×805.
        /// </summary>
        public Size sizeTopPanel = new Size(900, 95);
        public Size sizeRightPanel = new Size(900, 805);
        public Size sizeLeftPanel = new Size(300, 900);

        public Size sizeMenu = new Size(300, 40);
        public Size sizeLabel = new Size(300, 35);
        public Size sizeSplit = new Size(300, 2);
        public Size sizeBtnLarge = new Size(200, 45);
        public Size sizeBtnMedium = new Size(140, 40);
        public Size sizeBtnSmall = new Size(110, 30);

        //color
        public Color bg1 = Color.FromArgb(248, 250, 251);
        public Color bg2 = Color.FromArgb(255, 255, 255);
        public Color bg3 = Color.FromArgb(245, 251, 255);
        public Color l1 = Color.FromArgb(183, 210, 231);
        public Color l2 = Color.FromArgb(232, 232, 232);
        /// <summary>
        /// The lnb_ colors style the left navigation; MainFrm_Load paints menuPanel with lnb_bg1,
        /// and the top panel and spinner with bg1.
        /// </summary>
        public Color lnb_bg1 = Color.FromArgb(53, 74, 114);
        public Color lnb_bg2 = Color.FromArgb(47, 66, 102);
        public Color lnb_l1 = Color.FromArgb(37, 52, 81);
        public Color lnb_l2 = Color.FromArgb(63, 83, 121);
        public Color lnb_f1 = Color.FromArgb(255, 255, 255);
        public Color lnb_f2 = Color.FromArgb(194, 201, 212);
        public Color lnb_f3 = Color.FromArgb(107, 175, 196);
        public Color lnb_f4 = Color.FromArgb(133, 146, 170);
        public Color btn1 = Color.FromArgb(255, 255, 255);
        public Color btn2 = Color.FromArgb(58, 68, 103);
        public Color btn3 = Color.FromArgb(81, 146, 196);
        public Color btn4 = Color.FromArgb(215, 216, 220);
        public Color f1 = Color.FromArgb(40, 58, 95);
        public Color f2 = Color.FromArgb(47, 50, 71);
        public Color f3 = Color.FromArgb(112, 115, 128);
        public Color f4 = Color.FromArgb(66, 139, 186);
        public Color r1 = Color.FromArgb(255, 76, 76);

        //font
        private PrivateFontCollection fonts = new PrivateFontCollection();
        // the collection reads the fonts from this memory for as long as it lives: freed with the form
        private IntPtr pointerBold, pointerRegular;
        /// <summary>
        /// FontReady creates every font field from the first family in the private collection, with
        /// pixel sizes from 30 down to 11. They stay null until MainFrm_Load calls FontReady.
        /// </summary>
        public Font largeTitle;
        public Font title;
        public Font h1;
        public Font h2;
        public Font h3;
        public Font c1;
        public Font c1b;
        public Font c2;
        public Font c2b;
        public Font c3b;
        public Font c3;

        //title
        public Color colorTitle = Color.FromArgb(40, 58, 95);
        public Point locationTitle = new Point(36, 30);

        //common setting
        public String encryptKey = "PenManager0606";
        /// <summary>
        /// encryptKeySettings seals the settings file that MainFrm_Load reads and SaveSettings
        /// writes, while encryptKey only derives each account's folder name through EncryptAccount.
        /// Changing either one leaves existing settings unreadable or existing account folders
        /// unfound.
        /// </summary>
        public String encryptKeySettings = "PenManager0721";

        //device

        public List<String> connectMacList = new List<String>();

        //note id
        public int beforeID = 0;
        /// <summary>
        /// SetNoteList replaces this list with the downloaded catalogue only on the first run of a
        /// day; on other runs it stays empty and the catalogue exists only as rows in the nproj
        /// table.
        /// </summary>
        public List<NoteBook> noteBookList = new List<NoteBook>();
        /// <summary>
        /// Cache of parsed note-book definitions keyed "section.owner.book". WriteNoteInfo fills
        /// it, CheckSymbol reads it, and DataSync reads page counts from it.
        /// </summary>
        public Dictionary<String, NProj231> bookInfo = new Dictionary<String, NProj231>();
        /// <summary>
        /// Becomes true once SetNoteList has the catalogue DB ready; until then WriteNoteInfo
        /// fetches nothing and reports only what is already cached.
        /// </summary>
        public bool isSetAllNote = false;

        //Alert
        private bool isExtensionAlert = false;
        /// <summary>
        /// Each flag limits its prompt to once per run: isExtensionAlert for the extension store
        /// page, isAlertChrome for the Chrome download message.
        /// </summary>
        private bool isAlertChrome = false;
        /// <summary>
        /// Set by the first call to Exit so that a second call, from the close button, the tray
        /// menu or OnFormClosing, returns at once.
        /// </summary>
        private bool isExiting;

        //battery
        public Bitmap[] ic_battery_b = new Bitmap[]
        {
                Properties.Resources.ic_battery_b_01, Properties.Resources.ic_battery_b_02, Properties.Resources.ic_battery_b_03, Properties.Resources.ic_battery_b_charging
        };
        /// <summary>
        /// Both battery arrays hold three level icons followed by a charging icon at index 3.
        /// </summary>
        public Bitmap[] ic_battery_s = new Bitmap[]
        {
                Properties.Resources.ic_battery_s_01, Properties.Resources.ic_battery_s_02, Properties.Resources.ic_battery_s_03, Properties.Resources.ic_battery_s_charging
        };
        /// <summary>
        /// Eleven graph icons, indexed 0 to 10 in resource order.
        /// </summary>
        public Bitmap[] ic_graph = new Bitmap[]
        {
                Properties.Resources.ic_graph_00, Properties.Resources.ic_graph_01, Properties.Resources.ic_graph_02, Properties.Resources.ic_graph_03, Properties.Resources.ic_graph_04, Properties.Resources.ic_graph_05
                , Properties.Resources.ic_graph_06, Properties.Resources.ic_graph_07, Properties.Resources.ic_graph_08, Properties.Resources.ic_graph_09, Properties.Resources.ic_graph_10
        };

        // Take Over Form
        private NotifyIcon systemTray;
        private bool allowVisible;     // ContextMenu's Show command used
        /// <summary>
        /// While allowClose is false, OnFormClosing cancels any close and only hides the window.
        /// Exit and a failed settings load set it before leaving.
        /// </summary>
        private bool allowClose;       // ContextMenu's Exit command used

        // Timer
        System.Timers.Timer batteryTimer = new System.Timers.Timer();
        /// <summary>
        /// Replaced in MainFrm_Load by a 15-minute timer when auto sync is on; each tick starts
        /// DataSync on the thread pool.
        /// </summary>
        public System.Timers.Timer syncTimer = new System.Timers.Timer();

        //R100 info
        const string modelNameR100 = "MELROVEX NPR-R100 USB Device";

        // Web Socket Server
        const string wsAddress = "127.0.0.1";
        /// <summary>
        /// The local WebSocket server binds to this loopback address and port. If binding fails,
        /// MainFrm_Load tells the user the port is in use and ends the process.
        /// </summary>
        const int wsPort = 8899;

        // Note Server SqliteDB
        SQLiteConnection notesConn;
        /// <summary>
        /// The catalogue DB sits directly in saveLocation and is shared by all accounts, unlike the
        /// per-account stroke DB named below.
        /// </summary>
        const string sqliteNotesFilename = "datanote";
        /// <summary>
        /// Shared command on the catalogue connection. WriteNoteInfo and DataSync reuse it, each
        /// writing its own CommandText before running it.
        /// </summary>
        public SQLiteCommand notesCommand;
        /// <summary>
        /// Prepared insert for catalogue rows; SetNoteList fills its sixteen parameters by index.
        /// </summary>
        SQLiteCommand insertNotesCommand;

        // Sqlite DB
        private SQLiteConnection conn;
        // one sync at a time (syncLock); the account's connection and its shared commands one thread at a time (dbLock)
        private readonly object syncLock = new object();
        private readonly object dbLock = new object();
        /// <summary>
        /// When only a file under this old name exists, LoadDB renames it to the current name
        /// before opening.
        /// </summary>
        const string sqliteOldFilename = "data.db";
        const string sqliteFilename = "data";
        /// <summary>
        /// Shared command on conn, created by LoadDB and disposed by CloseDB. Most queries in this
        /// class rewrite its CommandText, so it may be used only while dbLock is held.
        /// </summary>
        public SQLiteCommand command;
        /// <summary>
        /// The three prepared commands are rebuilt by LoadDB for each account and filled by
        /// parameter index, so the index order must match the order of their AddWithValue calls.
        /// </summary>
        private SQLiteCommand insertCommand;
        private SQLiteCommand updateCommand;
        private SQLiteCommand updatePageCommand;

        NoteServerChecker noteServerChecker;

        /// <summary>
        /// Size in pixels of the corner zones that SetMouseState treats as resize grips: the cursor
        /// must be within 19 px of both edges that meet at a corner.
        /// </summary>
        int iconWidth = 19;

        // Resize
        private RESIZE_STATE resizeState;
        /// <summary>
        /// isResizing lasts from a mouse-down inside a grip to the next mouse-up. isMouseDown keeps
        /// SetMouseState from changing the cursor while a button is held outside a grip.
        /// </summary>
        private bool isResizing;
        private bool isMouseDown;
        /// <summary>
        /// Cursor position in screen coordinates, form location and form size captured at
        /// mouse-down; ResizeProcess measures each drag as an offset from these.
        /// </summary>
        private Point mouseStartPos;
        private Point formStartPos;
        private Size formStartSize;

        // Logger
        private ILog logger;

        // Window drag
        public const int WM_NCLBUTTONDOWN = 0xA1;
        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION after ReleaseCapture makes Windows treat the
        /// press as one on a title bar, so the frameless form moves with the mouse.
        /// </summary>
        public const int HT_CAPTION = 0x2;

        #endregion

        #region WIN32_API

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowThreadProcessId(IntPtr hWnd, out UInt32 ProcessId);

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindowEx(IntPtr hWnd, IntPtr childAfter, string className, IntPtr windowTitle);

        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// Registers a font image with GDI for this process, alongside the PrivateFontCollection
        /// that GDI+ text uses.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr AddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv, [In] ref uint pcFonts);

        #endregion

        #region LISTENER

        //get singleton
        public static MainFrm GetInstance()
        {
            // Creates the form on the first call and returns the same object after that; because
            // the constructor is private, this is the only way to obtain the form.
            if(instance == null)
            {
                instance = new MainFrm();
            }
            return instance;
        }

        private MainFrm()
        {
            InitializeComponent();

            //button position
            btnClose.Location = new Point(sizeTopPanel.Width - btnClose.Size.Width - 10, 10);
            // The buttons and account box are placed against the right edge of the top panel by
            // subtracting their own widths. With a 900 wide panel, close lands at x 860, minimize
            // at 820 and the account box at 900 − 200 − 60 = 640.
            btnMinimize.Location = new Point(sizeTopPanel.Width - btnMinimize.Size.Width - 50, 10);
            cbAccount.Location = new Point(sizeTopPanel.Width - cbAccount.Size.Width - 60, 65);

            //tray setting
            systemTray = new NotifyIcon();
            systemTray.Icon = Properties.Resources.logo;
            systemTray.MouseDoubleClick += new MouseEventHandler(Noti_MouseDoubleClick);
            systemTray.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            // The first item reopens the window through ShowMainForm; the second calls Exit, which
            // waits for a running sync before ending the process.
            systemTray.ContextMenuStrip.Items.Add("Pen Manager", null, Settings_Clicked);
            systemTray.ContextMenuStrip.Items.Add("Exit", null, Exit_Clicked);
            // The icon is visible from construction on, so the app stays reachable after the
            // window is hidden to the tray.
            systemTray.Visible = true;
        }

        //when open main frame
        private void MainFrm_Load(object sender, EventArgs e)
        {
            // Start-up runs in a fixed order: settings, user id, save folder, window size, sync
            // timer, fonts, panels, update check, sounds, WebSocket server, note catalogue, first
            // scene, login, panel sizes and battery timer. Later steps use what the earlier ones
            // set up.
            DebugPrint("*** " + Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title + " Start!");

            //Version info
            appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            DebugPrint("*** version: " + appVersion);

            //options
            DebugPrint("Set setting options");
            // A missing settings file leaves the defaults of the settings singleton. An existing
            // file is decrypted with encryptKeySettings, and any failure there shows an error and
            // exits.
            if (!File.Exists(Application.StartupPath + "\\settings"))
            {
                Settings.GetInstance();
            }
            else
            {
                try
                {
                    String result = Encryption.Decrypt(File.ReadAllText(Application.StartupPath + "\\settings"), encryptKeySettings);
                    Settings.GetInstance().SetData(result);
                }
                catch
                {
                    // allowClose and the cleared tray icon are set before Application.Exit so that
                    // OnFormClosing does not cancel the close and no icon is left in the tray.
                    MessageBoxShow(Str.DLG_SettingsError);
                    this.allowClose = true;
                    systemTray.Icon = null;
                    Application.Exit();
                }
            }
            Agent.Properties.Settings.Default.Reload();
            // An empty stored user id is requested from the remote endpoint. The reply must be
            // JSON with errorcode 0 and a userid field; a network error, bad JSON or a missing
            // field is swallowed, and start-up continues without an id.
            if (Agent.Properties.Settings.Default.userid == "")
            {
                //userID
                try
                {
                    String url = "https://api.penvendor.example/penmanager/eula";
                    string apiKey = "YOUR_APP_KEY";
                    using (WebClient wc = new WebClient())
                    {
                        wc.Headers.Add("appkey", apiKey);
                        wc.Headers.Add("cmd", "userid");

                        try
                        {
                            var result = wc.DownloadString(url);
                            // Parse JSON
                            var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(result);
                            var errorCode = int.Parse(jsonObject.GetValue("errorcode").ToString());
                            if (errorCode == 0)
                            {
                                string userid = jsonObject.GetValue("userid").ToString();
                                Agent.Properties.Settings.Default.userid = userid;
                                Agent.Properties.Settings.Default.Save();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch { }
            }

            // Auto Note File Save path
            if(Settings.GetInstance().saveLocation == "")
            {
                // The default save folder lies under the user's Documents folder and is created
                // when missing; this happens only while saveLocation is still empty.
                Settings.GetInstance().saveLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\MelroVex\\PenManager";
                if (!Directory.Exists(Settings.GetInstance().saveLocation))
                {
                    Directory.CreateDirectory(Settings.GetInstance().saveLocation);
                }
            }

            DebugPrint(Settings.GetInstance().GetData());
            // Restores the window size that ResizeProcess stored in the settings and SaveSettings
            // persisted.
            this.Size = new Size(Settings.GetInstance().formWidth, Settings.GetInstance().formHeight);

            // Auto Sync Timer
            if (Settings.GetInstance().isAutoSync)
            {
                if (syncTimer != null)
                {
                    syncTimer.Dispose();
                }
                // 900000 ms is 15 minutes. Stop followed by Enabled = true leaves the timer
                // running, and with AutoReset at its default of true the ticks repeat.
                syncTimer = new System.Timers.Timer(900000); // 15 mins
                syncTimer.Stop();
                syncTimer.Enabled = true;
                syncTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerAutoSync);
            }

            //set font
            DebugPrint("Set fonts");
            // Fonts are loaded before the panel singletons are first fetched below.
            FontReady();

            //set form status
            DebugPrint("Set forms");
            progressSpinner.UseCustomBackColor = true;
            progressSpinner.BackColor = bg1;
            // The spinner stays hidden until Spinner(true) shows it over the content panel.
            progressSpinner.Visible = false;

            menuPanel.BackColor = lnb_bg1;
            topPanel.BackColor = bg1;

            // The panel singletons get their parents here: navigation in menuPanel, content in
            // viewPanel, and the login panel directly on the form so it can be brought to the
            // front over everything.
            menuPanel.Controls.Add(Panels.LeftPanel.GetInstance());
            viewPanel.Controls.Add(Panels.RightPanel.GetInstance());
            this.Controls.Add(Panels.LoginPanel.GetInstance());


            // The top panel forwards its mouse events to the form's resize handlers, while the
            // designer's topPanel_MouseDown on the same event starts a window drag.
            topPanel.MouseMove += MainFrm_MouseMove;
            topPanel.MouseDown += MainFrm_MouseDown;
            topPanel.MouseUp += MainFrm_MouseUp;


            //check update
            if (Util.IsNetworkAvailable() && UpdateCheck())
            {
                // When a network is present and the updater reports true, the running process ends
                // itself at once.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
                this.Close();
                return;
            }

            //sounds
            DebugPrint("Set sounds");
            soundPenConnect = new SoundPlayer(Properties.Resources.plugged);
            soundPenDisconnect = new SoundPlayer(Properties.Resources.unPlugged);

            //webSocket
            DebugPrint("Set web socket");
            // CheckR100 runs before the server starts so that the recorder flags and isInkLink
            // already reflect any attached recorder.
            CheckR100();
            // A failed bind is fatal: after the message, the process is killed.
            if (!WebSocketServer.GetInstance().SetServer(wsAddress, wsPort))
            {
                MessageBoxEx.Show(Str.DLG_PortIsRunning);
                System.Diagnostics.Process.GetCurrentProcess().Kill();
                this.Close();
                return;
            }

            //set 
            DebugPrint("Set note server");
            noteServerChecker = new NoteServerChecker();
            // SetNoteList is async void, so it can return at its await while the catalogue
            // downloads; isSetAllNote turns true only when it finishes.
            SetNoteList();

            // Scene 0 is BTN_PEN, so the pen view is the first one shown.
            SetState(0);

            // A saved non-guest account is logged in without touching the account list if its
            // token checks out or can be refreshed; otherwise, and for a guest, the login panel is
            // raised over the form.
            if(!Settings.GetInstance().isGuest && Settings.GetInstance().account != null)
            {
                if(CheckSession(Settings.GetInstance().account))
                {
                    Login(Settings.GetInstance().account, false);
                }
                else
                {
                    // The string indexer finds the control by its Name, so the login panel must be
                    // named LoginPanel.
                    base.Controls["LoginPanel"].BringToFront();
                    Panels.LoginPanel.GetInstance().Visible = true;
                }
            }
            else
            {
                base.Controls["LoginPanel"].BringToFront();
                Panels.LoginPanel.GetInstance().Visible = true;
            }

            DebugPrint("Form load complete");

            // ScaleSetting
            sizeLeftPanel = new Size(300, this.Size.Height);
            // The panel sizes are recomputed from the restored window size. A 1000×700 form gives
            // a 300×700 left panel, a 700×95 top panel and a 700×605 right panel.
            sizeTopPanel = new Size(this.Size.Width - sizeLeftPanel.Width, 95);
            sizeRightPanel = new Size(this.Size.Width - sizeLeftPanel.Width, this.Size.Height - sizeTopPanel.Height);

            //button position
            btnClose.Location = new Point(sizeTopPanel.Width - btnClose.Size.Width - 10, 10);
            // Repeats the constructor's right-edge placement against the recomputed top panel
            // width.
            btnMinimize.Location = new Point(sizeTopPanel.Width - btnMinimize.Size.Width - 50, 10);
            cbAccount.Location = new Point(sizeTopPanel.Width - cbAccount.Size.Width - 60, 65);

            // The left and right panel singletons lay themselves out for the new sizes.
            Panels.LeftPanel.GetInstance().SetSize(sizeLeftPanel);
            Panels.RightPanel.GetInstance().SetSize(sizeRightPanel);

            // Timer
            DebugPrint("Set battery check timer");
            // 150000 ms is 150 seconds; the ticks run on a thread-pool thread.
            batteryTimer = new System.Timers.Timer(150000); // 150sec
            batteryTimer.Stop();
            batteryTimer.Enabled = true;
            batteryTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerBatteryCheck);
        }

        void OnTimerBatteryCheck(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Pens that are not connected are skipped; each connected pen is asked to refresh its
            // battery level.
            foreach (PeldevioPen pen in penList)
            {
                if (pen.isConnected)
                {
                    pen.RefreshBattery();
                }
            }
        }

        public void OnTimerAutoSync(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer callback hands the sync to a task and returns. An overlapping tick is
            // turned away by the syncState check inside DataSync.
            _ = Task.Run(() => {
                DataSync(true);
            });
        }

        public void GuestLogin()
        {
            // Logout(false) closes the previous account's DB and disconnects pens without raising
            // the login panel. The guest session is installed before LoadDB, which maps the email
            // GUEST to a folder named GUEST.
            Logout(false);
            Settings.GetInstance().isGuest = true;
            Session session = new Session();
            session.email = "GUEST";
            Settings.GetInstance().account = session;

            Panels.LoginPanel.GetInstance().Visible = false;
            Panels.RightSettingPanel.GetInstance().SetGuest(true);
            Panels.RightR100Panel.GetInstance().SetGuest(true);

            LoadDB();

            // Reloading rebuilds penList from the guest DB's pens table.
            RefreshPenList(true);
            RefreshAccountList();
        }

        public void Login(Session session, bool isAdd = true)
        {
            // Same start as GuestLogin: the previous account is closed and pens are disconnected,
            // and only then is the new session stored.
            Logout(false);
            Settings.GetInstance().isGuest = false;
            Settings.GetInstance().account = session;

            //Account login
            if(isAdd)
            {
                // An account with the same email replaces its stored session, so the list holds
                // one entry per email; a new email is appended. When called with isAdd false, as
                // from MainFrm_Load, the list is left alone.
                if (Settings.GetInstance().accountList.Find(x => x.email == session.email) != null)
                {
                    int idx = Settings.GetInstance().accountList.FindIndex(x => x.email == session.email);
                    Settings.GetInstance().accountList[idx] = session;
                }
                else
                {
                    Settings.GetInstance().accountList.Add(session);
                }
            }

            Panels.LoginPanel.GetInstance().Visible = false;
            Panels.RightSettingPanel.GetInstance().SetGuest(false);
            Panels.RightR100Panel.GetInstance().SetGuest(false);
            // The settings file is written with the new session before the DB is opened.
            SaveSettings();

            // dbLock is held across LoadDB and the handle lookup so no other thread can use the
            // shared command in between; LoadDB takes the same lock again, which a lock already
            // held by this thread allows.
            lock (dbLock)
            {
                LoadDB();

                // The extra table keeps per-account key/value pairs: handleId links this DB to its
                // data handle on the ink server, and synctime holds the last sync time.
                command.CommandText = "SELECT value FROM extra WHERE id = 'handleId'";
                string handleId = (string)command.ExecuteScalar();
                DebugPrint("handle ID : " + handleId);
                if(handleId == null || handleId == "")
                {
                    UserDatahandleRes res = null;

                    // CreateHandle is retried until it returns a handle. An invalid_token error
                    // refreshes the session and tries again; any other error, or a failed refresh,
                    // logs out and abandons the login.
                    while(res == null)
                    {
                        res = DataCtrl.GetInstance().CreateHandle(session.access_token);
                        if(res == null)
                        {
                            Console.WriteLine("CreateHandle Error: " + DataCtrl.GetInstance().GetLastError());
                            if(DataCtrl.GetInstance().GetLastError() == "invalid_token")
                            {
                                session = SessionProvider.GetInstance().Refresh(session.refresh_token);
                                if(session == null)
                                {
                                    Logout();
                                    return;
                                }
                            }
                            else
                            {
                                Logout();
                                return;
                            }
                        }
                    }

                    DebugPrint("handle ID : " + res.handleId);
                
                    Settings.GetInstance().dataHandle = res.handleId;
                    // Storing the handle sends every later login of this account down the else
                    // branch, so a handle is created once per account DB.
                    command.CommandText = string.Format("INSERT INTO extra(id, value) values('handleId', '{0}')", res.handleId);
                    command.ExecuteNonQuery();
                }
                else
                {
                    // The stored handle is text and is parsed back to an int; text that is not a
                    // number throws here.
                    Settings.GetInstance().dataHandle = int.Parse(handleId);

                    // synctime is restored so the settings view can show the last sync; a missing
                    // or empty value becomes an empty string.
                    command.CommandText = "SELECT value FROM extra WHERE id = 'synctime'";
                    var synctime = (string)command.ExecuteScalar();
                    if (synctime != null && synctime != "")
                    {
                        Settings.GetInstance().syncTime = synctime;
                    }
                    else
                    {
                        Settings.GetInstance().syncTime = "";
                    }
                }
            }

            // Scene 3 is BTN_SETTING, and the settings view is redrawn so it reflects the new
            // account.
            if (this.currentScene == 3)
            {
                Panels.RightPanel.GetInstance().SetState(Panels.RightPanel.STATE.SETTING);
            }

            // With auto sync on, a full sync including files starts in the background right after
            // login.
            if (Settings.GetInstance().isAutoSync)
            {
                _ = Task.Run(() => {
                    DataSync(true);
                });
            }
            RefreshPenList(true);
            RefreshAccountList();
        }

        public void Logout(bool needNewLogin = true)
        {
            // CloseDB disposes command and sets it to null, so code that uses command must wait
            // for the next LoadDB.
            CloseDB();

            bool isDisconnect = false;
            // Every connected pen is disconnected. Only when at least one was disconnected are the
            // UI culture reset and the user told.
            foreach(PeldevioPen pen in penList)
            {
                if(pen.isConnected)
                {
                    pen.Disconnect(true);
                    isDisconnect = true;
                }
            }
            if(isDisconnect)
            {
                SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                MessageBoxShow(Str.DLG_AllPenDisconnected);
            }

            // The guest session replaces the account and is saved, so a restart without a login
            // opens as guest.
            Settings.GetInstance().isGuest = true;
            Session session = new Session();
            session.email = "GUEST";
            Settings.GetInstance().account = session;
            SaveSettings();

            // With needNewLogin the login panel is refreshed and raised; Login and GuestLogin pass
            // false because they install their own session right after.
            if (needNewLogin)
            {
                Panels.LoginPanel.GetInstance().RefreshPanels();
                base.Controls["LoginPanel"].BringToFront();
                Panels.LoginPanel.GetInstance().Visible = true;
            }
        }

        private void cbAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The account box lists the current account first, other accounts next and the logout
            // entry last. Picking the last entry removes the current account from the saved list
            // unless it is the guest, then logs out; if the current email is not in the list, it
            // only logs out.
            if(cbAccount.SelectedIndex == cbAccount.Items.Count - 1)
            {
                if (!Settings.GetInstance().isGuest)
                {
                    int idx = Settings.GetInstance().accountList.FindIndex(x => x.email == Settings.GetInstance().account.email);
                    if (idx == -1)
                    {
                        Logout();
                        return;
                    }
                    Settings.GetInstance().accountList.RemoveAt(idx);
                }
                Logout();
            }
        }

        /// <summary>
        /// Marking the wheel event handled keeps scrolling from changing the selection, which could
        /// otherwise land on the logout entry and log the user out.
        /// </summary>
        private void cbAccount_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;
            return;
        }

        public void SetCurrentID()
        {
            // RefreshAccountList puts the current account at index 0.
            cbAccount.SelectedIndex = 0;
        }

        public void RefreshAccountList()
        {
            cbAccount.Items.Clear();
            // With the guest flag set, a fresh GUEST session is installed so the box shows GUEST.
            if (Settings.GetInstance().isGuest)
            {
                Settings.GetInstance().isGuest = true;
                Session session = new Session();
                session.email = "GUEST";
                Settings.GetInstance().account = session;
            }
            cbAccount.Items.Add(Settings.GetInstance().account.email);

            // maxWidth becomes the widest of the other emails and the text "[current email] " plus
            // the logout label, and the box is resized to it. With email widths of 150 and 180 and
            // a bracket text of 220, the box is 220 wide at x = top width − 220 − 60.
            var maxWidth = 0;
            Size sizeText;
            foreach (Session session in Settings.GetInstance().accountList)
            {
                if(session.email != Settings.GetInstance().account.email)
                {
                    cbAccount.Items.Add(session.email);
                    sizeText = TextRenderer.MeasureText(session.email, cbAccount.Font);
                    if(sizeText.Width > maxWidth)
                    {
                        maxWidth = sizeText.Width;
                    }
                }
            }
            cbAccount.Items.Add(Str.LOGIN_Logout);

            sizeText = TextRenderer.MeasureText("[" + Settings.GetInstance().account.email + "] " + Str.LOGIN_Logout, cbAccount.Font);
            if (sizeText.Width > maxWidth)
            {
                maxWidth = sizeText.Width;
            }
            // The box keeps its height, and its left edge moves so its right side stays 60 px from
            // the top panel's right edge.
            cbAccount.Size = new Size(maxWidth, cbAccount.Size.Height);
            cbAccount.Location = new Point(this.sizeTopPanel.Width - maxWidth - 60, cbAccount.Location.Y);
            // Selecting the current email, which sits at index 0, leaves the logout entry
            // unselected.
            cbAccount.SelectedIndex = cbAccount.Items.IndexOf(Settings.GetInstance().account.email);
        }

        private void FontReady()
        {
            //font load
            uint pcFonts = 0;
            // AddMemoryFont takes a pointer, so the resource bytes are first copied into a
            // CoTaskMem block; the field keeps the pointer so Dispose can free it.
            byte[] fontdataBold = Properties.Resources.NanumBarunGothicBold;
            pointerBold = Marshal.AllocCoTaskMem(fontdataBold.Length);
            Marshal.Copy(fontdataBold, 0, pointerBold, fontdataBold.Length);
            fonts.AddMemoryFont(pointerBold, Properties.Resources.NanumBarunGothicBold.Length);
            // The same memory is registered with GDI, which adds the number of fonts it installed
            // to pcFonts.
            AddFontMemResourceEx(pointerBold, (uint)Properties.Resources.NanumBarunGothicBold.Length, IntPtr.Zero, ref pcFonts);

            byte[] fontdataRegular = Properties.Resources.NanumBarunGothic;
            pointerRegular = Marshal.AllocCoTaskMem(fontdataRegular.Length);
            Marshal.Copy(fontdataRegular, 0, pointerRegular, fontdataRegular.Length);
            fonts.AddMemoryFont(pointerRegular, Properties.Resources.NanumBarunGothic.Length);
            AddFontMemResourceEx(pointerRegular, (uint)Properties.Resources.NanumBarunGothic.Length, IntPtr.Zero, ref pcFonts);

            // All eleven fonts use the name of the first family in the collection and differ only
            // in pixel size and style.
            largeTitle = new Font(fonts.Families[0].Name, 30, FontStyle.Bold, GraphicsUnit.Pixel);
            title = new Font(fonts.Families[0].Name, 25, FontStyle.Bold, GraphicsUnit.Pixel);
            h1 = new Font(fonts.Families[0].Name, 19, FontStyle.Bold, GraphicsUnit.Pixel);
            h2 = new Font(fonts.Families[0].Name, 16, FontStyle.Regular, GraphicsUnit.Pixel);
            h3 = new Font(fonts.Families[0].Name, 15, FontStyle.Regular, GraphicsUnit.Pixel);
            c1 = new Font(fonts.Families[0].Name, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            c1b = new Font(fonts.Families[0].Name, 14, FontStyle.Bold, GraphicsUnit.Pixel);
            c2 = new Font(fonts.Families[0].Name, 12, FontStyle.Regular, GraphicsUnit.Pixel);
            c2b = new Font(fonts.Families[0].Name, 12, FontStyle.Bold, GraphicsUnit.Pixel);
            c3b = new Font(fonts.Families[0].Name, 11, FontStyle.Bold, GraphicsUnit.Pixel);
            c3 = new Font(fonts.Families[0].Name, 11, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        private void LoadDB()
        {
            lock (dbLock)
            {
                // The previous account's connection is closed first, so switching accounts does
                // not leave its DB open.
                CloseDB();

                //Load DB
                string address = Settings.GetInstance().account.email;
                // The folder name is the account email encrypted with encryptKey, except for the
                // guest, whose folder is literally GUEST. The stroke DB and the audio files share
                // this folder.
                var encryptedAccount = Encryption.EncryptAccount(address, encryptKey);
                if(Settings.GetInstance().account.email == "GUEST")
                {
                    encryptedAccount = "GUEST";
                }
                string location = Settings.GetInstance().saveLocation + "\\" + encryptedAccount + "\\";
                string dbFullpath = Settings.GetInstance().saveLocation + "\\" + encryptedAccount + "\\" + sqliteFilename;

                string oldDbFullpath = Settings.GetInstance().saveLocation + "\\" + encryptedAccount + "\\" + sqliteOldFilename;

                // The old file is renamed only when no file with the current name exists yet, so a
                // current DB is not overwritten.
                if (File.Exists(oldDbFullpath) && !File.Exists(dbFullpath))
                {
                    File.Move(oldDbFullpath, dbFullpath);
                }

                // A missing DB gets its folder and an empty file; the schema comes from the
                // statements below.
                if (!File.Exists(dbFullpath))
                {
                    if (!Directory.Exists(location))
                    {
                        Directory.CreateDirectory(location);
                    }
                    SQLiteConnection.CreateFile(dbFullpath);
                }

                conn = new SQLiteConnection("Data Source=" + dbFullpath + ";Version=3;");
                conn.Open();
                command = new SQLiteCommand(conn);
                // WAL journaling lets readers and one writer use the file at the same time.
                command.CommandText = @"PRAGMA journal_mode = WAL;";
                command.ExecuteNonQuery();
                DebugPrint("DB Version: " + GetDBVersion(command));
                command.CommandText = "select sqlite_version()";
                var result = (string)command.ExecuteScalar();
                DebugPrint(result);

                // user_version tracks the schema. Versions 1 and 2 lack strokes.datapointer, so
                // the column is added and the version raised to 3; a fresh file reports 0 and gets
                // the full schema from the CREATE statements.
                var version = GetDBVersion(command);
                if(version == 1 || version == 2)
                {
                    command.CommandText = "ALTER TABLE strokes ADD COLUMN datapointer INTEGER";
                    command.ExecuteNonQuery();
                    SetDBVersion(command, 3);
                }

                // CREATE TABLE IF NOT EXISTS leaves existing tables and rows as they are, so these
                // statements run on every open.
                command.CommandText = "CREATE TABLE IF NOT EXISTS extra (id TEXT PRIMARY KEY, value TEXT)";
                command.ExecuteNonQuery();
                command.CommandText = "CREATE TABLE IF NOT EXISTS pens (id INTEGER PRIMARY KEY, mac TEXT, subname TEXT, profilename TEXT)";
                command.ExecuteNonQuery();
                command.CommandText = "CREATE TABLE IF NOT EXISTS notes (id INTEGER PRIMARY KEY, section INTEGER, owner INTEGER, book INTEGER, name TEXT, ctime TEXT, utime TEXT, category TEXT, totalpages INTEGER)";
                command.ExecuteNonQuery();
                command.CommandText = "CREATE TABLE IF NOT EXISTS pages (id INTEGER PRIMARY KEY, section INTEGER, owner INTEGER, book INTEGER, page INTEGER, name TEXT, ctime TEXT, utime TEXT, noteid INTEGER)";
                command.ExecuteNonQuery();
                command.CommandText = "CREATE TABLE IF NOT EXISTS strokes (id INTEGER PRIMARY KEY, penid TEXT, pageid INTEGER, bookcode TEXT, inklink TEXT, dotcount INTEGER, dot BLOB, downtime TEXT, uptime TEXT, l REAL, t REAL, r REAL, b REAL, datapointer INTEGER)";
                command.ExecuteNonQuery();
                SetDBVersion(command, 3);

                //Data insert command
                insertCommand = new SQLiteCommand(conn);
                // The placeholder values only fix parameter order and types for Prepare;
                // InsertStroke overwrites them by index 0 to 12 in the order of the column list.
                insertCommand.CommandText = "INSERT INTO strokes(penid, pageid, bookcode, inklink, dotcount, dot, downtime, uptime, l, t, r, b, datapointer) values(@penid, @pageid, @bookcode, @inklink, @dotcount, @dot, @downtime, @uptime, @l, @t, @r, @b, @datapointer)";
                insertCommand.Parameters.AddWithValue("@penid", "");
                insertCommand.Parameters.AddWithValue("@pageid", 0);
                insertCommand.Parameters.AddWithValue("@bookcode", "");
                insertCommand.Parameters.AddWithValue("@inklink", "");
                insertCommand.Parameters.AddWithValue("@dotcount", 0);
                insertCommand.Parameters.AddWithValue("@dot", null);
                insertCommand.Parameters.AddWithValue("@downtime", "");
                insertCommand.Parameters.AddWithValue("@uptime", "");
                insertCommand.Parameters.AddWithValue("@l", 0f);
                insertCommand.Parameters.AddWithValue("@t", 0f);
                insertCommand.Parameters.AddWithValue("@r", 0f);
                insertCommand.Parameters.AddWithValue("@b", 0f);
                insertCommand.Parameters.AddWithValue("@datapointer", 0);
                insertCommand.Prepare();

                //Data update command
                updateCommand = new SQLiteCommand(conn);
                // The update does not touch downtime, because downtime is what InsertStroke
                // matches to find the row; parameter 12 is the row id.
                updateCommand.CommandText = "UPDATE strokes SET penid = @penid, pageid = @pageid, bookcode = @bookcode, inklink = @inklink, dotcount = @dotcount, dot = @dot, uptime = @uptime, l = @l, t = @t, r = @r, b = @b, datapointer = @datapointer WHERE id = @id";
                updateCommand.Parameters.AddWithValue("@penid", "");
                updateCommand.Parameters.AddWithValue("@pageid", 0);
                updateCommand.Parameters.AddWithValue("@bookcode", "");
                updateCommand.Parameters.AddWithValue("@inklink", "");
                updateCommand.Parameters.AddWithValue("@dotcount", 0);
                updateCommand.Parameters.AddWithValue("@dot", null);
                updateCommand.Parameters.AddWithValue("@uptime", "");
                updateCommand.Parameters.AddWithValue("@l", 0f);
                updateCommand.Parameters.AddWithValue("@t", 0f);
                updateCommand.Parameters.AddWithValue("@r", 0f);
                updateCommand.Parameters.AddWithValue("@b", 0f);
                updateCommand.Parameters.AddWithValue("@datapointer", 0);
                updateCommand.Parameters.AddWithValue("@id", 0);
                updateCommand.Prepare();

                //Page update command
                updatePageCommand = new SQLiteCommand(conn);
                // Used by ResetAllStrokes to repoint a stroke at another page row.
                updatePageCommand.CommandText = "UPDATE strokes SET pageid = @pageid WHERE id = @id";
                updatePageCommand.Parameters.AddWithValue("@pageid", "");
                updatePageCommand.Parameters.AddWithValue("@id", 0);
                updatePageCommand.Prepare();
            }
        }

        private void CloseDB()
        {
            lock (dbLock)
            {
                // command is disposed before its connection is closed, and both are nulled, so a
                // second call does nothing.
                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
                if (conn != null)
                {
                    conn.Close();
                    conn = null;
                }
            }
        }

        private void SetDBVersion(SQLiteCommand cmd, int version)
        {
            cmd.CommandText = string.Format("PRAGMA user_version = {0}", version);
            cmd.ExecuteNonQuery();
        }

        private int GetDBVersion(SQLiteCommand cmd)
        {
            cmd.CommandText = "PRAGMA user_version";
            return int.Parse(cmd.ExecuteScalar().ToString());
        }

        private async void SetNoteList()   
        {
            // Load Note Server DB
            string location = Settings.GetInstance().saveLocation + "\\";
            // The catalogue file lives in saveLocation itself and is created together with its
            // folder when missing.
            string dbFullpath = Settings.GetInstance().saveLocation + "\\" + sqliteNotesFilename;
            if (!File.Exists(dbFullpath))
            {
                if (!Directory.Exists(location))
                {
                    Directory.CreateDirectory(location);
                }
                SQLiteConnection.CreateFile(dbFullpath);
            }

            // The catch repeats this whole block after deleting and recreating the file, so a
            // failing catalogue is rebuilt from an empty file.
            try
            {
                notesConn = new SQLiteConnection("Data Source=" + dbFullpath + ";Version=3;");
                notesConn.Open();
                notesCommand = new SQLiteCommand(notesConn);
                notesCommand.CommandText = @"PRAGMA journal_mode = WAL;";
                notesCommand.ExecuteNonQuery();
                DebugPrint("Note Server DB Version: " + GetDBVersion(notesCommand));

                notesCommand.CommandText = "CREATE TABLE IF NOT EXISTS nproj (id TEXT PRIMARY KEY, section INTEGER, owner INTEGER, note INTEGER, updated TEXT, title TEXT, app_version TEXT, can_msk INTEGER, zipfile TEXT, zipfile_size TEXT, thumbnail TEXT, thumbnail_size TEXT, zipimage TEXT, zipimage_size TEXT, di_url TEXT, di_end_date TEXT)";
                notesCommand.ExecuteNonQuery();

                insertNotesCommand = new SQLiteCommand(notesConn);
                insertNotesCommand.CommandText = "INSERT INTO nproj(id, section, owner, note, updated, title, app_version, can_msk, zipfile, zipfile_size, thumbnail, thumbnail_size, zipimage, zipimage_size, di_url, di_end_date) values(@id, @section, @owner, @note, @updated, @title, @app_version, @can_msk, @zipfile, @zipfile_size, @thumbnail, @thumbnail_size, @zipimage, @zipimage_size, @di_url, @di_end_date)";
                insertNotesCommand.Parameters.AddWithValue("@id", "");
                insertNotesCommand.Parameters.AddWithValue("@section", 0);
                insertNotesCommand.Parameters.AddWithValue("@owner", 0);
                insertNotesCommand.Parameters.AddWithValue("@note", 0);
                insertNotesCommand.Parameters.AddWithValue("@updated", "");
                insertNotesCommand.Parameters.AddWithValue("@title", "");
                insertNotesCommand.Parameters.AddWithValue("@app_version", "");
                insertNotesCommand.Parameters.AddWithValue("@can_msk", 0);
                insertNotesCommand.Parameters.AddWithValue("@zipfile", "");
                insertNotesCommand.Parameters.AddWithValue("@zipfile_size", "");
                insertNotesCommand.Parameters.AddWithValue("@thumbnail", "");
                insertNotesCommand.Parameters.AddWithValue("@thumbnail_size", "");
                insertNotesCommand.Parameters.AddWithValue("@zipimage", "");
                insertNotesCommand.Parameters.AddWithValue("@zipimage_size", "");
                insertNotesCommand.Parameters.AddWithValue("@di_url", "");
                insertNotesCommand.Parameters.AddWithValue("@di_end_date", "");
                insertNotesCommand.Prepare();

                // The catalogue is downloaded at most once per calendar day: a stored
                // lastUpdateDay that differs from today's yyyyMMdd string triggers the download.
                var today = DateTime.Now.ToString("yyyyMMdd");
                if (!today.Equals(Settings.GetInstance().lastUpdateDay))
                {
                    DebugPrint("Download new nproj List");

                    // The transaction opens before the await, and the delete plus every insert
                    // commit together, so the table is not left half replaced.
                    BeginTransaction(notesConn);
                    noteBookList = await noteServerChecker.GetNoteList(0);

                    notesCommand.CommandText = "DELETE FROM nproj";
                    notesCommand.ExecuteScalar();

                    foreach (NoteBook nb in noteBookList)
                    {
                        // The row id is "section.owner.note", the key format that bookInfo and
                        // DataSync use; section 3, owner 27 and note 604 give "3.27.604".
                        insertNotesCommand.Parameters[0].Value = nb.Section + "." + nb.Owner + "." + nb.Note;
                        insertNotesCommand.Parameters[1].Value = nb.Section;
                        insertNotesCommand.Parameters[2].Value = nb.Owner;
                        insertNotesCommand.Parameters[3].Value = nb.Note;
                        insertNotesCommand.Parameters[4].Value = nb.Updated.ToString();
                        insertNotesCommand.Parameters[5].Value = nb.Title;
                        insertNotesCommand.Parameters[6].Value = nb.AppVersion;
                        // can_msk stores the isEvvovex flag as 1 or 0.
                        insertNotesCommand.Parameters[7].Value = (nb.isEvvovex) ? 1 : 0;
                        insertNotesCommand.Parameters[8].Value = nb.ZipFile;
                        insertNotesCommand.Parameters[9].Value = nb.ZipFileSize.ToString();
                        insertNotesCommand.Parameters[10].Value = nb.Thumbnail;
                        insertNotesCommand.Parameters[11].Value = nb.ThumbnailSize.ToString();
                        insertNotesCommand.Parameters[12].Value = nb.ZipImage;
                        insertNotesCommand.Parameters[13].Value = nb.ZipImageSize.ToString();
                        insertNotesCommand.Parameters[14].Value = nb.diUrl;
                        insertNotesCommand.Parameters[15].Value = nb.diEndDate.ToString();
                        insertNotesCommand.ExecuteNonQuery();
                    }
                    CommitTransaction(notesConn);
                    // lastUpdateDay is set only after the commit, so a run that fails before it
                    // downloads again on the next start.
                    Settings.GetInstance().lastUpdateDay = today;
                }
                // From here on WriteNoteInfo may look up and download books.
                this.isSetAllNote = true;
            }
            catch
            {
                // Any failure in the block above, whether opening, schema, download or insert,
                // lands here; the connection is closed and the file deleted before the rebuild.
                Console.WriteLine("Note data file is broken!!!");
                notesConn.Close();
                File.Delete(dbFullpath);

                if (File.Exists(dbFullpath))
                {
                    File.Delete(dbFullpath);
                }
                if (!Directory.Exists(location))
                {
                    Directory.CreateDirectory(location);
                }
                SQLiteConnection.CreateFile(dbFullpath);

                // This rebuild mirrors the try block step for step, so any change to the catalogue
                // schema or insert has to be made in both places.
                notesConn = new SQLiteConnection("Data Source=" + dbFullpath + ";Version=3;");
                notesConn.Open();
                notesCommand = new SQLiteCommand(notesConn);
                notesCommand.CommandText = @"PRAGMA journal_mode = WAL;";
                notesCommand.ExecuteNonQuery();
                DebugPrint("Note Server DB Version: " + GetDBVersion(notesCommand));

                notesCommand.CommandText = "CREATE TABLE IF NOT EXISTS nproj (id TEXT PRIMARY KEY, section INTEGER, owner INTEGER, note INTEGER, updated TEXT, title TEXT, app_version TEXT, can_msk INTEGER, zipfile TEXT, zipfile_size TEXT, thumbnail TEXT, thumbnail_size TEXT, zipimage TEXT, zipimage_size TEXT, di_url TEXT, di_end_date TEXT)";
                notesCommand.ExecuteNonQuery();

                insertNotesCommand = new SQLiteCommand(notesConn);
                insertNotesCommand.CommandText = "INSERT INTO nproj(id, section, owner, note, updated, title, app_version, can_msk, zipfile, zipfile_size, thumbnail, thumbnail_size, zipimage, zipimage_size, di_url, di_end_date) values(@id, @section, @owner, @note, @updated, @title, @app_version, @can_msk, @zipfile, @zipfile_size, @thumbnail, @thumbnail_size, @zipimage, @zipimage_size, @di_url, @di_end_date)";
                insertNotesCommand.Parameters.AddWithValue("@id", "");
                insertNotesCommand.Parameters.AddWithValue("@section", 0);
                insertNotesCommand.Parameters.AddWithValue("@owner", 0);
                insertNotesCommand.Parameters.AddWithValue("@note", 0);
                insertNotesCommand.Parameters.AddWithValue("@updated", "");
                insertNotesCommand.Parameters.AddWithValue("@title", "");
                insertNotesCommand.Parameters.AddWithValue("@app_version", "");
                insertNotesCommand.Parameters.AddWithValue("@can_msk", 0);
                insertNotesCommand.Parameters.AddWithValue("@zipfile", "");
                insertNotesCommand.Parameters.AddWithValue("@zipfile_size", "");
                insertNotesCommand.Parameters.AddWithValue("@thumbnail", "");
                insertNotesCommand.Parameters.AddWithValue("@thumbnail_size", "");
                insertNotesCommand.Parameters.AddWithValue("@zipimage", "");
                insertNotesCommand.Parameters.AddWithValue("@zipimage_size", "");
                insertNotesCommand.Parameters.AddWithValue("@di_url", "");
                insertNotesCommand.Parameters.AddWithValue("@di_end_date", "");
                insertNotesCommand.Prepare();

                var today = DateTime.Now.ToString("yyyyMMdd");
                if (!today.Equals(Settings.GetInstance().lastUpdateDay))
                {
                    DebugPrint("Download new nproj List");

                    BeginTransaction(notesConn);
                    noteBookList = await noteServerChecker.GetNoteList(0);

                    notesCommand.CommandText = "DELETE FROM nproj";
                    notesCommand.ExecuteScalar();

                    foreach (NoteBook nb in noteBookList)
                    {
                        insertNotesCommand.Parameters[0].Value = nb.Section + "." + nb.Owner + "." + nb.Note;
                        insertNotesCommand.Parameters[1].Value = nb.Section;
                        insertNotesCommand.Parameters[2].Value = nb.Owner;
                        insertNotesCommand.Parameters[3].Value = nb.Note;
                        insertNotesCommand.Parameters[4].Value = nb.Updated.ToString();
                        insertNotesCommand.Parameters[5].Value = nb.Title;
                        insertNotesCommand.Parameters[6].Value = nb.AppVersion;
                        insertNotesCommand.Parameters[7].Value = (nb.isEvvovex) ? 1 : 0;
                        insertNotesCommand.Parameters[8].Value = nb.ZipFile;
                        insertNotesCommand.Parameters[9].Value = nb.ZipFileSize.ToString();
                        insertNotesCommand.Parameters[10].Value = nb.Thumbnail;
                        insertNotesCommand.Parameters[11].Value = nb.ThumbnailSize.ToString();
                        insertNotesCommand.Parameters[12].Value = nb.ZipImage;
                        insertNotesCommand.Parameters[13].Value = nb.ZipImageSize.ToString();
                        insertNotesCommand.Parameters[14].Value = nb.diUrl;
                        insertNotesCommand.Parameters[15].Value = nb.diEndDate.ToString();
                        insertNotesCommand.ExecuteNonQuery();
                    }
                    CommitTransaction(notesConn);
                    Settings.GetInstance().lastUpdateDay = today;
                }
                this.isSetAllNote = true;
            }
        }
        public void BeginTransaction(SQLiteConnection connection = null)
        {
            // A null connection means the account DB in conn, and the catalogue passes notesConn
            // explicitly. The transaction covers every command on that connection until Commit or
            // Rollback.
            if (connection == null)
            {
                connection = conn;
            }
            var command = new SQLiteCommand(connection);
            command.CommandText = "BEGIN TRANSACTION";
            command.ExecuteScalar();
        }

        public void CommitTransaction(SQLiteConnection connection = null)
        {
            // Commits whatever BeginTransaction opened on the same connection; like
            // BeginTransaction, it defaults to conn.
            if (connection == null)
            {
                connection = conn;
            }
            var command = new SQLiteCommand(connection);
            command.CommandText = "COMMIT TRANSACTION";
            command.ExecuteScalar();
        }

        public void RollbackTransaction(SQLiteConnection connection = null)
        {
            if (connection == null)
            {
                connection = conn;
            }
            var command = new SQLiteCommand(connection);
            command.CommandText = "ROLLBACK TRANSACTION";
            command.ExecuteScalar();
        }

        private bool UpdateCheck()
        {
            var updater = new LiveUpdater();

            // The updater's answer is passed on unchanged, and true makes MainFrm_Load end the
            // process.
            if(updater.upgradeIfRequired(false))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region CONNECT
        public bool WriteNoteInfo(String noteKey)
        {
            // Makes sure bookInfo holds the parsed book for noteKey: it looks for a .nproj file in
            // res\noteKey, and if there is none it downloads the catalogue's zipimage URL,
            // extracts it there and parses the first match. It returns whether the key is cached
            // afterwards.
            String folderBook = Settings.GetInstance().saveLocation + "\\res\\" + noteKey;

            //downloaded book
            if (!bookInfo.ContainsKey(noteKey) && isSetAllNote)
            {
                String file = Settings.GetInstance().saveLocation + "\\res\\" + noteKey + ".zip";
                if (!Directory.Exists(folderBook))
                {
                    Directory.CreateDirectory(folderBook);
                }
                string[] dirs = Directory.GetFiles(folderBook, "*.nproj");

                // A key that is not in the catalogue returns false; the folder just created stays
                // empty.
                if(dirs.Length == 0)
                {
                    notesCommand.CommandText = "SELECT zipimage FROM nproj WHERE id = @id";
                    notesCommand.Parameters.Clear();
                    notesCommand.Parameters.AddWithValue("@id", noteKey);
                    var zipImage = (string)notesCommand.ExecuteScalar();
                    if (zipImage == null)
                    {
                        return false;
                    }

                    using (WebClient wc = new WebClient())
                    {
                        // The zip is saved as res\noteKey.zip beside the folder and extracted into
                        // the folder.
                        wc.DownloadFile(new Uri(zipImage), file);
                    }
                    ZipFile.ExtractToDirectory(file, folderBook);
                    dirs = Directory.GetFiles(folderBook, "*.nproj");
                }

                //Parse file
                string nprojJson = File.ReadAllText(dirs[0]);
                // The first .nproj file is parsed; if extraction produced none, dirs is empty and
                // indexing it throws to the caller.
                NProjParser parser = new NProjParser();
                var nproj = parser.Parse(nprojJson) as NProj231;
                bookInfo.Add(noteKey ,nproj);
                // File.Delete ignores a missing file, which is the case when the .nproj was
                // already on disk and nothing was downloaded.
                File.Delete(file);
            }

            return bookInfo.ContainsKey(noteKey);
        }

        public bool CheckSymbol(Stroke stroke)
        {
            // pageKey matches strokes.bookcode, and bookKey picks the book from bookInfo. An
            // uncached book throws KeyNotFoundException, which the catch turns into false.
            string pageKey = string.Format("{0}.{1}.{2}.{3}", stroke.section, stroke.owner, stroke.book, stroke.page);
            string bookKey = string.Format("{0}.{1}.{2}", stroke.section, stroke.owner, stroke.book);
            bool isProcessed = false;
            try
            {
                NProj231 nproj = bookInfo[bookKey];
                bool isSymbol = false;
                string param = "";
                // Symbols are scanned in order. For a symbol on the stroke's page, each dot is
                // scaled by 6.72 and tested against the symbol's Contains until one falls inside;
                // the first hit decides the action.
                foreach (Symbol symbol in nproj.Symbols)
                {
                    if(symbol.Page == stroke.page)
                    {
                        foreach (CDot dot in stroke.GetDotList())
                        {
                            PointF pt = new PointF(dot.X * 6.72f, dot.Y * 6.72f);
                            if (symbol.Contains(pt.X, pt.Y))
                            {
                                param = symbol.Param;
                                isSymbol = true;
                                break;
                            }
                        }
                    }
                    
                    // This check runs after each symbol, so the loop stops at the first symbol
                    // that was hit.
                    if(isSymbol)
                    {
                        Page page = (Page)nproj.Pages[stroke.page];
                        // The drawable area is the page bounds minus the margins: X1 0, X2 600 and
                        // left and right margins of 20 give a width of 560.
                        float width = page.X2 - page.X1 - page.MarginL - page.MarginR;
                        float height = page.Y2 - page.Y1 - page.MarginT - page.MarginB;

                        switch (param.ToLower())
                        {
                            case "kakao":
                                Book book = (Book)nproj.Book;
                                // ExtraInfo is split on '=' and its second piece, when present, is
                                // the repeat count; without it repeatKey stays 1. A second piece
                                // that is not a number throws into the catch.
                                var sp1 = book.ExtraInfo.Split(new char[] { '=' });
                                int repeatKey = 1;
                                if ((sp1 != null) && (sp1.Length >= 2))
                                {
                                    repeatKey = int.Parse(sp1[1]);
                                }
                                // A repeat count of 1 always uses the book's StartPage image.
                                // Otherwise pages up to repeatKey use their own number, and later
                                // ones wrap: repeatKey 4, StartPage 1 and page 6 give (6 + 1) % 4
                                // + 1 = 4.
                                int pIndex = 0;
                                if (repeatKey == 1)
                                {
                                    pIndex = book.StartPage;
                                }
                                else
                                {
                                    if (stroke.page <= repeatKey)
                                    {
                                        pIndex = stroke.page;
                                    }
                                    else
                                    {
                                        pIndex = (stroke.page + 1) % repeatKey + book.StartPage;
                                    }
                                }
                                String dirName = Settings.GetInstance().saveLocation + "\\res\\" + bookKey;
                                string file = bookKey.Replace('.', '_');
                                // Book "3.27.604" with pIndex 4 gives res\3.27.604\3_27_604_4.jpg.
                                var path = string.Format("{0}\\{1}_{2}.jpg", dirName, file, pIndex);
                                // The page's strokes are streamed to Util.ExportStroke while
                                // dbLock is held, because the reader occupies the shared command
                                // until it is closed.
                                lock (dbLock)
                                {
                                    command.CommandText = "SELECT dotcount, dot FROM strokes WHERE bookcode = '" + pageKey + "'";
                                    var rdr = command.ExecuteReader();
                                    Util.ExportStroke(path, ref rdr, new Size((int)width, (int)height), new PointF(page.MarginL, page.MarginT));
                                    rdr.Close();
                                }
                                isProcessed = true;
                                break;
                            // This case counts as processed without further work.
                            case "email":
                                isProcessed = true;
                                break;
                            default:
                                break;
                        }
                        // Leaves the symbol loop once the first hit has been handled, whether or
                        // not its parameter was recognised.
                        break;
                    }
                }
            }
            catch
            {
                return isProcessed;
            }

            return isProcessed;
        }

        public bool Play(String bookCode, float x, float y)
        {
            string linkInfo;
            lock (dbLock)
            {
                // The SQL keeps only strokes whose bounding box l, t, r, b strictly contains the
                // point; the dot blobs then decide which candidate is nearest.
                command.CommandText = "SELECT id, dotcount, dot FROM strokes WHERE bookcode = @bookcode AND l < @x AND r > @x AND t < @y AND b > @y";
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@bookcode", bookCode);
                command.Parameters.AddWithValue("@x", x);
                command.Parameters.AddWithValue("@y", y);
                var rdr = command.ExecuteReader();                   
                if (!rdr.HasRows)
                {
                    Console.WriteLine("PLAY - NO CANDIDATE");
                    rdr.Close();
                    return false;
                }

                // distanceLimit starts at 0.5 and drops to each better distance, so the result is
                // the stroke with the segment nearest the point, provided that is under 0.5;
                // segments at 0.4 and then 0.2 leave the second.
                float distanceLimit = 0.5f;
                int playId = -1;
                while (rdr.Read())
                {
                    int dotCount = int.Parse(rdr["dotcount"].ToString());
                    byte[] dotBlob = (byte[])rdr["dot"];
                    // Dots are 17-byte records with X at offset 6 and Y at offset 10. Consecutive
                    // dots form segments, so n dots give n − 1 segments and a single dot gives
                    // none.
                    for(int i = 0; i < dotCount - 1; i++)
                    {
                        float curX = BitConverter.ToSingle(dotBlob, i * 17 + 6);
                        float curY = BitConverter.ToSingle(dotBlob, i * 17 + 6 + 4);

                        float nextX = BitConverter.ToSingle(dotBlob, (i + 1) * 17 + 6);
                        float nextY = BitConverter.ToSingle(dotBlob, (i + 1) * 17 + 6 + 4);

                        float dist = GetDistance(x, y, curX, curY, nextX, nextY);
                        if(dist < distanceLimit)
                        {
                            playId = int.Parse(rdr["id"].ToString());
                            distanceLimit = dist;
                        }
                    }
                }
                rdr.Close();


                if (playId == -1)
                {
                    Console.WriteLine("PLAY - NO CANDIDATE 2");
                    return false;
                }
                // playId comes from the DB as an int, so only a number is formatted into the
                // query.
                command.CommandText = string.Format("SELECT inklink FROM strokes WHERE id = {0}", playId);
                rdr = command.ExecuteReader();
                if (!rdr.HasRows)
                {
                    Console.WriteLine("PLAY - NO LINK DATA");
                    rdr.Close();
                    return false;
                }

                rdr.Read();
                linkInfo = rdr["inklink"].ToString();
                rdr.Close();
            }
            // A stroke stored without a link returns false.
            if (linkInfo == "")
            {
                Console.WriteLine("PLAY - NO LINK DATA");
                return false;
            }

            try
            {
                // Any parse or cast error in the link JSON ends in the catch below and returns
                // false.
                JObject strokeJsonData = (JObject)JObject.Parse(linkInfo);
                string linkType = (string)strokeJsonData["type"];
                if (linkType == null)
                {
                    Console.WriteLine("PLAY - NO LINK DATA");
                    return false;
                }
                if (linkType.Equals("youtube"))
                {
                    Console.WriteLine("PLAY - YOUTUBE");
                    if(!WebSocketServer.GetInstance().IsConnected())
                    {
                        ShowExtensionPage();
                    }
                    string id = (string)strokeJsonData["id"];
                    // Playback starts five seconds before the stored time and never before 1: time
                    // 3 gives 1, time 60 gives 55.
                    int time = (int)strokeJsonData["time"] - 5;
                    if(time < 1)
                    {
                        time = 1;
                    }

                    // With a WebSocket client connected, the link JSON is sent back with cmd set
                    // to play and the adjusted time; otherwise a browser is launched with the
                    // watch URL and start time.
                    if (WebSocketServer.GetInstance().IsConnected())
                    {
                        strokeJsonData["cmd"] = "play";
                        strokeJsonData["time"] = time;
                        WebSocketServer.GetInstance().SendMessage(strokeJsonData.ToString());
                    }
                    else
                    {
                        string chromepath = Util.GetChromePath();
                        string youtubeURL = "https://www.youtube.com/watch?v=" + id + "&t=" + time;
                        if (chromepath != null)
                        {
                            System.Diagnostics.Process.Start(chromepath, youtubeURL);
                        }
                        else
                        {
                            DebugPrint("Google Chrome is not installed");
                            // Without Chrome, the address opens in the default handler and half a
                            // second later the Chrome download page opens; BeginInvoke runs this
                            // on the UI thread, where the one-time message box is shown.
                            BeginInvoke(new MethodInvoker(() =>
                            {
                                System.Diagnostics.Process.Start(youtubeURL);
                                Thread.Sleep(500);
                                System.Diagnostics.Process.Start("https://www.google.com/chrome/");
                                if(!isAlertChrome)
                                {
                                    isAlertChrome = true;
                                    SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                                    MessageBoxShow(Str.DLG_ChromeDownload);
                                }
                            }));
                        }
                    }
                }
                else if (linkType.Equals("audio"))
                {
                    Console.WriteLine("PLAY - AUDIO");
                    // The audio file is looked up in the account's folder, found the same way
                    // LoadDB finds it, with GUEST for the guest.
                    string filename = (string)strokeJsonData["filename"];
                    var encryptedAccount = Encryption.EncryptAccount(Settings.GetInstance().account.email, encryptKey);
                    if(Settings.GetInstance().account.email == "GUEST")
                    {
                        encryptedAccount = "GUEST";
                    }
                    string filepath = Settings.GetInstance().saveLocation + "\\" + encryptedAccount + "\\" + filename;
                    int timems = (int)strokeJsonData["timems"];
                    // -500ms for song preparation
                    timems -= 500;

                    // The seek bar window is shown on the UI thread only when it is idle; SetMedia
                    // is called right away from the current thread.
                    if(DlgSeekbar.GetInstance().state == DlgSeekbar.STATE.NONE)
                    {
                        BeginInvoke((MethodInvoker)(() =>
                        {
                            DlgSeekbar.GetInstance().Show();
                        }));
                    }
                    DlgSeekbar.GetInstance().SetMedia(filepath, timems);
                }
                else if (linkType.Equals("url") || linkType.Equals("default"))
                {
                    Console.WriteLine("PLAY - URL");
                    // only a web address is opened: the link comes from the extension or the ink server
                    Uri url;
                    if (!Uri.TryCreate((string)strokeJsonData["url"], UriKind.Absolute, out url) || (url.Scheme != Uri.UriSchemeHttp && url.Scheme != Uri.UriSchemeHttps))
                    {
                        Console.WriteLine("PLAY - NO LINK DATA");
                        return false;
                    }
                    // The extension page is offered only when Chrome is present; either way the
                    // checked absolute address is what gets opened.
                    string chromepath = Util.GetChromePath();
                    if (chromepath != null)
                    {
                        if (!WebSocketServer.GetInstance().IsConnected())
                        {
                            ShowExtensionPage();
                        }
                        System.Diagnostics.Process.Start(chromepath, url.AbsoluteUri);
                    }
                    else
                    {
                        DebugPrint("Google Chrome is not installed");
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            System.Diagnostics.Process.Start(url.AbsoluteUri);
                            Thread.Sleep(500);
                            System.Diagnostics.Process.Start("https://www.google.com/chrome/");
                            if (!isAlertChrome)
                            {
                                isAlertChrome = true;
                                SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                                MessageBoxShow(Str.DLG_ChromeDownload);
                            }
                        }));
                    }
                }
            }
            catch
            {
                Console.WriteLine("PLAY - NO LINK DATA");
                return false;
            }
            // Reached after any handled type and after an unrecognised one, which therefore also
            // returns true.
            return true;
        }

        public void Record(Stroke stroke)
        {
            JObject resultObj = new JObject();
            
            // With ink linking off, the stroke gets an empty link and the socket is not used.
            if (!Settings.GetInstance().isInkLink)
            {
                stroke.inklink = "";
                return;
            }

            if (WebSocketServer.GetInstance().IsConnected())
            {
                // Waiting messages are drained and logged first, so the reply read below belongs
                // to this request.
                while(WebSocketServer.GetInstance().GetMessageCount() > 0)
                {
                    Console.WriteLine($"!!! Message Count: {WebSocketServer.GetInstance().GetMessageCount()}");
                    Console.WriteLine(WebSocketServer.GetInstance().GetMessage());
                }

                JObject cmdObj = new JObject();
                cmdObj.Add("cmd", "time");
                WebSocketServer.GetInstance().SendMessage(cmdObj.ToString());
                // The reply is polled every 50 ms. After the sixth sleep, about 300 ms, or on a
                // disconnect it gives up, and resultObj stays an empty object.
                int timeout = 0;
                var isSuccess = true;
                while (WebSocketServer.GetInstance().GetMessageCount() == 0)
                {
                    if(!WebSocketServer.GetInstance().IsConnected())
                    {
                        isSuccess = false;
                        Console.WriteLine("ERROR: WebSocketServer disconnected");
                        break;
                    }
                    Thread.Sleep(50);
                    timeout++;

                    if(timeout > 5)
                    {
                        isSuccess = false;
                        Console.WriteLine("ERROR: No response from WebSocketServer within timeout");
                        break;
                    }
                }
                
                if(isSuccess)
                {
                    if(WebSocketServer.GetInstance().IsConnected())
                    {
                        resultObj = JObject.Parse(WebSocketServer.GetInstance().GetMessage());
                    }
                }
            }

            // A url reply with an empty url is dropped and stroke.inklink is left as it was.
            // Anything else is stored, including "{}" after a timeout, which InsertStroke later
            // blanks because it has no values.
            if((string)resultObj["type"] == "url" && (string)resultObj["url"] == "")
            {
                Console.WriteLine("WRONG DATA: " + resultObj.ToString());
                return;
            }

            stroke.inklink = resultObj.ToString();
            Console.WriteLine("LINK DATA: " + stroke.inklink);

        }

        float GetDistance(float x, float y, float ax, float ay, float bx, float by)
        {
            CDot p = new CDot(x, y);
            CDot a = new CDot(ax, ay);
            CDot b = new CDot(bx, by);

            // Returns the distance from point p to segment ab. r_numerator is the dot product (p −
            // a)·(b − a) and r_denomenator the a–b distance, so r is how far p projects along ab.
            float r_numerator = (p.X - a.X) * (b.X - a.X) + (p.Y - a.Y) * (b.Y - a.Y);
            float r_denomenator = a.getDistance(b);
            if (r_denomenator == 0)
            {
                return a.getDistance(p);
            }
            float r = r_numerator / r_denomenator;

            // r below 0 means p projects before a, and r past the length means beyond b; both use
            // the endpoint distance. Otherwise the cross product over the length gives the
            // perpendicular distance: a (0,0), b (4,0) with length 4 and p (2,3) give r 2 and |0 +
            // 3·4| / 4 = 3.
            if (r < 0)
            {
                return a.getDistance(p);
            }
            else if (r > r_denomenator)
            {
                return b.getDistance(p);
            }
            else
            {
                return Math.Abs((-1) * (p.X - a.X) * (b.Y - a.Y) + (p.Y - a.Y) * (b.X - a.X)) / r_denomenator;
            }
        }

        private int InsertNote(int section, int owner, int book)
        {
            // Create note data
            // Get Time info from pc
            long currentTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            // The name and category start empty and totalpages at 0. ctime and utime both get the
            // current Unix time in milliseconds as text, and the new id comes from LastInsertRowId
            // cast to int.
            String bookName = "";
            String category = "";
            int totalPages = 0;
            command.CommandText = string.Format("INSERT INTO notes(section, owner, book, name, ctime, utime, category, totalpages) values({0}, {1}, {2}, '{3}', '{4}', '{5}', '{6}', {7})", section, owner, book, bookName, currentTime.ToString(), currentTime.ToString(), category, totalPages);
            command.ExecuteNonQuery();

            return (int)conn.LastInsertRowId;
        }

        private int GetNoteID(int section, int owner, int book)
        {
            command.CommandText = string.Format("SELECT id FROM notes WHERE section = {0} AND owner = {1} AND book = {2}", section, owner, book);
            object id = command.ExecuteScalar();
            // No matching note gives -1, which InsertPage takes as a cue to create one.
            if (id == null)
            {
                return -1;
            }
            return int.Parse(id.ToString());
        }

        private void UpdateNote(int noteid, long utime, int pageCountChange = 0)
        {
            // The page count is read and written back plus pageCountChange, so InsertPage's change
            // of 1 turns 2 into 3; utime is replaced in the same statement.
            command.CommandText = string.Format("SELECT totalpages FROM notes WHERE id = '{0}'", noteid);
            var totalPages = int.Parse(command.ExecuteScalar().ToString());
            command.CommandText = string.Format("UPDATE notes SET utime = '{0}', totalpages = {1} WHERE id = {2}", utime.ToString(), totalPages + pageCountChange, noteid);
            command.ExecuteNonQuery();
        }

        private int InsertPage(int section, int owner, int book, int page)
        {
            // check table "notes" for noteId
            var noteId = GetNoteID(section, owner, book);
            if (noteId == -1)
            {
                // if noteId doesn't exsit, call InsertNote() and then keep the value
                noteId = InsertNote(section, owner, book);
            }

            // Create page data
            // Get Time info from pc
            long currentTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            // The page row records its note id, and afterwards the note's utime and page count are
            // raised, so notes.totalpages counts the pages inserted for it.
            String pageName = "";
            command.CommandText = string.Format("INSERT INTO pages(section, owner, book, page, name, ctime, utime, noteid) values({0}, {1}, {2}, {3}, '{4}', '{5}', '{6}', {7})", section, owner, book, page, pageName, currentTime.ToString(), currentTime.ToString(), noteId);
            command.ExecuteNonQuery();
            int lastId = (int)conn.LastInsertRowId;

            // Update note data
            UpdateNote(noteId, currentTime, 1);

            return lastId;
        }

        private int GetPageID(int section, int owner, int book, int page)
        {
            command.CommandText = string.Format("SELECT id FROM pages WHERE section = {0} AND owner = {1} AND book = {2} AND page = {3}", section, owner, book, page);
            object id = command.ExecuteScalar();
            if (id == null)
            {
                return -1;
            }
            return int.Parse(id.ToString());
        }

        private void UpdatePage(int pageid, long utime)
        {
            // Only utime changes; InsertStroke calls this for a page it already has.
            command.CommandText = string.Format("UPDATE pages SET utime = '{0}' WHERE id = {1}", utime.ToString(), pageid);
            command.ExecuteNonQuery();
        }

        private void ResetAllStrokes()
        {
            // Rebuilds the link from strokes to pages: page ids are mapped to their "s.o.b.p"
            // codes, each stroke whose code maps to a different id is repointed, and a code
            // without a page row gets one through InsertPage. A code that does not split into four
            // parts is logged and left.
            Dictionary<int, string> pages = new Dictionary<int, string>();

            SQLiteCommand cmd = new SQLiteCommand(conn);
            cmd.CommandText = "SELECT * FROM pages";
            SQLiteDataReader rdr = cmd.ExecuteReader();

            while (rdr.Read())
            {
                int pageId = int.Parse(rdr["id"].ToString());
                string pageCode = "";
                pageCode += rdr["section"].ToString() + "." + rdr["owner"].ToString() + "." + rdr["book"].ToString() + "." + rdr["page"].ToString();

                pages.Add(pageId, pageCode);
            }
            rdr.Close();


            cmd.CommandText = "SELECT * FROM strokes";
            rdr = cmd.ExecuteReader();

            while (rdr.Read())
            {
                int pageId = int.Parse(rdr["pageid"].ToString());
                string bookCode = rdr["bookcode"].ToString();
                bool rewrite = false;
                int newPageId = -1;
                // ContainsValue and FirstOrDefault scan the whole map for every stroke; if two
                // pages share a code, the first one enumerated wins.
                if (pages.ContainsValue(bookCode))
                {
                    int keyId = pages.FirstOrDefault(x => x.Value == bookCode).Key;
                    if (pageId != keyId)
                    {
                        newPageId = keyId;
                        rewrite = true;
                    }
                }
                else
                {
                    string[] codes = bookCode.Split('.');
                    if (codes.Length == 4)
                    {
                        // Each code part must be an int; a non-numeric part throws.
                        int section = int.Parse(codes[0]);
                        int owner = int.Parse(codes[1]);
                        int book = int.Parse(codes[2]);
                        int page = int.Parse(codes[3]);
                        newPageId = InsertPage(section, owner, book, page);
                        pages.Add(newPageId, bookCode);
                        rewrite = true;
                    }
                    else
                    {
                        Console.WriteLine("Something wrong!!!");
                        Console.WriteLine("Wrong book code!!");
                    }
                }

                // The prepared updatePageCommand does the write, because cmd is still busy with
                // its open reader over strokes.
                if (rewrite)
                {
                    updatePageCommand.Parameters[0].Value = newPageId;
                    updatePageCommand.Parameters[1].Value = int.Parse(rdr["id"].ToString());
                    updatePageCommand.ExecuteNonQuery();
                }
            }
            cmd.Dispose();
        }

        public void InsertStroke(String macAddress, Stroke stroke)
        {
            lock (dbLock)
            {
                // Writes one stroke while dbLock is held: it makes sure a page row exists,
                // creating note and page rows or touching the page's utime, checks the link JSON,
                // then inserts a strokes row or updates the row with the same downtime.
                RectangleF rect = stroke.GetRect();
                byte[] dotBlob = stroke.GetDotBlob();

                // A page seen for the first time gets note and page rows through InsertPage, which
                // already sets the times, so UpdatePage runs only for known pages.
                int pageId = GetPageID(stroke.section, stroke.owner, stroke.book, stroke.page);
                if (pageId == -1)
                {
                    pageId = InsertPage(stroke.section, stroke.owner, stroke.book, stroke.page);
                }
                else
                {
                    // Get Time info from pc
                    long currentTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                    UpdatePage(pageId, currentTime);
                }

                // downtime is the stroke's identity: writing a stroke whose start time already
                // exists, such as one downloaded in a sync, updates that row.
                command.CommandText = string.Format("SELECT id FROM strokes WHERE downtime = '{0}'", stroke.downtime);
                object value = command.ExecuteScalar();

                // A link that is not a JSON object, is empty, or has no type key is blanked, so
                // only links with a type reach the DB; "{}" from a timed-out Record becomes empty.
                if (stroke.inklink != null && stroke.inklink != "")
                {
                    try
                    {
                        JObject obj = JObject.Parse(stroke.inklink);
                        if (obj != null && obj.HasValues)
                        {
                            if (!obj.ContainsKey("type"))
                            {
                                stroke.inklink = "";
                            }
                        }
                        else
                        {
                            stroke.inklink = "";
                        }
                    }
                    catch
                    {
                        stroke.inklink = "";
                    }
                }
                // A null scalar means no row has this downtime, so a new row is inserted.
                if (value == null)
                {
                    // Data record parameter
                    insertCommand.Parameters[0].Value = macAddress;
                    insertCommand.Parameters[1].Value = pageId;
                    // bookcode is the dotted page code "s.o.b.p" that Play, CheckSymbol and
                    // DataSync query by.
                    insertCommand.Parameters[2].Value = stroke.section + "." + stroke.owner + "." + stroke.book + "." + stroke.page;
                    insertCommand.Parameters[3].Value = stroke.inklink;
                    insertCommand.Parameters[4].Value = stroke.dots.Count;
                    insertCommand.Parameters[5].Value = dotBlob;
                    insertCommand.Parameters[6].Value = stroke.downtime.ToString();
                    insertCommand.Parameters[7].Value = stroke.uptime.ToString();
                    insertCommand.Parameters[8].Value = rect.Left;
                    insertCommand.Parameters[9].Value = rect.Top;
                    insertCommand.Parameters[10].Value = rect.Right;
                    insertCommand.Parameters[11].Value = rect.Bottom;
                    // datapointer 0 or null marks a stroke not yet uploaded; DataSync sets it to
                    // -1 while uploading and to 1 afterwards, and strokes from the server arrive
                    // with 1.
                    insertCommand.Parameters[12].Value = stroke.dataPointer;

                    insertCommand.ExecuteNonQuery();
                }
                else
                {
                    // Data update parameter
                    updateCommand.Parameters[0].Value = macAddress;
                    updateCommand.Parameters[1].Value = pageId;
                    updateCommand.Parameters[2].Value = stroke.section + "." + stroke.owner + "." + stroke.book + "." + stroke.page;
                    updateCommand.Parameters[3].Value = stroke.inklink;
                    updateCommand.Parameters[4].Value = stroke.dots.Count;
                    updateCommand.Parameters[5].Value = dotBlob;
                    updateCommand.Parameters[6].Value = stroke.uptime.ToString();
                    updateCommand.Parameters[7].Value = rect.Left;
                    updateCommand.Parameters[8].Value = rect.Top;
                    updateCommand.Parameters[9].Value = rect.Right;
                    updateCommand.Parameters[10].Value = rect.Bottom;
                    updateCommand.Parameters[11].Value = stroke.dataPointer;
                    // The id of the row found by downtime selects the row to update.
                    updateCommand.Parameters[12].Value = Int32.Parse(value.ToString());

                    updateCommand.ExecuteNonQuery();
                }
            }
        }

        private void InsertStrokesFromInkServer(UserDataDownloadResList dataRes)
        {
            foreach (var res in dataRes.resultElements)
            {
                // Each result element holds base64 of UTF-8 JSON with a page object; its section,
                // owner, bookCode and pageNumber apply to every stroke inside it.
                byte[] dataByte = Convert.FromBase64String(res.data);
                JObject pageObj = (JObject)(JObject.Parse(Encoding.UTF8.GetString(dataByte))["page"]);
                JArray strokes = (JArray)pageObj["strokes"];

                var section = (int)pageObj["section"];
                var owner = (int)pageObj["owner"];
                var book = (int)pageObj["bookCode"];
                var page = (int)pageObj["pageNumber"];

                //Insert strokes
                foreach (var stroke in strokes)
                {
                    Stroke _stroke = new Stroke(1023);
                    string mac = (string)stroke["mac"];
                    _stroke.section = section;
                    _stroke.owner = owner;
                    _stroke.book = book;
                    _stroke.page = page;
                    _stroke.downtime = (long)stroke["startTime"];
                    _stroke.uptime = (long)stroke["updated"];
                    _stroke.dotSize = (int)stroke["dotCount"];
                    _stroke.linkType = (string)stroke["linkType"];
                    // Downloaded strokes are marked as already on the server, so the next upload
                    // skips them.
                    _stroke.dataPointer = 1;
                    // Casting a JSON token to byte[] decodes a base64 string, so dots arrives as
                    // the same 17-byte records the local DB stores.
                    byte[] dotByte = (byte[])stroke["dots"];
                    // Record layout: a 16-bit delta time at 0, a float force at 2, float X at 6
                    // and Y at 10, then one byte each for tilt X, tilt Y and twist at 14 to 16.
                    for (int j = 0; j < _stroke.dotSize; j++)
                    {
                        CDot dot = new CDot();
                        dot.deltaTime = BitConverter.ToInt16(dotByte, j * 17);
                        dot.fForce = BitConverter.ToSingle(dotByte, j * 17 + 2);
                        // Timestamps are rebuilt by adding each delta, read as unsigned 16 bits,
                        // to the previous dot's time, starting from downtime: deltas 5 and 7 after
                        // a start of 1000 give 1005 and 1012.
                        dot.Timestamp = (j == 0 ? _stroke.downtime : _stroke.dots[j - 1].Timestamp) + (ushort)dot.deltaTime;
                        // The stored force is a fraction, scaled back by the stroke's maxForce and
                        // rounded.
                        dot.Force = (int)Math.Round(dot.fForce * _stroke.maxForce);
                        dot.X = BitConverter.ToSingle(dotByte, j * 17 + 6);
                        dot.Y = BitConverter.ToSingle(dotByte, j * 17 + 10);
                        dot.TiltX = dotByte[j * 17 + 14];
                        dot.TiltY = dotByte[j * 17 + 15];
                        dot.Twist = dotByte[j * 17 + 16];

                        _stroke.dots.Add(dot);
                    }

                    // Server link data is turned back into the local link JSON: a youtube time in
                    // milliseconds is stored in seconds (65000 becomes 65), audio keeps
                    // milliseconds as timems, and url keeps only the address, since the url type
                    // carries no time.
                    var linkData = (JObject)(stroke["linkData"]);
                    if (linkData != null)
                    {
                        _stroke.linkUri = (string)linkData["uri"];
                        if (_stroke.linkType != "url")
                        {
                            _stroke.linkTime = (int)linkData["time"];
                        }

                        JObject inkLink = new JObject();
                        inkLink.Add("type", _stroke.linkType);
                        switch (_stroke.linkType)
                        {
                            case "youtube":
                                inkLink.Add("id", _stroke.linkUri);
                                inkLink.Add("time", (int)(_stroke.linkTime / 1000));
                                break;
                            case "audio":
                                inkLink.Add("filename", _stroke.linkUri);
                                inkLink.Add("timems", _stroke.linkTime);
                                break;
                            case "url":
                                inkLink.Add("url", _stroke.linkUri);
                                break;
                        }
                        _stroke.inklink = inkLink.ToString();
                    }
                    // InsertStroke takes dbLock, which DataSync already holds on this thread, so
                    // the nested lock succeeds.
                    InsertStroke(mac, _stroke);
                }
            }
        }

        public void ShowNotification(string text, int time = 3000)
        {
            // The tray icon is made visible first, and the balloon uses the assembly title as its
            // heading.
            systemTray.Visible = true;
            systemTray.ShowBalloonTip(time, Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title, text, ToolTipIcon.None);
        }

        private void ShowExtensionPage()
        {
            // The extension store page is opened at most once per run.
            if(isExtensionAlert)
            {
                return;
            }
            isExtensionAlert = true;
            System.Diagnostics.Process.Start("https://chrome.google.com/webstore/detail/inkbjkpojfjggomflkgjlhncbdjeingh/publish-accepted-testers?hl=ko");
        }

        public void RefreshPenList(bool isReload = false)
        {
            lock (dbLock)
            {
                // With isReload, penList is rebuilt from the pens table, and each pen whose MAC is
                // in connectMacList is marked connected. Either way the pen panel is redrawn from
                // penList.
                if(isReload)
                {
                    penList.Clear();
                    command.CommandText = "SELECT * FROM pens";
                    SQLiteDataReader rdr = command.ExecuteReader();
                    while (rdr.Read())
                    {
                        PeldevioPen pen = new PeldevioPen();
                        pen.profileName = (string)rdr["profilename"];
                        pen.mac = (string)rdr["mac"];
                        // A pen counts as connected when its MAC appears in connectMacList.
                        if (connectMacList.Find(x => x == pen.mac) != null)
                        {
                            pen.isConnected = true;
                        }
                        penList.Add(pen);
                    }
                    rdr.Close();
                }
                // The redraw runs while dbLock is still held.
                Panels.RightPenPanel.GetInstance().SetPenList();
            }
        }

        public void Scan()
        {
            _ = Task.Run(() =>
            {
                // The Bluetooth check runs on a pool thread, and the spinner and every UI step are
                // posted back with BeginInvoke.
                BeginInvoke(new MethodInvoker(() =>
                {
                    Spinner(true);
                }));

                var statusBluetooth = Util.CheckBluetoothAdapter();
                
                BeginInvoke(new MethodInvoker(() =>
                {
                    Spinner(false);
                }));
                
                BeginInvoke(new MethodInvoker(() =>
                {
                    SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                    // Status 1 and 2 each show a message and stop; any other value starts a scan
                    // from a new PeldevioPen on the UI thread.
                    if (statusBluetooth == 1)
                    {
                        MessageBoxShow(Str.DLG_BluetoothOff);
                        return;
                    }
                    else if (statusBluetooth == 2)
                    {
                        MessageBoxShow(Str.DLG_BluetoothNotSupportLE);
                        return;
                    }
                    PeldevioPen pen = new PeldevioPen();
                    pen.Scan();
                }));
            });
        }

        public void AddPen(PeldevioPen data)
        {
            lock (dbLock)
            {
                // The pen goes into memory and into the pens table, with null fields stored as
                // empty strings.
                penList.Add(data);
                command.CommandText = "INSERT INTO pens(mac, subname, profilename) values(@mac, @subname, @profilename)";
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@mac", data.mac ?? "");
                command.Parameters.AddWithValue("@subname", data.subName ?? "");
                command.Parameters.AddWithValue("@profilename", data.profileName ?? "");
                command.ExecuteNonQuery();
                // Without reload this only redraws the panel from the list just changed.
                RefreshPenList();
            }
        }

        public void RemovePen(PeldevioPen data)
        {
            lock (dbLock)
            {
                // Entries whose MAC matches are removed from the list, and the matching pens rows
                // are deleted.
                for(int i = 0; i < penList.Count; i++)
                {
                    if(penList[i].mac == data.mac)
                    {
                        penList.Remove(penList[i]);
                        command.CommandText = "DELETE FROM pens WHERE mac = @mac";
                        command.Parameters.Clear();
                        command.Parameters.AddWithValue("@mac", data.mac ?? "");
                        command.ExecuteNonQuery();
                    }
                }
                RefreshPenList();
            }
        }
        #endregion

        #region EVENT

        private void Noti_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a left double-click on the tray icon opens the window.
            if(e.Button == MouseButtons.Left)
            {
                ShowMainForm();
            }
        }

        public void ShowMainForm()
        {
            // A window smaller than sizeFormMin on either axis is grown to it, so 800×900 becomes
            // 1000×900. A minimized window is restored before it is activated and shown.
            Size nowSize = this.Size;
            if (this.Size.Width < this.sizeFormMin.Width)
            {
                nowSize.Width = sizeFormMin.Width;
            }
            if (this.Size.Height < this.sizeFormMin.Height)
            {
                nowSize.Height = sizeFormMin.Height;
            }
            if (this.Size != nowSize)
            {
                this.Size = nowSize;
            }
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            this.Activate();
            // allowVisible records that the window was deliberately shown.
            allowVisible = true;
            Show();
        }

        private void Settings_Clicked(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        public void DebugPrint(String text)
        {
            Console.WriteLine(text);
        }

        public void SetState(int cmdID)
        {
            // -1 means no command and changes nothing, not even currentScene.
            if (cmdID == -1)
            {
                return;
            }

            if (cmdID == (int)MENU.BTN_PEN)
            {
                Panels.RightPenPanel.GetInstance().SetPenList();
                Panels.LeftPanel.GetInstance().SetState(Panels.LeftPanel.STATE.PEN);
                Panels.RightPanel.GetInstance().SetState(Panels.RightPanel.STATE.PEN_ALL);
            }
            else if (cmdID == (int)MENU.BTN_R100)
            {
                Panels.LeftPanel.GetInstance().SetState(Panels.LeftPanel.STATE.R100);
                Panels.RightPanel.GetInstance().SetState(Panels.RightPanel.STATE.R100);
            }
            else if (cmdID == (int)MENU.BTN_CS)
            {
                // This command opens the FAQ address without changing the panels, yet currentScene
                // still records it below.
                Util.ShowURL(Str.FAQ_Page);
            }
            else if (cmdID == (int)MENU.BTN_SETTING)
            {
                Panels.LeftPanel.GetInstance().SetState(Panels.LeftPanel.STATE.SETTING);
                Panels.RightPanel.GetInstance().SetState(Panels.RightPanel.STATE.SETTING);
            }

            //pen list btn
            if (cmdID >= (int)MENU.LEFT_PEN && cmdID < (int)MENU.BTN_INKLINK)
            {
                // IDs 100 to 199 select a pen: 105 selects index 5 in the left list and shows the
                // single-pen view.
                Panels.LeftPanel.GetInstance().SetState(Panels.LeftPanel.STATE.PEN);
                Panels.LeftPanel.GetInstance().SetSelectPen(cmdID - (int)MENU.LEFT_PEN);
                Panels.RightPanel.GetInstance().SetState(Panels.RightPanel.STATE.PEN);
            }
            else if (cmdID >= (int)MENU.BTN_INKLINK)
            {
                // IDs from 200 up warn when no recorder is connected and then open the link page
                // anyway.
                if (!Settings.GetInstance().isR100Connected)
                {
                    SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                    MessageBoxShow(Str.DLG_RecoRemove);
                }
                Util.ShowURL(Str.InkLinkPage);
            }
            // currentScene keeps any id other than -1, including ones SetState does not recognise.
            this.currentScene = cmdID;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F1 shows the About box with the version, and the stored user id when there is one.
            if(keyData == Keys.F1)
            {
                if (Agent.Properties.Settings.Default.userid == "")
                {
                    MessageBoxEx.Show(this, "Pen Manager v " + appVersion + "\n\nCopyright © MelroVex 2020", "About");

                }
                else
                {
                    MessageBoxEx.Show(this, "Pen Manager v " + appVersion + "\n\nCopyright © MelroVex 2020\n\nuser ID : " + Agent.Properties.Settings.Default.userid, "About");
                }
            }
            // The key is still passed on to the base handler after the About box closes.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public ILog GetLogger()
        {
            return logger;
        }

        #region System Event

        protected override CreateParams CreateParams
        {
            get
            {
                // Composited painting draws the form and its children in one buffered pass, which
                // reduces flicker.
                var cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;  // WS_EX_COMPOSITED            
                return cp;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Device-change broadcasts are watched for volume arrival and removal.
            uint WM_DEVICECHANGE = 0x0219;
            uint DBT_DEVICEARRIVAL = 0x8000;
            uint DBT_DEVICEREMOVECOMPLETE = 0x8004;
            uint DBT_DEVTYP_VOLUME = 0x0002;

            if (m.Msg == WM_DEVICECHANGE)
            {
                if (m.WParam.ToInt32() == DBT_DEVICEARRIVAL)
                {
                    // The device type is the second 32-bit field of the broadcast header at
                    // LParam, and only volume events go on.
                    if (Marshal.ReadInt32(m.LParam, 4) == (uint)DBT_DEVTYP_VOLUME)
                    {
                        // Posting with BeginInvoke lets the message return at once; the WMI query
                        // in CheckR100 then runs later on the UI thread.
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            if (CheckR100())
                            {
                                // With isUpR100 on, a newly attached recorder switches to its view
                                // and brings the window up.
                                if (Settings.GetInstance().isUpR100)
                                {
                                    SetState((int)MENU.BTN_R100);
                                    ShowMainForm();
                                }
                                SetInkLink();
                                if (!Settings.GetInstance().isMinimizeNoti)
                                {
                                    ShowNotification(Str.DLG_RecoConnected);
                                }
                            }
                        }));
                    }
                }
            }
            if (m.Msg == WM_DEVICECHANGE)
            {
                if (m.WParam.ToInt32() == DBT_DEVICEREMOVECOMPLETE)
                {
                    if (Marshal.ReadInt32(m.LParam, 4) == (uint)DBT_DEVTYP_VOLUME)
                    {
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            // After a removal, a notice appears only if no recorder remains and
                            // notices are enabled; the InkLink entry is re-evaluated either way.
                            if (!CheckR100() && !Settings.GetInstance().isMinimizeNoti)
                            {
                                ShowNotification(Str.DLG_RecoRemoved);
                            }
                            SetInkLink();
                        }));
                    }
                }
            }

            // Every message, handled or not, still reaches the base procedure.
            base.WndProc(ref m);
        }

        public void SetInkLink()
        {
            // The InkLink entry is enabled only when a WebSocket client is connected and a
            // recorder is found. The work is posted to the UI thread, so this may be called from
            // any thread.
            BeginInvoke(new MethodInvoker(() =>
            {
                if (WebSocketServer.GetInstance().IsConnected() && CheckR100())
                {
                    Panels.LeftPanel.GetInstance().EnableApp((int)MENU.BTN_INKLINK, true);
                }
                else
                {
                    Panels.LeftPanel.GetInstance().EnableApp((int)MENU.BTN_INKLINK, false);
                }
            }));
        }
        #endregion

        #region METHOD - R100
        public void topPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Releasing the mouse capture first lets Windows take over the press and drag the
                // form.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }
        public bool CheckR100()
        {
            // WMI lists the disk drives. The first with Model equal to modelNameR100, for which
            // RefreshR100List also finds at least one removable drive with SYSTEM\ver.txt, sets
            // the connected and ink-link flags and returns true; if none qualifies, the flags are
            // cleared and r100List emptied.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");

            //USB Detect
            foreach (ManagementObject drive in searcher.Get())
            {
                if ((String)drive.GetPropertyValue("Model") == modelNameR100)
                {
                    if (RefreshR100List() > 0)
                    {
                        Settings.GetInstance().isR100Connected = true;
                        Settings.GetInstance().isInkLink = true;

                        // In both outcomes the recorder view is redrawn when it is the current
                        // scene.
                        if (currentScene == (int)MENU.BTN_R100)
                        {
                            Panels.RightPanel.GetInstance().SetState(Panels.RightPanel.STATE.R100);
                        }
                        return true;
                    }
                }
            }

            Settings.GetInstance().isR100Connected = false;
            Settings.GetInstance().isInkLink = false;
            this.r100List.Clear();
            if (currentScene == (int)MENU.BTN_R100)
            {
                Panels.RightPanel.GetInstance().SetState(Panels.RightPanel.STATE.R100);
            }
            return false;
        }

        private int RefreshR100List()
        {
            this.r100List.Clear();
            DriveInfo[] allDrives = System.IO.DriveInfo.GetDrives();
            foreach (System.IO.DriveInfo d in allDrives)
            {
                String driveName = d.Name;
                // A removable drive counts only with SYSTEM\ver.txt at its root.
                String fileName = d.Name + "SYSTEM\\" + "ver.txt";

                //Drive contains file
                if (System.IO.File.Exists(fileName) && d.DriveType == DriveType.Removable)
                {
                    R100 r100 = new R100();
                    // The drive letter is the first character of the drive name, so "E:\" gives
                    // "E".
                    r100.drive = driveName.Substring(0, 1);
                    String[] values = File.ReadAllLines(fileName);
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Each line is matched by a bracketed label, and the value starts one
                        // character after the label: "[MAC]=AB12" gives "AB12".
                        if (values[i].Contains("[Dev Name]"))
                        {
                            r100.devName = values[i].Substring("[Dev Name]".Length + 1);
                        }
                        else if (values[i].Contains("[Hardware Version]"))
                        {
                            r100.hardVersion = values[i].Substring("[Hardware Version]".Length + 1);
                        }
                        else if (values[i].Contains("[Software Version]"))
                        {
                            r100.firmVersion = values[i].Substring("[Software Version]".Length + 1);
                        }
                        else if (values[i].Contains("[Sub Name]"))
                        {
                            r100.subName = values[i].Substring("[Sub Name]".Length + 1);
                        }
                        else if (values[i].Contains("[Chip info]"))
                        {
                            r100.chipInfo = values[i].Substring("[Chip info]".Length + 1);
                        }
                        else if (values[i].Contains("[MAC]"))
                        {
                            r100.mac = values[i].Substring("[MAC]".Length + 1);
                        }
                    }
                    // Capacity, free space and label come from the drive itself, and the latest
                    // firmware version is looked up by device name.
                    r100.memoryTotal = d.TotalSize;
                    r100.memoryFree = d.TotalFreeSpace;
                    r100.volumeLabel = d.VolumeLabel;
                    r100.lastFirmVersion = Util.GetLastFirmVersion(r100.devName);
                    this.r100List.Add(r100);
                }
            }
            return this.r100List.Count;

        }

        public void SetLanguage(Settings.SETTING_LANGUAGE lang, Thread thread)
        {
            // Stores the language and sets the given thread's UI culture: Korean for korean and
            // for any other value, English for english.
            Settings.GetInstance().language = lang;

            switch(Settings.GetInstance().language)
            {
                case Settings.SETTING_LANGUAGE.korean:
                    thread.CurrentUICulture = CultureInfo.GetCultureInfo("ko-KR");
                    break;
                case Settings.SETTING_LANGUAGE.english:
                    thread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                    break;
                default:
                    thread.CurrentUICulture = CultureInfo.GetCultureInfo("ko-KR");
                    break;
            }
            // The account box is rebuilt afterwards, which re-reads Str.LOGIN_Logout under the new
            // culture.
            RefreshAccountList();
        }
        #endregion

        #region FUNCTION

        //메시지 박스
        public DialogResult MessageBoxShow(String text, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            // The box is owned by this form and titled with the assembly title.
            return MessageBoxEx.Show(this, text, Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title, buttons, icon);
        }

        public DialogResult MessageBoxShow(IWin32Window handle, String text, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            return MessageBoxEx.Show(handle, text, Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title, buttons, icon);
        }

        private void btnMinimize_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Without tray mode, Exit ends the process; otherwise, while allowClose is false, the
            // window only hides and the app stays in the tray.
            if(!Settings.GetInstance().isTrayEnabled)
            {
                Exit();
            }
            if (!this.allowClose)
            {
                this.Hide();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!Settings.GetInstance().isTrayEnabled)
            {
                Exit();
            }

            // Any close request is cancelled while allowClose is false, and the window is hidden
            // instead.
            if (!allowClose)
            {
                this.Hide();
                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }

        public void ErrorProcess(int errorCode, string msg = "")
        {
            SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
            // Every # in the localized template becomes the code, for example 16, and msg follows
            // on a new line when given.
            string result = Str.DLG_ErrorMsg.Replace("#", errorCode.ToString());
            if (msg != "")
            {
                result = result + "\n" + msg;
            }

            MessageBoxShow(result);
        }

        public void Spinner(bool on)
        {
            // Callers off the UI thread post this with BeginInvoke, as Scan does.
            if(on)
            {
                progressSpinner.Visible = true;
            }
            else
            {
                progressSpinner.Visible = false;
            }
        }

        private void MainFrm_Resize(object sender, EventArgs e)
        {

        }


        public bool CheckSession(Session session)
        {
            Console.WriteLine("Check Session");
            // A token the server rejects is refreshed once. A refreshed session replaces
            // Settings.account, not the caller's variable, and false means the refresh failed.
            if(!DataCtrl.GetInstance().CheckToken(session.access_token))
            {
                Console.WriteLine("Check Session - try refresh token");
                session = SessionProvider.GetInstance().Refresh(session.refresh_token);
                if (session == null)
                {
                    Console.WriteLine("Check Session - logout");
                    return false;
                }
                // The refreshed session is stored only in memory here; SaveSettings writes it
                // later.
                Settings.GetInstance().account = session;
            }
            return true;
        }

        public void DataSync(bool isFileUpDown = false)
        {
            lock (syncLock)
            {
                // syncState -1 means a sync is running. The check and the set happen under
                // syncLock, so of two callers only one starts and the other returns at once.
                if(Settings.GetInstance().syncState == -1)
                {
                    return;
                }
                Console.WriteLine("Sync start...");
                Settings.GetInstance().syncState = -1;
            }

            DateTime programStart = DateTime.Now;

            // The settings panel redraws to show the running state.
            BeginInvoke(new MethodInvoker(() =>
            {
                Panels.RightSettingPanel.GetInstance().RefreshPanels();
            }));

            // the sync runs on its own thread: pens, log out and the pen list wait for it (dbLock)
            Monitor.Enter(dbLock);
            // A private command is used so the shared command's text is left alone. It is disposed
            // in finally, where dbLock is also released on every path, returns included.
            SQLiteCommand command = new SQLiteCommand(conn);
            SQLiteCommand cmd = null;
            SQLiteCommand updatecmd = null;

            try
            {
                // Each early exit records one error code and sets syncState to 100, which also
                // ends Exit's wait: 1 guest, 2 no network, 4 session, 8 handle lookup or
                // unexpected error, 16 pointer update, 32 download, 64 file download, 128 stroke
                // upload, 256 audio upload, 512 audio metadata. Each one also stores the start
                // time as synctime and asks the settings panel to redraw.
                if (Settings.GetInstance().isGuest)
                {
                    Settings.GetInstance().syncState = 100;
                    Settings.GetInstance().syncErrorCode = 1;
                    Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                    command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                    command.ExecuteNonQuery();

                    BeginInvoke(new MethodInvoker(() =>
                    {
                        Panels.RightSettingPanel.GetInstance().RefreshPanels();
                    }));

                    return;
                }
                // Without a network the sync stops before any server call.
                if (!Util.IsNetworkAvailable())
                {
                    Settings.GetInstance().syncState = 100;
                    Settings.GetInstance().syncErrorCode = 2;
                    Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                    command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                    command.ExecuteNonQuery();
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        Panels.RightSettingPanel.GetInstance().RefreshPanels();
                    }));

                    return;
                }

                // A session that can be neither used nor refreshed stops the sync with code 4.
                if(!CheckSession(Settings.GetInstance().account))
                {
                    Settings.GetInstance().syncState = 100;
                    Settings.GetInstance().syncErrorCode = 4;
                    Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                    command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                    command.ExecuteNonQuery();

                    BeginInvoke(new MethodInvoker(() =>
                    {
                        Panels.RightSettingPanel.GetInstance().RefreshPanels();
                    }));
                    return;
                }
                Console.WriteLine("Session complete.");
                // Every DataCtrl call below uses the checked token.
                DataCtrl.GetInstance().SetAccessToken(Settings.GetInstance().account.access_token);

                // Stroke Download
                var dataHandle = DataCtrl.GetInstance().GetHandleData(Settings.GetInstance().dataHandle);
                // A handle the server cannot return stops the sync with code 8.
                if (dataHandle == null)
                {
                    Settings.GetInstance().syncState = 100;
                    Settings.GetInstance().syncErrorCode = 8;
                    Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                    command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                    command.ExecuteNonQuery();

                    BeginInvoke(new MethodInvoker(() =>
                    {
                        Panels.RightSettingPanel.GetInstance().RefreshPanels();
                    }));
                    return;
                }
                Console.WriteLine("Ready to sync.");
                // The first request carries no pointer. While hasMore is set, each next request
                // passes the last nextDataPointer, and every page's strokes go through
                // InsertStroke, so a known downtime overwrites the local row.
                var dataRes = DataCtrl.GetInstance().DownloadData(Settings.GetInstance().dataHandle);
                if (dataRes != null)
                {
                    InsertStrokesFromInkServer(dataRes);
                    while (dataRes.hasMore)
                    {
                        dataRes = DataCtrl.GetInstance().DownloadData(Settings.GetInstance().dataHandle, dataRes.nextDataPointer);
                        if (dataRes != null)
                        {
                            InsertStrokesFromInkServer(dataRes);
                        }
                    }
                    // The pointer from the last response is reported back to the server as this
                    // handle's new position.
                    int serverPointer = int.Parse(dataRes.nextDataPointer);
                    if (!DataCtrl.GetInstance().UpdateDataPointer(serverPointer, Settings.GetInstance().dataHandle))
                    {
                        Settings.GetInstance().syncState = 100;
                        Settings.GetInstance().syncErrorCode = 16;
                        Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                        command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                        command.ExecuteNonQuery();
                        Console.WriteLine("*** Update data pointer failed!");
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            Panels.RightSettingPanel.GetInstance().RefreshPanels();
                        }));
                        return;
                    }
                }
                else if (DataCtrl.GetInstance().GetLastErrorCode() != 404)
                {
                    // A null first response whose last error code is 404 is taken as nothing to
                    // download, and the sync continues.
                    Settings.GetInstance().syncState = 100;
                    Settings.GetInstance().syncErrorCode = 32;
                    Console.WriteLine("*** Download stroke data failed!");
                    Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                    command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                    command.ExecuteNonQuery();

                    BeginInvoke(new MethodInvoker(() =>
                    {
                        Panels.RightSettingPanel.GetInstance().RefreshPanels();
                    }));
                    return;
                }
                Console.WriteLine("Stroke download complete.");

                // M4A Download
                var localFileList = new List<string>();
                // Remote names missing locally are downloaded into the account folder, and
                // localFileList keeps the remote list for the upload step.
                if (isFileUpDown)
                {
                    var encryptedAccount = Encryption.EncryptAccount(Settings.GetInstance().account.email, encryptKey);
                    string localPath = Settings.GetInstance().saveLocation + "\\" + encryptedAccount + "\\";
                    string[] localFileList1 = Util.GetDirecotoryFiles(localPath).Select(f => f.Name).ToArray();
                    localFileList = DataCtrl.GetInstance().GetFileList("");
                    if (localFileList != null)
                    {
                        foreach (var remoteFile in localFileList)
                        {
                            if (!localFileList1.Contains(remoteFile))
                            {
                                // A name that resolves outside the account folder, such as
                                // "..\x.m4a", is skipped.
                                if (!IsPathInsideFolder(localPath, localPath + remoteFile))
                                {
                                    Console.WriteLine("Skip file: " + remoteFile);
                                    continue;
                                }
                                string downloadUrl = DataCtrl.GetInstance().GetDownloadUrl(remoteFile);
                                if (downloadUrl != null)
                                {
                                    if (!DataCtrl.GetInstance().DownloadFile(downloadUrl, localPath + remoteFile))
                                    {
                                        Settings.GetInstance().syncState = 100;
                                        Settings.GetInstance().syncErrorCode = 64;
                                        Console.WriteLine("*** Download failed!!! : " + remoteFile);
                                        Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                                        command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                                        command.ExecuteNonQuery();

                                        BeginInvoke(new MethodInvoker(() =>
                                        {
                                            Panels.RightSettingPanel.GetInstance().RefreshPanels();
                                        }));
                                        return;
                                    }

                                    Console.WriteLine("Download file: " + remoteFile);
                                }
                            }
                        }
                    }
                }
                Console.WriteLine("Audio download complete.");
                // Two fresh commands are needed because the pages reader on cmd stays open while
                // updatecmd reads each page's strokes.
                cmd = new SQLiteCommand(conn);
                updatecmd = new SQLiteCommand(conn);
                cmd.CommandText = "SELECT * FROM pages";

                SQLiteDataReader rdr = cmd.ExecuteReader();
                var strokesJArray = new JArray();
                while (rdr.Read())
                {
                    JObject strokesJObj = new JObject();
                    // key is the page code that strokes.bookcode holds, and bookCode the catalogue
                    // id.
                    string key = rdr["section"].ToString() + "." + rdr["owner"].ToString() + "." + rdr["book"].ToString() + "." + rdr["page"].ToString();
                    string bookCode = rdr["section"].ToString() + "." + rdr["owner"].ToString() + "." + rdr["book"].ToString();

                    // Strokes with datapointer null, 0 or -1 are not yet confirmed as uploaded; -1
                    // rows left by a failed earlier upload are sent again.
                    updatecmd.CommandText = "SELECT * FROM strokes WHERE (bookcode = '" + key + "') AND ((datapointer is null) OR (datapointer = 0) OR (datapointer = -1))";
                    var updaterdr = updatecmd.ExecuteReader();
                    if (updaterdr.HasRows)
                    {
                        String bookName = "UNKNOWN";
                        notesCommand.CommandText = "SELECT title FROM nproj WHERE id = '" + bookCode + "'";
                        var title = (string)notesCommand.ExecuteScalar();
                        if(title != null)
                        {
                            bookName = title;
                        }
                        // totalPages stays 1 unless the book can be loaded into bookInfo, and then
                        // it is the book's page count.
                        int totalPages = 1;
                        if (!bookInfo.ContainsKey(bookCode))
                        {
                            var result = WriteNoteInfo(bookCode);
                            if (result)
                            {
                                totalPages = bookInfo.FirstOrDefault(x => x.Key == bookCode).Value.Pages.Count;
                            }
                        }
                        else
                        {
                            totalPages = bookInfo.FirstOrDefault(x => x.Key == bookCode).Value.Pages.Count;
                        }

                        // variant
                        var variantObj = new JObject();
                        // Each page becomes one item: a version 1 wrapper holding the page keys,
                        // the book title (UNKNOWN when the catalogue lacks it), the category, the
                        // total page count and the exported strokes.
                        variantObj.Add("version", 1);

                        JObject pageObj = new JObject();
                        // key
                        pageObj.Add("section", int.Parse(rdr["section"].ToString()));
                        pageObj.Add("owner", int.Parse(rdr["owner"].ToString()));
                        pageObj.Add("bookCode", int.Parse(rdr["book"].ToString()));
                        pageObj.Add("bookName", bookName);
                        pageObj.Add("category", "PenManager");
                        pageObj.Add("totalPages", totalPages);
                        pageObj.Add("pageNumber", int.Parse(rdr["page"].ToString()));

                        var strokes = new JArray();
                        while (updaterdr.Read())
                        {
                            var strokeObj = ExportStrokeFromDB(updaterdr);
                            strokes.Add(strokeObj);
                        }
                        pageObj.Add("strokes", strokes);
                        variantObj.Add("page", pageObj);

                        // data
                        var dataByte = Encoding.UTF8.GetBytes(variantObj.ToString());

                        // tag
                        var tag = key.Replace('.', '_');
                        // dateFormat
                        var currentTime = DateTime.UtcNow;
                        // The "s" format gives a sortable UTC date and time without a zone suffix.
                        var dateStr = string.Format("{0:s}", currentTime);

                        // The item carries the page JSON as base64 of its UTF-8 bytes, tagged with
                        // the page code using underscores.
                        strokesJObj.Add("mimeType", "application/vnd.melrovex.stroke+json");
                        strokesJObj.Add("data", Convert.ToBase64String(dataByte));
                        strokesJObj.Add("tag", tag);
                        strokesJObj.Add("createDate", dateStr);
                        strokesJArray.Add(strokesJObj);
                    }
                    updaterdr.Close();
                }
                rdr.Close();

                // Pending rows are marked -1 before the upload. Success turns them to 1, and a
                // failure leaves -1, which the next sync's query picks up again.
                updatecmd.CommandText = "UPDATE strokes SET datapointer = -1 WHERE (datapointer is null) OR (datapointer = 0)";
                int updated = updatecmd.ExecuteNonQuery();
                Console.WriteLine(string.Format("Uploded stroke count: {0}", updated));
                Console.WriteLine("Strokes upload complete.");
                // Uploads
                if (strokesJArray.HasValues)
                {
                    Console.WriteLine(strokesJArray.ToString());
                    // All pages go up in one request as a single JSON array.
                    var result = DataCtrl.GetInstance().UploadData(Settings.GetInstance().dataHandle, strokesJArray.ToString());
                    if (result == null)
                    {
                        Settings.GetInstance().syncState = 100;
                        Settings.GetInstance().syncErrorCode = 128;
                        Console.WriteLine("*** Upload stroke data failed!");
                        Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                        command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                        command.ExecuteNonQuery();

                        BeginInvoke(new MethodInvoker(() =>
                        {
                            Panels.RightSettingPanel.GetInstance().RefreshPanels();
                        }));
                        return;
                    }
                    // Only after the server accepted the upload are the rows marked as uploaded.
                    updatecmd.CommandText = "UPDATE strokes SET datapointer = 1 WHERE datapointer = -1";
                    updatecmd.ExecuteNonQuery();
                }
                else
                {
                    Console.WriteLine("   No Strokes to upload");
                }

                // M4A Uploads
                if (isFileUpDown)
                {
                    // Audio upload runs only for a sync with files, for example from the timer or
                    // after login.
                    Console.WriteLine("M4A file upload");
                    var encryptedAccount = Encryption.EncryptAccount(Settings.GetInstance().account.email, encryptKey);
                    var localFiles = Util.GetDirecotoryFiles(Settings.GetInstance().saveLocation + "\\" + encryptedAccount + "\\");
                    foreach (FileInfo file in localFiles)
                    {
                        // A file is uploaded when the remote list is missing or does not name it.
                        if (localFileList == null || !localFileList.Contains(file.Name))
                        {
                            // Only non-empty .m4a files are uploaded.
                            if (file.Extension == ".m4a" && file.Length != 0)
                            {
                                var uploadUrl = DataCtrl.GetInstance().GetUploadUrl(file.Name, "audio/m4a");
                                if (uploadUrl == null || !DataCtrl.GetInstance().UploadFile(uploadUrl, file.FullName, "audio/m4a"))
                                {
                                    Settings.GetInstance().syncState = 100;
                                    Settings.GetInstance().syncErrorCode = 256;
                                    Console.WriteLine("*** Upload audio file failed!");
                                    Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                                    command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                                    command.ExecuteNonQuery();

                                    BeginInvoke(new MethodInvoker(() =>
                                    {
                                        Panels.RightSettingPanel.GetInstance().RefreshPanels();
                                    }));
                                    return;
                                }
                                Console.WriteLine("Upload file: " + file.Name);

                                var timeList = new List<string>();
                                // Finds the pages whose stroke links name this file; the pattern
                                // matches the "filename": "name" text as JObject.ToString writes
                                // it.
                                updatecmd.CommandText = "SELECT bookcode FROM strokes WHERE inklink like @pattern";
                                updatecmd.Parameters.Clear();
                                // The parameter keeps the file name out of the SQL text.
                                updatecmd.Parameters.AddWithValue("@pattern", "%\"filename\": \"" + file.Name + "\"%");
                                var updaterdr = updatecmd.ExecuteReader();
                                if (updaterdr.HasRows)
                                {
                                    while (updaterdr.Read())
                                    {
                                        var codes = updaterdr["bookcode"].ToString().Split(new Char[] { '.' });
                                        timeList.Add(codes[0] + "_" + codes[1] + "_" + codes[2] + "_" + codes[3]);
                                    }

                                    // Page codes are deduplicated and written as a JSON-style
                                    // string array, such as ["3_27_604_1","3_27_604_2"].
                                    var distinctList = timeList.Distinct().ToList();
                                    var timeListStr = "[";
                                    for (var i = 0; i < distinctList.Count; i++)
                                    {
                                        if (i == distinctList.Count - 1)
                                        {
                                            timeListStr += "\"" + distinctList[i] + "\"";
                                        }
                                        else
                                        {
                                            timeListStr += "\"" + distinctList[i] + "\",";
                                        }
                                    }

                                    timeListStr += "]";
                                    // The file name's part before the first underscore is read as
                                    // the start in milliseconds and the media length is added: a
                                    // name starting 120000_ for a 30 s file gives 150000.
                                    var totalSeekMs = long.Parse(file.Name.Split('_')[0]);
                                    var duration = (int)Util.GetMediaFileDuration(file.FullName).TotalMilliseconds;
                                    var totalSeekEndMs = totalSeekMs + duration;
                                    if (!DataCtrl.GetInstance().UploadMetaData(file.Name, totalSeekEndMs, timeListStr))
                                    {
                                        // When the metadata is refused, the uploaded file is
                                        // deleted from the server so it is sent again next time.
                                        DataCtrl.GetInstance().DeleteFile(file.Name);
                                        Settings.GetInstance().syncState = 100;
                                        Settings.GetInstance().syncErrorCode = 512;
                                        Console.WriteLine("*** Upload audio meta data failed!");
                                        Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                                        command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                                        command.ExecuteNonQuery();

                                        BeginInvoke(new MethodInvoker(() =>
                                        {
                                            Panels.RightSettingPanel.GetInstance().RefreshPanels();
                                        }));
                                        return;
                                    }
                                }
                                updaterdr.Close();
                            }
                        }
                    }
                }
                Console.WriteLine("Audio upload complete.");

                // On success synctime is the finish time, not the start time used on the error
                // paths.
                Settings.GetInstance().syncTime = DateTime.Now.ToString("yyyy MM dd HH mm ss");
                Settings.GetInstance().syncState = 0;

                command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                command.ExecuteNonQuery();

                BeginInvoke(new MethodInvoker(() =>
                {
                    Panels.RightSettingPanel.GetInstance().RefreshPanels();
                }));
                Console.WriteLine("Sync complete");
            }
            catch (Exception)
            {
                // Any exception in the sync is recorded as code 8 with the start time.
                Settings.GetInstance().syncState = 100;
                Settings.GetInstance().syncErrorCode = 8;
                Console.WriteLine("*** Unknown error!");
                Settings.GetInstance().syncTime = programStart.ToString("yyyy MM dd HH mm ss");
                command.CommandText = "INSERT OR REPLACE INTO extra(id, value) values('synctime', '" + Settings.GetInstance().syncTime + "')";
                command.ExecuteNonQuery();

                BeginInvoke(new MethodInvoker(() =>
                {
                    Panels.RightSettingPanel.GetInstance().RefreshPanels();
                }));
                return;
            }
            finally
            {
                // Runs after every return and exception above, so dbLock is released in every
                // case.
                cmd?.Dispose();
                updatecmd?.Dispose();
                command.Dispose();
                Monitor.Exit(dbLock);
            }
        }

        private static bool IsPathInsideFolder(string baseFolder, string path)
        {
            try
            {
                // Both paths are normalised with GetFullPath, and the base gets a trailing
                // separator so that a sibling such as "abc2" does not match the folder "abc".
                string basePath = Path.GetFullPath(baseFolder);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(path);
                // The match ignores case, and the path must be longer than the base, so the folder
                // itself does not count; an invalid path makes GetFullPath throw and returns
                // false.
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one uploaded stroke from the current strokes row: fixed color, thickness, tip and
        /// stroke type, the pen MAC in lower case, and start and end times parsed as long.
        /// </summary>
        private JObject ExportStrokeFromDB(SQLiteDataReader rdr)
        {
            // new stroke object
            var strokeObj = new JObject();

            // color
            strokeObj.Add("color", 0xFF000000);

            // thickness
            strokeObj.Add("thickness", 0.2);

            // pen tip type
            strokeObj.Add("penTipType", 0);

            // stroke type, 0 is total dot
            strokeObj.Add("strokeType", 0);
            // pen mac address
            strokeObj.Add("mac", rdr["penid"].ToString().ToLower());
            // start time
            strokeObj.Add("startTime", long.Parse(rdr["downtime"].ToString()));
            // end time
            strokeObj.Add("updated", long.Parse(rdr["uptime"].ToString()));

            // The local link JSON becomes server link data; types other than audio, youtube and
            // url add no link fields.
            if (rdr["inklink"] != null && rdr["inklink"].ToString() != "")
            {
                JObject linkData = JObject.Parse(rdr["inklink"].ToString());


                string linktype = (string)linkData["type"];
                if (linktype != null)
                {
                    var linkDataObject = new JObject();
                    if (linktype == "audio")
                    {
                        strokeObj.Add("linkType", linktype);
                        linkDataObject.Add("uri", (string)linkData["filename"]);
                        // timems is read as text and parsed, so an integer value in the JSON
                        // works.
                        linkDataObject.Add("time", int.Parse((string)linkData["timems"]));
                        strokeObj.Add("linkData", linkDataObject);
                    }
                    else if (linktype == "youtube")
                    {
                        strokeObj.Add("linkType", linktype);
                        linkDataObject.Add("uri", (string)linkData["id"]);
                        // youtube times are stored in seconds and sent in milliseconds: 65 becomes
                        // 65000, the reverse of InsertStrokesFromInkServer.
                        linkDataObject.Add("time", (int)(float.Parse((string)linkData["time"]) * 1000));
                        strokeObj.Add("linkData", linkDataObject);
                    }
                    else if (linktype == "url")
                    {
                        strokeObj.Add("linkType", linktype);
                        linkDataObject.Add("uri", (string)linkData["url"]);
                        strokeObj.Add("linkData", linkDataObject);
                    }
                }
            }

            // The dot blob is sent unchanged as base64, in the 17-byte records that
            // InsertStrokesFromInkServer decodes.
            strokeObj.Add("dotCount", int.Parse(rdr["dotcount"].ToString()));
            var dotStr = Convert.ToBase64String((byte[])rdr["dot"]);
            strokeObj.Add("dots", dotStr);

            return strokeObj;
        }

        // Title ResizeControl
        private void SetMouseState()
        {
            // The cursor is made relative to the form before the corner zones are tested.
            var mouse = Cursor.Position;
            mouse.X = mouse.X - Location.X;
            mouse.Y = mouse.Y - Location.Y;

            // Bottom-right grip: within iconWidth of both the right and bottom edges. On a
            // 1000×700 form, a relative (990, 690) qualifies; (990, 500) does not.
            if(this.Size.Width - mouse.X < this.iconWidth)
            {
                if (this.Size.Height - mouse.Y < this.iconWidth)
                {
                    Cursor.Current = Cursors.SizeNWSE;
                    resizeState = RESIZE_STATE.RIGHT_BOTTOM;
                    return;
                }
            }
            if(mouse.X < this.iconWidth)
            {
                if (mouse.Y < this.iconWidth)
                {
                    Cursor.Current = Cursors.SizeNWSE;
                    resizeState = RESIZE_STATE.LEFT_TOP;
                    return;
                }
            }
            Cursor.Current = Cursors.Arrow;
            resizeState = RESIZE_STATE.NONE;
        }

        public void MainFrm_MouseDown(object sender, MouseEventArgs e)
        {
            // isMouseDown stops MouseMove from resetting the cursor while any button is held.
            isMouseDown = true;

            SetMouseState();

            // Start values are captured only when the press lands in a grip; a press elsewhere
            // only sets isMouseDown.
            if(resizeState != RESIZE_STATE.NONE)
            {
                isResizing = true;

                mouseStartPos = Cursor.Position;
                formStartPos = this.Location;
                formStartSize = this.Size;
            }
            
        }

        public void MainFrm_MouseUp(Object sender, MouseEventArgs e)
        {
            isMouseDown = false;

            // A final ResizeProcess applies the last position; then the panels and right-side
            // controls are recomputed from the final size.
            ResizeProcess();
            this.resizeState = RESIZE_STATE.NONE;
            this.isResizing = false;

            // ScaleSetting
            sizeLeftPanel = new Size(300, this.Size.Height);
            sizeTopPanel = new Size(this.Size.Width - sizeLeftPanel.Width, 95);
            sizeRightPanel = new Size(this.Size.Width - sizeLeftPanel.Width, this.Size.Height - sizeTopPanel.Height);

            //button position
            btnClose.Location = new Point(sizeTopPanel.Width - btnClose.Size.Width - 10, 10);
            btnMinimize.Location = new Point(sizeTopPanel.Width - btnMinimize.Size.Width - 50, 10);
            cbAccount.Location = new Point(sizeTopPanel.Width - cbAccount.Size.Width - 60, 65);

            Panels.LeftPanel.GetInstance().SetSize(sizeLeftPanel);
            Panels.RightPanel.GetInstance().SetSize(sizeRightPanel);
        }

        private void ResizeProcess()
        {
            // Computes the new size and location from the drag since mouse-down, clamps the size
            // to sizeFormMin and sizeFormMax, stores it in the settings and applies both.
            Size resultSize = new Size();
            Point resultPoint = new Point();
            
            switch (resizeState)
            {
                case RESIZE_STATE.LEFT_TOP:
                    // For the top-left grip the size shrinks by the cursor's travel, and the
                    // form's corner follows the cursor.
                    resultSize = new Size(formStartSize.Width - (Cursor.Position.X - mouseStartPos.X), formStartSize.Height - (Cursor.Position.Y - mouseStartPos.Y));
                    resultPoint = new Point(Cursor.Position.X, Cursor.Position.Y);

                    // When the size leaves the limits, the location is pushed back by the excess
                    // so the opposite corner stays put: from 1000×700, dragging 50 px right gives
                    // width 950, below the 1000 minimum, so x moves back 50 and the width is
                    // clamped to 1000 below.
                    if (resultSize.Height < sizeFormMin.Height)
                    {
                        resultPoint.Y -= sizeFormMin.Height - resultSize.Height;
                    }
                    else if (resultSize.Height > sizeFormMax.Height)
                    {
                        resultPoint.Y -= sizeFormMax.Height - resultSize.Height;
                    }

                    if (resultSize.Width < sizeFormMin.Width)
                    {
                        resultPoint.X -= sizeFormMin.Width - resultSize.Width;
                    }
                    else if (resultSize.Width > sizeFormMax.Width)
                    {
                        resultPoint.X -= sizeFormMax.Width - resultSize.Width;
                    }

                    break;
                case RESIZE_STATE.RIGHT_TOP:
                    // For top grips only the y position follows the cursor; the x position keeps
                    // the form's location.
                    resultSize = new Size(formStartSize.Width + (Cursor.Position.X - mouseStartPos.X), formStartSize.Height - (Cursor.Position.Y - mouseStartPos.Y));
                    resultPoint = new Point(this.Location.X, Cursor.Position.Y);

                    if (resultSize.Height < sizeFormMin.Height)
                    {
                        resultPoint.Y -= sizeFormMin.Height - resultSize.Height;
                    }
                    else if (resultSize.Height > sizeFormMax.Height)
                    {
                        resultPoint.Y -= sizeFormMax.Height - resultSize.Height;
                    }
                    break;
                case RESIZE_STATE.LEFT_BOTTOM:
                    resultSize = new Size(formStartSize.Width - (Cursor.Position.X - mouseStartPos.X), formStartSize.Height + (Cursor.Position.Y - mouseStartPos.Y));
                    resultPoint = new Point(Cursor.Position.X, this.Location.Y);

                    if (resultSize.Width < sizeFormMin.Width)
                    {
                        resultPoint.X -= sizeFormMin.Width - resultSize.Width;
                    }
                    else if (resultSize.Width > sizeFormMax.Width)
                    {
                        resultPoint.X -= sizeFormMax.Width - resultSize.Width;
                    }
                    break;
                case RESIZE_STATE.RIGHT_BOTTOM:
                    // Bottom and right grips grow from a fixed top-left corner, so the location
                    // does not change.
                    resultSize = new Size(formStartSize.Width + (Cursor.Position.X - mouseStartPos.X), formStartSize.Height + (Cursor.Position.Y - mouseStartPos.Y));
                    resultPoint = this.Location;
                    break;
                case RESIZE_STATE.TOP:
                    resultPoint = new Point(this.Location.X, Cursor.Position.Y);
                    resultSize = new Size(formStartSize.Width, formStartSize.Height - (Cursor.Position.Y - mouseStartPos.Y));
                    if (resultSize.Height < sizeFormMin.Height)
                    {
                        resultPoint.Y -= sizeFormMin.Height - resultSize.Height;
                    }
                    else if (resultSize.Height > sizeFormMax.Height)
                    {
                        resultPoint.Y -= sizeFormMax.Height - resultSize.Height;
                    }
                    break;
                case RESIZE_STATE.LEFT:
                    resultSize = new Size(formStartSize.Width - (Cursor.Position.X - mouseStartPos.X), formStartSize.Height);
                    resultPoint = new Point(Cursor.Position.X, this.Location.Y);

                    if (resultSize.Width < sizeFormMin.Width)
                    {
                        resultPoint.X -= sizeFormMin.Width - resultSize.Width;
                    }
                    else if (resultSize.Width > sizeFormMax.Width)
                    {
                        resultPoint.X -= sizeFormMax.Width - resultSize.Width;
                    }
                    break;
                case RESIZE_STATE.RIGHT:
                    resultSize = new Size(formStartSize.Width + (Cursor.Position.X - mouseStartPos.X), formStartSize.Height);
                    resultPoint = this.Location;
                    break;
                case RESIZE_STATE.BOTTOM:
                    resultSize = new Size(formStartSize.Width, formStartSize.Height + (Cursor.Position.Y - mouseStartPos.Y));
                    resultPoint = this.Location;
                    break;
                default:
                    return;
            }

            // The clamps come after the location adjustments above, which assumed exactly these
            // limits.
            if (resultSize.Width < sizeFormMin.Width)
            {
                resultSize.Width = sizeFormMin.Width;
            }

            if (resultSize.Height < sizeFormMin.Height)
            {
                resultSize.Height = sizeFormMin.Height;
            }

            if(resultSize.Width > sizeFormMax.Width)
            {
                resultSize.Width = sizeFormMax.Width;
            }

            if(resultSize.Height > sizeFormMax.Height)
            {
                resultSize.Height = sizeFormMax.Height;
            }

            // The stored size is written to the settings file at the next SaveSettings and
            // restored at start-up.
            Settings.GetInstance().formWidth = resultSize.Width;
            Settings.GetInstance().formHeight = resultSize.Height;

            this.Size = resultSize;
            this.Location = resultPoint;
        }

        public void MainFrm_MouseMove(Object sender, MouseEventArgs e)
        {
            // While resizing, each move reapplies the size; with no button held, it only updates
            // the grip cursor.
            if(isResizing)
            {
                ResizeProcess();
            }
            else if(!isMouseDown)
            {
                SetMouseState();
            }
        }

        private void Exit_Clicked(object sender, EventArgs e)
        {
            Exit();
        }

        public void SaveSettings()
        {
            //Save settings file
            var result = Encryption.Encrypt(Settings.GetInstance().GetData(), encryptKeySettings);
            // The settings text is encrypted with encryptKeySettings and written beside the
            // executable.
            File.WriteAllText(Application.StartupPath + "\\settings", result);
        }

        public void Exit()
        {
            // A second call, for example from OnFormClosing while exiting, returns at once.
            if (isExiting)
            {
                return;
            }
            isExiting = true;
            // A running sync is waited out: a toast is shown while this thread polls every 500 ms
            // until DataSync leaves state -1.
            if (Settings.GetInstance().syncState == -1)
            {
                switch (Settings.GetInstance().language)
                {
                    case Settings.SETTING_LANGUAGE.korean:
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("ko-KR");
                        break;
                    case Settings.SETTING_LANGUAGE.english:
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
                        break;
                    default:
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("ko-KR");
                        break;
                }
                // The culture is set first so the toast text is localized.
                using (new ToastMessage(Str.SYNC_AppTerminate, -1, true))
                {
                    while (Settings.GetInstance().syncState == -1)
                    {
                        Thread.Sleep(500);
                    }
                }
            }
            // allowClose lets the close go through, and settings are saved only after any sync has
            // finished.
            this.allowClose = true;
            SaveSettings();
            systemTray.Icon = null;
            // Clearing the tray icon first removes it right away; Environment.Exit then ends the
            // process with all its threads.
            Environment.Exit(0);
        }
        #endregion

        #endregion

    }
}
