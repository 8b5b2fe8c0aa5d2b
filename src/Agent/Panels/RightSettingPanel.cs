/*
 * Runs the settings page as a single shared user control. Its controls sit inside a scrolling
 * panel and take their fonts and colors from the main form on Load. Every checkbox, toggle and
 * combo change is written straight to the Settings singleton. SetDataPanel copies the stored
 * settings into the controls and then calls RefreshPanels, which reloads the localized strings
 * through MainFrm.SetLanguage, moves the controls whose position depends on text width or panel
 * size, and chooses the sync status text from Settings.syncState and syncErrorCode. The
 * save-location button either re-points the folder or copies the old data to the new folder, then
 * exits the app. The sync button and the auto-sync toggle both start MainFrm.DataSync on a
 * thread-pool task, and the toggle also rebuilds MainFrm.syncTimer.
 */
using Agent.Properties;
using MetroFramework;
using MetroFramework.Controls;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace Agent.Panels
{
    /// <summary>
    /// Setting page
    /// </summary>
    public class RightSettingPanel : MetroUserControl
    {
        /// <summary>
        /// instance
        /// </summary>
        private static RightSettingPanel instance;
        /// <summary>
        /// Gets instance.
        /// </summary>
        public static RightSettingPanel GetInstance()
        {
            // The panel is created on the first call and the same panel is returned by every later
            // call, so fields such as isFirstSetting keep their value for the life of the app.
            if (instance == null)
                instance = new RightSettingPanel();
            return instance;
        }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        private RightSettingPanel()
        {
            // This must run first. InitializeComponent sets Size to 900x903 and BackColor to
            // White, and the lines below replace both with the main form's values.
            InitializeComponent();

            Dock = DockStyle.Fill;
            // Gives the panel the main form's right-panel size before it is docked. RefreshPanels
            // reads the same MainFrm.sizeRightPanel value when it lays out the page.
            Size = MainFrm.GetInstance().sizeRightPanel;
            Name = "RightSettingPanel";
            UseCustomBackColor = true;
            BackColor = MainFrm.GetInstance().bg1;
        }

        /// <summary>
        /// title
        /// </summary>
        private System.Windows.Forms.Label title;
        /// <summary>
        /// btn sync
        /// </summary>
        private System.Windows.Forms.PictureBox btnSync = new System.Windows.Forms.PictureBox();
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelGeneral;
        private System.Windows.Forms.Label labelAutoSync;
        private System.Windows.Forms.Label labelMinimizeNoti;
        private System.Windows.Forms.Label labelBattery;
        private System.Windows.Forms.Label labelBGM;
        private System.Windows.Forms.Label labelSaveLocation;
        private MetroCheckBox cbAutoStart;
        private MetroCheckBox cbTrayEnable;
        private MetroCheckBox cbUpR100Connect;
        private MetroToggle mtAutoSync;
        private MetroToggle mtMinimizeNoti;
        private MetroToggle mtAlertBattery;
        private MetroToggle mtBGM;
        private MetroTextBox tbSaveLocation;
        private System.Windows.Forms.Label labelLang;
        private System.Windows.Forms.Label labelBackup;
        private System.Windows.Forms.Label labelNotice;
        private MetroComboBox comboLanguage;
        private System.Windows.Forms.Label labelLastSync;
        private System.Windows.Forms.PictureBox btnSaveLocation;
        private System.Windows.Forms.PictureBox imgSyncHelp = new System.Windows.Forms.PictureBox();
        private System.Windows.Forms.ToolTip toolTipSyncHelp = new System.Windows.Forms.ToolTip();
        private System.Windows.Forms.PictureBox btnScroll = new System.Windows.Forms.PictureBox();
        private MetroPanel panelMain;
        private System.Windows.Forms.LinkLabel linkLabelOpenSource;
        private System.Windows.Forms.LinkLabel linkLabelPrivateInfo;
        private System.Windows.Forms.LinkLabel linkLabelLicense;
        private System.Windows.Forms.LinkLabel linkLabelTerm;
        private System.Windows.Forms.Label labelAppVersion;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelLaw;
        private System.Windows.Forms.LinkLabel linkLabelOpenLocation;
        private System.Windows.Forms.Label labelSync;
        private Label labelSyncError;
        private void RightSettingPanel_Load(object sender, EventArgs e)
        {
            // Runs before any Str member is read, so the title text comes out in the saved
            // language. The same call comes before the Str reads in the other handlers.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            // The title is built here and not in InitializeComponent. RefreshPanels writes
            // title.Text, so it depends on Load having already run.
            title = new System.Windows.Forms.Label();
            title.AutoSize = true;
            title.Text = Str.SET_Settings;
            title.Font = MainFrm.GetInstance().largeTitle;
            title.ForeColor = MainFrm.GetInstance().colorTitle;
            title.Location = MainFrm.GetInstance().locationTitle;

            Controls.Add(title);

            // Moves panelMain from the position set in InitializeComponent to y = 105.
            // RefreshPanels subtracts the same 105 when it sizes the panel.
            this.panelMain.Location = new System.Drawing.Point(0, 84 + 21);
            this.panelMain.BackColor = MainFrm.GetInstance().bg1;

            // imgSyncHelp and btnSync are created with the fields but are added to panelMain here.
            // RefreshPanels places them next to labelSync and labelLastSync.
            imgSyncHelp.Image = Resources.ic_questionmark;
            // The PictureBox is sized to its icon so it fits the image exactly, with no blank
            // margin beside the text it follows.
            imgSyncHelp.Size = imgSyncHelp.Image.Size;
            imgSyncHelp.Click += imgSyncHelp_Click;
            imgSyncHelp.MouseHover += imgSyncHelp_Hover;
            imgSyncHelp.Cursor = Cursors.Hand;
            this.panelMain.Controls.Add(imgSyncHelp);

            btnSync.Image = Resources.ic_backup;
            btnSync.Click += btnSync_Click;
            btnSync.Cursor = Cursors.Hand;
            btnSync.Size = btnSync.Image.Size;
            this.panelMain.Controls.Add(btnSync);

            this.labelGeneral.Font = MainFrm.GetInstance().h1;
            this.labelLang.Font = MainFrm.GetInstance().h1;
            this.labelBackup.Font = MainFrm.GetInstance().h1;
            this.labelNotice.Font = MainFrm.GetInstance().h1;
            this.labelSync.Font = MainFrm.GetInstance().h1;
            this.labelLaw.Font = MainFrm.GetInstance().h1;
            this.labelVersion.Font = MainFrm.GetInstance().h1;

            this.cbAutoStart.Font = MainFrm.GetInstance().h2;
            this.cbTrayEnable.Font = MainFrm.GetInstance().h2;
            this.cbUpR100Connect.Font = MainFrm.GetInstance().h2;
            this.labelSaveLocation.Font = MainFrm.GetInstance().h2;
            this.labelLastSync.Font = MainFrm.GetInstance().c1;
            this.labelSyncError.Font = MainFrm.GetInstance().c3;
            this.labelAutoSync.Font = MainFrm.GetInstance().h2;
            this.labelMinimizeNoti.Font = MainFrm.GetInstance().h2;
            this.labelBattery.Font = MainFrm.GetInstance().h2;
            this.labelBGM.Font = MainFrm.GetInstance().h2;
            this.linkLabelOpenLocation.Font = MainFrm.GetInstance().c3;
            this.linkLabelTerm.Font = MainFrm.GetInstance().h2;
            this.linkLabelPrivateInfo.Font = MainFrm.GetInstance().h2;
            this.linkLabelLicense.Font = MainFrm.GetInstance().h2;
            this.linkLabelOpenSource.Font = MainFrm.GetInstance().h2;
            this.labelAppVersion.Font = MainFrm.GetInstance().h2;

            this.comboLanguage.Font = MainFrm.GetInstance().c2;
            this.tbSaveLocation.Font = MainFrm.GetInstance().c2;

            this.labelGeneral.BackColor = MainFrm.GetInstance().bg1;
            this.labelNotice.BackColor = MainFrm.GetInstance().bg1;
            this.labelSync.BackColor = MainFrm.GetInstance().bg1;

            this.labelLastSync.BackColor = MainFrm.GetInstance().bg1;
            this.labelSyncError.BackColor = MainFrm.GetInstance().bg1;
            this.labelAutoSync.BackColor = MainFrm.GetInstance().bg1;
            this.labelMinimizeNoti.BackColor = MainFrm.GetInstance().bg1;
            this.labelBattery.BackColor = MainFrm.GetInstance().bg1;
            this.labelBGM.BackColor = MainFrm.GetInstance().bg1;
            this.labelSaveLocation.BackColor = MainFrm.GetInstance().bg1;
            this.labelLang.BackColor = MainFrm.GetInstance().bg1;
            this.labelBackup.BackColor = MainFrm.GetInstance().bg1;
            this.labelLaw.BackColor = MainFrm.GetInstance().bg1;
            this.labelVersion.BackColor = MainFrm.GetInstance().bg1;
            this.linkLabelOpenLocation.BackColor = MainFrm.GetInstance().bg1;
            this.linkLabelTerm.BackColor = MainFrm.GetInstance().bg1;
            this.linkLabelPrivateInfo.BackColor = MainFrm.GetInstance().bg1;
            this.linkLabelLicense.BackColor = MainFrm.GetInstance().bg1;
            this.linkLabelOpenSource.BackColor = MainFrm.GetInstance().bg1;
            this.labelAppVersion.BackColor = MainFrm.GetInstance().bg1;

            this.labelGeneral.ForeColor = MainFrm.GetInstance().f2;
            this.labelNotice.ForeColor = MainFrm.GetInstance().f2;
            this.labelSync.ForeColor = MainFrm.GetInstance().f2;

            this.labelLastSync.ForeColor = MainFrm.GetInstance().f3;
            this.labelSyncError.ForeColor = Color.Red;
            this.labelAutoSync.ForeColor = MainFrm.GetInstance().f2;
            this.labelMinimizeNoti.ForeColor = MainFrm.GetInstance().f2;
            this.labelBattery.ForeColor = MainFrm.GetInstance().f2;
            this.labelBGM.ForeColor = MainFrm.GetInstance().f2;
            this.labelSaveLocation.ForeColor = MainFrm.GetInstance().f2;
            this.labelLang.ForeColor = MainFrm.GetInstance().f2;
            this.labelBackup.ForeColor = MainFrm.GetInstance().f2;
            this.labelLaw.ForeColor = MainFrm.GetInstance().f2;
            this.labelVersion.ForeColor = MainFrm.GetInstance().f2;
            this.linkLabelOpenLocation.ForeColor = MainFrm.GetInstance().f2;
            this.linkLabelTerm.ForeColor = MainFrm.GetInstance().f2;
            this.linkLabelPrivateInfo.ForeColor = MainFrm.GetInstance().f2;
            this.linkLabelLicense.ForeColor = MainFrm.GetInstance().f2;
            this.linkLabelOpenSource.ForeColor = MainFrm.GetInstance().f2;
            this.labelAppVersion.ForeColor = MainFrm.GetInstance().f2;

            this.linkLabelOpenLocation.LinkColor = MainFrm.GetInstance().f2;
            this.linkLabelTerm.LinkColor = MainFrm.GetInstance().f2;
            this.linkLabelPrivateInfo.LinkColor = MainFrm.GetInstance().f2;
            this.linkLabelLicense.LinkColor = MainFrm.GetInstance().f2;
            this.linkLabelOpenSource.LinkColor = MainFrm.GetInstance().f2;
            this.linkLabelOpenLocation.ActiveLinkColor = MainFrm.GetInstance().f2;
            this.linkLabelTerm.ActiveLinkColor = MainFrm.GetInstance().f2;
            this.linkLabelPrivateInfo.ActiveLinkColor = MainFrm.GetInstance().f2;
            this.linkLabelLicense.ActiveLinkColor = MainFrm.GetInstance().f2;
            this.linkLabelOpenSource.ActiveLinkColor = MainFrm.GetInstance().f2;
            this.linkLabelOpenLocation.VisitedLinkColor = MainFrm.GetInstance().f2;
            this.linkLabelTerm.VisitedLinkColor = MainFrm.GetInstance().f2;
            this.linkLabelPrivateInfo.VisitedLinkColor = MainFrm.GetInstance().f2;
            this.linkLabelLicense.VisitedLinkColor = MainFrm.GetInstance().f2;
            this.linkLabelOpenSource.VisitedLinkColor = MainFrm.GetInstance().f2;


            this.comboLanguage.ForeColor = MainFrm.GetInstance().lnb_f3;
            this.tbSaveLocation.BackColor = MainFrm.GetInstance().bg2;
            this.tbSaveLocation.ForeColor = MainFrm.GetInstance().f3;

            // Item order must match the Settings.SETTING_LANGUAGE values. SelectedIndex is cast to
            // that enum, and SetDataPanel casts the enum back to an index, so index 0 is the first
            // item and index 1 the second.
            this.comboLanguage.Items.Clear();
            this.comboLanguage.Items.Add("한국어 (KR)");
            this.comboLanguage.Items.Add("ENGLISH (EN)");

            // A 19x19 square pinned to the bottom-right corner. At 900x903 it sits at (881, 884),
            // and RefreshPanels moves it again when the size changes. Its mouse events go to the
            // main form's own MouseMove, MouseDown and MouseUp handlers.
            this.btnScroll.Image = Resources.scroll_area;
            this.btnScroll.Size = new Size(19, 19);
            this.btnScroll.Location = new Point(
                this.Size.Width - this.btnScroll.Size.Width,
                this.Size.Height - this.btnScroll.Size.Height);
            this.btnScroll.MouseMove += MainFrm.GetInstance().MainFrm_MouseMove;
            this.btnScroll.MouseDown += MainFrm.GetInstance().MainFrm_MouseDown;
            this.btnScroll.MouseUp += MainFrm.GetInstance().MainFrm_MouseUp;
            Controls.Add(this.btnScroll);
        }

        private void btnSaveLocation_Click(object sender, EventArgs e)
        {
            // A syncState of -1 is the state that RefreshPanels labels with SET_Syncing. Clicks
            // are ignored while it holds, so the save folder is not changed during a sync.
            if (Settings.GetInstance().syncState == -1)
                return;

            FolderBrowserDialog fbd = new FolderBrowserDialog();
            
            // Closing or cancelling the folder dialog does nothing.
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                // The answer decides what happens. Yes copies the existing data to the new folder,
                // No only switches the path, and Cancel leaves everything unchanged.
                DialogResult result = MainFrm.GetInstance().MessageBoxShow(Str.DLG_MovingOK,
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.None);

                // Only the stored path and the text box change here. No files are moved, and the
                // old folder stays where it was.
                if (result == DialogResult.No)
                {
                    //이전 저장경로에 저장된 폴더는 그대로 두고, 새로운 경로로 잡는다.
                    string oldLocation = Settings.GetInstance().saveLocation;

                    string newLocation = fbd.SelectedPath;
                    Settings.GetInstance().saveLocation = newLocation;
                    tbSaveLocation.Text = newLocation;

                    MainFrm.GetInstance().MessageBoxShow(Str.DLG_MovingComplete,
                        MessageBoxButtons.OK, MessageBoxIcon.None);
                    // The app exits right after the confirmation box, so this session does not go
                    // on running with the changed path.
                    MainFrm.GetInstance().Exit();
                }
                else if (result == DialogResult.Yes)
                {
                    // The spinner covers the copy. It is turned off at the end of this branch,
                    // after both the failure path and the refused path.
                    MainFrm.GetInstance().Spinner(true);

                    //원래 경로에 저장중이던 노트, 펜, 사전등을 모두 새로운 경로로 복사한다.
                    string oldLocation = Settings.GetInstance().saveLocation;

                    string newLocation = fbd.SelectedPath;

                    // The copy is refused when the new folder sits inside the old one, as the
                    // console message below says. Copying a folder tree into its own subtree would
                    // pick up the files it is writing.
                    if (!Util.IsParentFolder(oldLocation, newLocation))
                    {
                        bool isSuccess = false;

                        // The setting changes only after this call reports success, so a failed
                        // copy leaves the old path in use.
                        isSuccess = Util.DirectoryCopy(oldLocation, newLocation, true);

                        if (!isSuccess)
                        {
                            // On failure the error is passed to MainFrm.ErrorProcess, and both
                            // saveLocation and the text box keep their old value.
                            MainFrm.GetInstance().ErrorProcess(400, "");
                        }
                        else
                        {
                            Settings.GetInstance().saveLocation = newLocation;
                            tbSaveLocation.Text = newLocation;

                            MainFrm.GetInstance().MessageBoxShow(Str.DLG_MovingComplete,
                                MessageBoxButtons.OK, MessageBoxIcon.None);
                            MainFrm.GetInstance().Exit();
                        }
                    }
                    else
                    {
                        MainFrm.GetInstance().MessageBoxShow(Str.DLG_MovingFailed,
                        MessageBoxButtons.OK, MessageBoxIcon.None);
                        Console.WriteLine(@"Old location include New location!!!");
                    }

                    MainFrm.GetInstance().Spinner(false);
                }
            }
        }

        /// <summary>
        /// 동기화 버튼이 클릭되면, 게스트가 아닌 경우 
        /// 백그라운드에서 데이터 동기화를 진행한다.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void btnSync_Click(object sender, EventArgs e)
        {
            // Guests cannot sync. RefreshPanels also hides and disables this button for guests.
            if (Settings.GetInstance().isGuest)
                return;

            // The sync runs on a thread-pool task, so the UI thread is not blocked while DataSync
            // works.
            Task.Run(() => { MainFrm.GetInstance().DataSync(true); });
        }

        private void imgSyncHelp_Click(object sender, EventArgs e)
        {
            // The language is taken from the combo's current selection, not from Settings, so the
            // help URL matches the language the user sees selected.
            MainFrm.GetInstance().SetLanguage((Settings.SETTING_LANGUAGE)this.comboLanguage.SelectedIndex, Thread.CurrentThread);
            Process.Start(Str.URL_SyncHelp);
        }

        public void imgSyncHelp_Hover(Object sender, EventArgs e)
        {
            MainFrm.GetInstance().SetLanguage((Settings.SETTING_LANGUAGE)this.comboLanguage.SelectedIndex, Thread.CurrentThread);
            // The tooltip text is set again on every hover, so it always follows the language
            // selected at that moment.
            this.toolTipSyncHelp.SetToolTip(this.imgSyncHelp, Str.SET_SyncHelp);
        }

        /// <summary>
        /// Refreshes the panels.
        /// </summary>
        public void RefreshPanels()
        {
            // Called by SetDataPanel, SetGuest and SetSize, and on every language change. It uses
            // the main form's size, not this control's own Size.
            Size size = MainFrm.GetInstance().sizeRightPanel;
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            // Fills the height left below the panel's top at 105, less a 20 px bottom margin. For
            // example, 900x903 gives a panel of 900x778.
            this.panelMain.Size = new Size(size.Width, size.Height - 105 - 20);

            title.Text = Str.SET_Settings;
            labelGeneral.Text = Str.SET_General;
            labelLang.Text = Str.SET_Lang;
            labelNotice.Text = Str.SET_Notice;
            labelSync.Text = Str.SET_Sync;

            cbAutoStart.Text = Str.SET_AutoStart;
            cbTrayEnable.Text = Str.SET_ExitButton;
            cbUpR100Connect.Text = Str.SET_Reco;
            labelMinimizeNoti.Text = Str.SET_MinimizeNoti;
            labelBattery.Text = Str.SET_Battery;
            labelBGM.Text = Str.SET_BGM;
            labelAutoSync.Text = Str.SET_DataAutoSync; 
            labelBackup.Text = Str.SET_BackupSetting;
            labelSaveLocation.Text = Str.SET_SaveLocation;
            labelLaw.Text = Str.SET_Law;
            linkLabelOpenLocation.Text = Str.SET_OpenLocation;
            linkLabelTerm.Text = Str.SET_Terms;
            linkLabelLicense.Text = Str.SET_License;
            linkLabelPrivateInfo.Text = Str.SET_Privacy;
            linkLabelOpenSource.Text = Str.SET_Opensource;

            labelVersion.Text = Str.SET_Version;
            String verStr = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            labelAppVersion.Text = "Pen Manager Ver " + verStr;

            this.btnScroll.Location = new Point(
                size.Width - this.btnScroll.Size.Width,
                size.Height - this.btnScroll.Size.Height);

            // Right-aligns the link so it ends at x = 684, one pixel past the right edge of
            // tbSaveLocation (343 + 340 = 683). A link 53 px wide lands at x = 631.
            this.linkLabelOpenLocation.Location = new Point(684 - this.linkLabelOpenLocation.ClientSize.Width, this.linkLabelOpenLocation.Location.Y);

            // Puts the question-mark icon right after the end of labelSync's text, 4 px lower so
            // it lines up with the text.
            this.imgSyncHelp.Location = new Point(this.labelSync.Location.X + this.labelSync.ClientSize.Width, this.labelSync.Location.Y + 4);

            // Chooses the status text. A guest gets the guest message and a hidden button. State 0
            // shows the last sync time, -1 shows syncing with the button disabled, and 100 shows
            // the failure time plus an error message. Any other state leaves the labels and button
            // as they were.
            if (Settings.GetInstance().isGuest)
            {
                this.labelLastSync.Text = Str.SYNC_ErrorGuest;
                this.labelSyncError.Text = "";
                this.btnSync.Visible = false;
                this.btnSync.Enabled = false;
            }
            else
            {
                if (Settings.GetInstance().syncState == 0)
                {
                    this.labelLastSync.Text = Str.SET_LatestSync + " : " + Util.SavedTimeToDisplayTime(Settings.GetInstance().syncTime);
                    this.labelSyncError.Text = "";
                    this.btnSync.Visible = true;
                    this.btnSync.Enabled = true;
                }
                else if (Settings.GetInstance().syncState == -1)
                {
                    this.labelLastSync.Text = Str.SET_Syncing;
                    this.labelSyncError.Text = "";
                    this.btnSync.Visible = true;
                    this.btnSync.Enabled = false;
                }
                else if (Settings.GetInstance().syncState == 100)
                {
                    // Each case tests for one bit by exact equality. A code with two bits set,
                    // such as 5, matches no case and falls to default, which leaves labelSyncError
                    // unchanged. A code of 4 (1 << 2) selects SYNC_ErrorServerComm.
                    switch (Settings.GetInstance().syncErrorCode)
                    {
                        case 1 << 0:
                            this.labelSyncError.Text = Str.SYNC_ErrorNetwork;
                            break;
                        case 1 << 1:
                            this.labelSyncError.Text = Str.SYNC_ErrorSession;
                            break;
                        case 1 << 2:
                            this.labelSyncError.Text = Str.SYNC_ErrorServerComm;
                            break;
                        case 1 << 3:
                            this.labelSyncError.Text = Str.SYNC_ErrorServer;
                            break;
                        case 1 << 4:
                            this.labelSyncError.Text = Str.SYNC_ErrorSrtokeDownload;
                            break;
                        case 1 << 5:
                            this.labelSyncError.Text = Str.SYNC_ErrorFileDownload;
                            break;
                        case 1 << 6:
                            this.labelSyncError.Text = Str.SYNC_ErrorSrtokeUpload;
                            break;
                        case 1 << 7:
                            this.labelSyncError.Text = Str.SYNC_ErrorFileUpload;
                            break;
                        case 1 << 8:
                            this.labelSyncError.Text = Str.SYNC_ErrorFileUpload;
                            break;
                        case 1 << 9:
                            this.labelSyncError.Text = Str.SYNC_ErrorMetadataUpload;
                            break;
                        default:
                            break;
                    }

                    // The failure line uses the same stored syncTime as the success line, with the
                    // SET_SyncFailed prefix.
                    this.labelLastSync.Text = Str.SET_SyncFailed + " : " + Util.SavedTimeToDisplayTime(Settings.GetInstance().syncTime);
                    this.btnSync.Visible = true;
                    this.btnSync.Enabled = true;
                }
            }

            // The text is measured with TextRenderer, the same GDI text drawing that Label uses.
            // The button is placed 1 px after the text ends. Text 173 px wide at x = 338 puts
            // btnSync at x = 512.
            Size infoSize = TextRenderer.MeasureText(labelLastSync.Text, labelLastSync.Font);
            this.btnSync.Location = new Point(labelLastSync.Location.X + infoSize.Width + 1, labelLastSync.Location.Y + 1);

            // Every refresh of this panel also refreshes LeftSettingPanel, so the left-hand panel
            // stays in step with this one.
            LeftSettingPanel.GetInstance().RefreshPanels();
        }

        /// <summary>
        /// Sets the data panel.
        /// </summary>
        public void SetDataPanel()
        {
            // The stored startup choice is applied before the checkbox is set. If setting Checked
            // changes the value, cbAutoStart_CheckedChanged writes the same value back and calls
            // SetStartUp again.
            Util.SetStartUp(Settings.GetInstance().isStartUp);
            this.cbAutoStart.Checked = Settings.GetInstance().isStartUp;
            this.cbTrayEnable.Checked = Settings.GetInstance().isTrayEnabled;
            this.cbUpR100Connect.Checked = Settings.GetInstance().isUpR100;
            // Changing SelectedIndex fires comboLanguage_SelectedIndexChanged, which refreshes
            // this panel and the left panels before the RefreshPanels call below.
            this.comboLanguage.SelectedIndex = (int)Settings.GetInstance().language;
            this.tbSaveLocation.Text = Settings.GetInstance().saveLocation;
            // If the stored value is true, this fires mtAutoSync_CheckedChanged while
            // isFirstSetting is still true. The timer is built, but no sync starts at once.
            this.mtAutoSync.Checked = Settings.GetInstance().isAutoSync;
            this.mtMinimizeNoti.Checked = Settings.GetInstance().isMinimizeNoti;
            this.mtAlertBattery.Checked = Settings.GetInstance().isAlertBattery;
            this.mtBGM.Checked = Settings.GetInstance().isOnBGM;

            RefreshPanels();
        }

        /// <summary>
        /// Sets the guest.
        /// </summary>
        /// <param name="isGuest">if set to <c>true</c> [is guest].</param>
        public void SetGuest(bool isGuest)
        {
            // Guests cannot change the save folder or turn on auto sync.
            this.tbSaveLocation.Enabled = !isGuest;
            this.btnSaveLocation.Enabled = !isGuest;
            this.mtAutoSync.Enabled = !isGuest;

            // Forcing the toggle off fires mtAutoSync_CheckedChanged when the value changes, which
            // stores false in Settings.isAutoSync and stops syncTimer.
            if (isGuest)
                this.mtAutoSync.Checked = false;

            RefreshPanels();
        }

        /// <summary>
        /// Sets the size.
        /// </summary>
        /// <param name="newSize">The new size.</param>
        public void SetSize(Size newSize)
        {
            // A new Size is built from the given width and height, then RefreshPanels lays out the
            // page for the new size.
            this.Size = new Size(newSize.Width, newSize.Height);
            RefreshPanels();
        }

        /// <summary>
        /// 저장 위치 텍스트박스의 테두리를 그린다.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void tbSaveLocation_Paint(object sender, PaintEventArgs e)
        {
            // Draws a 1 px solid border in the main form's l2 color on all four sides of the
            // client area, every time the box paints.
            int borderWidth = 1;
            Color borderColor = MainFrm.GetInstance().l2;
            ControlPaint.DrawBorder(e.Graphics,
                tbSaveLocation.ClientRectangle,
                borderColor, borderWidth, ButtonBorderStyle.Solid,
                borderColor, borderWidth, ButtonBorderStyle.Solid,
                borderColor, borderWidth, ButtonBorderStyle.Solid,
                borderColor, borderWidth, ButtonBorderStyle.Solid
            );
        }

        /// <summary>
        /// cbx자동실행상자
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void cbAutoStart_CheckedChanged(object sender, EventArgs e)
        {
            // The new choice is stored first and then applied at once through Util.SetStartUp.
            Settings.GetInstance().isStartUp = this.cbAutoStart.Checked;
            Util.SetStartUp(Settings.GetInstance().isStartUp);
        }

        /// <summary>
        /// cbx트레이상자
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void cbTrayEnable_CheckedChanged(object sender, EventArgs e)
        {
            Settings.GetInstance().isTrayEnabled = this.cbTrayEnable.Checked;
        }

        /// <summary>
        /// cbx펜연결상자
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void cbUpR100Connect_CheckedChanged(object sender, EventArgs e)
        {
            Settings.GetInstance().isUpR100 = this.cbUpR100Connect.Checked;
        }

        /// <summary>
        /// combobox
        /// 언어설정
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void comboLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is cast to SETTING_LANGUAGE before Str is read again. Then the CS panel,
            // the left settings panel and this panel all reload their texts.
            MainFrm.GetInstance().SetLanguage((Settings.SETTING_LANGUAGE)this.comboLanguage.SelectedIndex, Thread.CurrentThread);

            LeftCSPanel.GetInstance().RefreshPanels();
            LeftSettingPanel.GetInstance().RefreshPanels();
            RefreshPanels();
        }

        /// <summary>
        /// 최소화알림
        /// mt알림 상자
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void mtAlertDeviceConnect_CheckedChanged(object sender, EventArgs e)
        {
            // Although its name says otherwise, this handler is wired to mtMinimizeNoti and stores
            // that toggle's value in isMinimizeNoti.
            Settings.GetInstance().isMinimizeNoti = this.mtMinimizeNoti.Checked;
        }

        /// <summary>
        /// mt배터리 상자
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void mtAlertBattery_CheckedChanged(object sender, EventArgs e)
        {
            Settings.GetInstance().isAlertBattery = this.mtAlertBattery.Checked;
        }

        /// <summary>
        /// mt BGM상자
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void mtBGM_CheckedChanged(object sender, EventArgs e)
        {
            Settings.GetInstance().isOnBGM = this.mtBGM.Checked;
        }

        /// <summary>
        /// 자동동기화
        /// mt상자
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void mtAutoSync_CheckedChanged(object sender, EventArgs e)
        {
            // The value is stored before any check, so Settings.isAutoSync follows the toggle even
            // for guests. Only the timer work below is skipped for them.
            Settings.GetInstance().isAutoSync = this.mtAutoSync.Checked;

            if (Settings.GetInstance().isAutoSync == true)
            {
                if (Settings.GetInstance().isGuest == true)
                    return;
                
                // The old timer is disposed first, so switching the toggle on again does not leave
                // several timers firing.
                if (MainFrm.GetInstance().syncTimer != null)
                    MainFrm.GetInstance().syncTimer.Dispose();

                // 900000 ms is 15 minutes. System.Timers.Timer raises Elapsed on a thread-pool
                // thread unless a SynchronizingObject is set, and none is set here.
                MainFrm.GetInstance().syncTimer = new Timer(900000); //15분 주기.
                MainFrm.GetInstance().syncTimer.Stop();
                // Setting Enabled to true starts the timer. The handler is attached on the next
                // line, well before the first tick 15 minutes later.
                MainFrm.GetInstance().syncTimer.Enabled = true;
                MainFrm.GetInstance().syncTimer.Elapsed += MainFrm.GetInstance().OnTimerAutoSync;

                // Skipped on the first call in the panel's life, which is usually the one fired
                // when SetDataPanel restores the stored value. Later switches by the user start a
                // sync at once.
                if (isFirstSetting == false)
                    Task.Run(() => { MainFrm.GetInstance().DataSync(true); });
            }
            else
                MainFrm.GetInstance().syncTimer.Stop();

            // Cleared on every path except the guest early return, so a guest call leaves the
            // first-call skip for the next time.
            isFirstSetting = false;
        }
        /// <summary>
        /// Starts as true and is cleared after the first mtAutoSync_CheckedChanged that does not
        /// return early. Because the panel is a singleton, this happens only once per run.
        /// </summary>
        private bool isFirstSetting = true;

        private void linkLabelTerm_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The language is reloaded from Settings before reading the URL, so the page opened
            // matches the saved language. The other three link handlers do the same.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
            Util.ShowURL(Str.URL_Terms);
        }

        private void linkLabelPrivateInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
            Util.ShowURL(Str.URL_Privacy);
        }

        private void linkLabelLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
            Util.ShowURL(Str.URL_License);
        }

        private void linkLabelOpenSource_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
            Util.ShowURL(Str.URL_Opensource);
        }

        /// <summary>
        /// Marking the wheel event as handled stops the combo's default wheel handling, so
        /// scrolling over it does not change the language.
        /// </summary>
        private void comboLanguage_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;
        }

        private void linkLabelOpenLocation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The account folder name is the encrypted form of the account email. A guest account
            // uses the literal "GUEST" instead.
            string email = BrareNor.Util.Encryption.EncryptAccount(Settings.GetInstance().account.email, MainFrm.GetInstance().encryptKey);
            if (Settings.GetInstance().account.email == "GUEST")
                email = "GUEST";

            // Builds the path from the save location, the separator string and the account folder
            // name.
            string path = Settings.GetInstance().saveLocation + "//" + email;

            // If the folder does not exist, nothing opens and no message is shown.
            if (Directory.Exists(path))
            {
                Process.Start(path);
            }
        }

        /// <summary>
        /// Disposes the designer components container when it is set, then lets the base class
        /// dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls, and connects every change handler above. All of them go
        /// inside panelMain except the battery label and toggle, which are hidden and placed on the
        /// control itself. The texts set here are replaced by RefreshPanels with Str values.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelGeneral = new System.Windows.Forms.Label();
            this.labelAutoSync = new System.Windows.Forms.Label();
            this.labelMinimizeNoti = new System.Windows.Forms.Label();
            this.labelBattery = new System.Windows.Forms.Label();
            this.labelBGM = new System.Windows.Forms.Label();
            this.labelSaveLocation = new System.Windows.Forms.Label();
            this.cbAutoStart = new MetroFramework.Controls.MetroCheckBox();
            this.cbTrayEnable = new MetroFramework.Controls.MetroCheckBox();
            this.cbUpR100Connect = new MetroFramework.Controls.MetroCheckBox();
            this.mtAutoSync = new MetroFramework.Controls.MetroToggle();
            this.mtMinimizeNoti = new MetroFramework.Controls.MetroToggle();
            this.mtAlertBattery = new MetroFramework.Controls.MetroToggle();
            this.mtBGM = new MetroFramework.Controls.MetroToggle();
            this.tbSaveLocation = new MetroFramework.Controls.MetroTextBox();
            this.labelLang = new System.Windows.Forms.Label();
            this.labelBackup = new System.Windows.Forms.Label();
            this.labelNotice = new System.Windows.Forms.Label();
            this.comboLanguage = new MetroFramework.Controls.MetroComboBox();
            this.labelLastSync = new System.Windows.Forms.Label();
            this.panelMain = new MetroFramework.Controls.MetroPanel();
            this.labelSync = new System.Windows.Forms.Label();
            this.labelSyncError = new System.Windows.Forms.Label();
            this.linkLabelOpenLocation = new System.Windows.Forms.LinkLabel();
            this.linkLabelOpenSource = new System.Windows.Forms.LinkLabel();
            this.linkLabelPrivateInfo = new System.Windows.Forms.LinkLabel();
            this.linkLabelLicense = new System.Windows.Forms.LinkLabel();
            this.linkLabelTerm = new System.Windows.Forms.LinkLabel();
            this.labelAppVersion = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelLaw = new System.Windows.Forms.Label();
            this.btnSaveLocation = new System.Windows.Forms.PictureBox();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveLocation)).BeginInit();
            this.SuspendLayout();
            // 
            // labelGeneral
            // 
            this.labelGeneral.AutoSize = true;
            this.labelGeneral.Location = new System.Drawing.Point(40, 7);
            this.labelGeneral.Name = "labelGeneral";
            this.labelGeneral.Size = new System.Drawing.Size(57, 12);
            this.labelGeneral.TabIndex = 1;
            this.labelGeneral.Text = "일반 설정";
            // 
            // labelAutoSync
            // 
            this.labelAutoSync.AutoSize = true;
            this.labelAutoSync.Location = new System.Drawing.Point(338, 363);
            this.labelAutoSync.Name = "labelAutoSync";
            this.labelAutoSync.Size = new System.Drawing.Size(109, 12);
            this.labelAutoSync.TabIndex = 4;
            this.labelAutoSync.Text = "데이터 자동 동기화";
            // 
            // labelMinimizeNoti
            // 
            this.labelMinimizeNoti.AutoSize = true;
            this.labelMinimizeNoti.Location = new System.Drawing.Point(338, 483);
            this.labelMinimizeNoti.Name = "labelMinimizeNoti";
            this.labelMinimizeNoti.Size = new System.Drawing.Size(85, 12);
            this.labelMinimizeNoti.TabIndex = 6;
            this.labelMinimizeNoti.Text = "기기 연결 알림";
            // 
            // labelBattery
            // 
            this.labelBattery.AutoSize = true;
            this.labelBattery.Location = new System.Drawing.Point(475, 865);
            this.labelBattery.Name = "labelBattery";
            this.labelBattery.Size = new System.Drawing.Size(97, 12);
            this.labelBattery.TabIndex = 7;
            this.labelBattery.Text = "배터리 상태 알림";
            this.labelBattery.Visible = false;
            // 
            // labelBGM
            // 
            this.labelBGM.AutoSize = true;
            this.labelBGM.Location = new System.Drawing.Point(338, 523);
            this.labelBGM.Name = "labelBGM";
            this.labelBGM.Size = new System.Drawing.Size(69, 12);
            this.labelBGM.TabIndex = 8;
            this.labelBGM.Text = "알림 효과음";
            // 
            // labelSaveLocation
            // 
            this.labelSaveLocation.AutoSize = true;
            this.labelSaveLocation.Location = new System.Drawing.Point(338, 244);
            this.labelSaveLocation.Name = "labelSaveLocation";
            this.labelSaveLocation.Size = new System.Drawing.Size(85, 12);
            this.labelSaveLocation.TabIndex = 9;
            this.labelSaveLocation.Text = "로컬 저장 위치";
            // 
            // cbAutoStart
            // 
            this.cbAutoStart.AutoSize = true;
            this.cbAutoStart.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cbAutoStart.FontSize = MetroFramework.MetroCheckBoxSize.Medium;
            this.cbAutoStart.Location = new System.Drawing.Point(343, 11);
            this.cbAutoStart.Name = "cbAutoStart";
            this.cbAutoStart.Size = new System.Drawing.Size(173, 19);
            this.cbAutoStart.TabIndex = 10;
            this.cbAutoStart.Text = "시작 프로그램으로 등록";
            this.cbAutoStart.UseCustomBackColor = true;
            this.cbAutoStart.UseCustomForeColor = true;
            this.cbAutoStart.UseSelectable = true;
            this.cbAutoStart.CheckedChanged += new System.EventHandler(this.cbAutoStart_CheckedChanged);
            // 
            // cbTrayEnable
            // 
            this.cbTrayEnable.AutoSize = true;
            this.cbTrayEnable.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cbTrayEnable.FontSize = MetroFramework.MetroCheckBoxSize.Medium;
            this.cbTrayEnable.Location = new System.Drawing.Point(343, 52);
            this.cbTrayEnable.Name = "cbTrayEnable";
            this.cbTrayEnable.Size = new System.Drawing.Size(269, 19);
            this.cbTrayEnable.TabIndex = 11;
            this.cbTrayEnable.Text = "종료 버튼 클릭시 트레이 아이콘 최소화";
            this.cbTrayEnable.UseCustomBackColor = true;
            this.cbTrayEnable.UseCustomForeColor = true;
            this.cbTrayEnable.UseSelectable = true;
            this.cbTrayEnable.CheckedChanged += new System.EventHandler(this.cbTrayEnable_CheckedChanged);
            // 
            // cbUpR100Connect
            // 
            this.cbUpR100Connect.AutoSize = true;
            this.cbUpR100Connect.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cbUpR100Connect.FontSize = MetroFramework.MetroCheckBoxSize.Medium;
            this.cbUpR100Connect.Location = new System.Drawing.Point(343, 93);
            this.cbUpR100Connect.Name = "cbUpR100Connect";
            this.cbUpR100Connect.Size = new System.Drawing.Size(202, 19);
            this.cbUpR100Connect.TabIndex = 12;
            this.cbUpR100Connect.Text = "RECO 연결시 화면 바로 띄움";
            this.cbUpR100Connect.UseCustomBackColor = true;
            this.cbUpR100Connect.UseCustomForeColor = true;
            this.cbUpR100Connect.UseSelectable = true;
            this.cbUpR100Connect.CheckedChanged += new System.EventHandler(this.cbUpR100Connect_CheckedChanged);
            // 
            // mtAutoSync
            // 
            this.mtAutoSync.AutoSize = true;
            this.mtAutoSync.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mtAutoSync.Location = new System.Drawing.Point(604, 363);
            this.mtAutoSync.Name = "mtAutoSync";
            this.mtAutoSync.Size = new System.Drawing.Size(80, 16);
            this.mtAutoSync.TabIndex = 13;
            this.mtAutoSync.Text = "Off";
            this.mtAutoSync.UseCustomBackColor = true;
            this.mtAutoSync.UseCustomForeColor = true;
            this.mtAutoSync.UseSelectable = true;
            this.mtAutoSync.CheckedChanged += new System.EventHandler(this.mtAutoSync_CheckedChanged);
            // 
            // mtMinimizeNoti
            // 
            this.mtMinimizeNoti.AutoSize = true;
            this.mtMinimizeNoti.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mtMinimizeNoti.Location = new System.Drawing.Point(603, 483);
            this.mtMinimizeNoti.Name = "mtMinimizeNoti";
            this.mtMinimizeNoti.Size = new System.Drawing.Size(80, 16);
            this.mtMinimizeNoti.TabIndex = 15;
            this.mtMinimizeNoti.Text = "Off";
            this.mtMinimizeNoti.UseCustomBackColor = true;
            this.mtMinimizeNoti.UseCustomForeColor = true;
            this.mtMinimizeNoti.UseSelectable = true;
            this.mtMinimizeNoti.CheckedChanged += new System.EventHandler(this.mtAlertDeviceConnect_CheckedChanged);
            // 
            // mtAlertBattery
            // 
            this.mtAlertBattery.AutoSize = true;
            this.mtAlertBattery.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mtAlertBattery.Location = new System.Drawing.Point(740, 865);
            this.mtAlertBattery.Name = "mtAlertBattery";
            this.mtAlertBattery.Size = new System.Drawing.Size(80, 16);
            this.mtAlertBattery.TabIndex = 16;
            this.mtAlertBattery.Text = "Off";
            this.mtAlertBattery.UseCustomBackColor = true;
            this.mtAlertBattery.UseCustomForeColor = true;
            this.mtAlertBattery.UseSelectable = true;
            this.mtAlertBattery.Visible = false;
            this.mtAlertBattery.CheckedChanged += new System.EventHandler(this.mtAlertBattery_CheckedChanged);
            // 
            // mtBGM
            // 
            this.mtBGM.AutoSize = true;
            this.mtBGM.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mtBGM.Location = new System.Drawing.Point(603, 523);
            this.mtBGM.Name = "mtBGM";
            this.mtBGM.Size = new System.Drawing.Size(80, 16);
            this.mtBGM.TabIndex = 17;
            this.mtBGM.Text = "Off";
            this.mtBGM.UseCustomBackColor = true;
            this.mtBGM.UseCustomForeColor = true;
            this.mtBGM.UseSelectable = true;
            this.mtBGM.CheckedChanged += new System.EventHandler(this.mtBGM_CheckedChanged);
            // 
            // tbSaveLocation
            // 
            this.tbSaveLocation.CustomButton.Image = null;
            this.tbSaveLocation.CustomButton.Location = new System.Drawing.Point(316, 1);
            this.tbSaveLocation.CustomButton.Name = "";
            this.tbSaveLocation.CustomButton.Size = new System.Drawing.Size(23, 23);
            this.tbSaveLocation.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tbSaveLocation.CustomButton.TabIndex = 1;
            this.tbSaveLocation.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tbSaveLocation.CustomButton.UseSelectable = true;
            this.tbSaveLocation.CustomButton.Visible = false;
            this.tbSaveLocation.Lines = new string[] {
        "metroTextBox1"};
            this.tbSaveLocation.Location = new System.Drawing.Point(343, 283);
            this.tbSaveLocation.MaxLength = 32767;
            this.tbSaveLocation.Name = "tbSaveLocation";
            this.tbSaveLocation.PasswordChar = '\0';
            this.tbSaveLocation.ReadOnly = true;
            this.tbSaveLocation.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tbSaveLocation.SelectedText = "";
            this.tbSaveLocation.SelectionLength = 0;
            this.tbSaveLocation.SelectionStart = 0;
            this.tbSaveLocation.ShortcutsEnabled = true;
            this.tbSaveLocation.Size = new System.Drawing.Size(340, 25);
            this.tbSaveLocation.TabIndex = 18;
            this.tbSaveLocation.Text = "metroTextBox1";
            this.tbSaveLocation.UseCustomBackColor = true;
            this.tbSaveLocation.UseCustomForeColor = true;
            this.tbSaveLocation.UseSelectable = true;
            this.tbSaveLocation.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tbSaveLocation.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tbSaveLocation.Paint += new System.Windows.Forms.PaintEventHandler(this.tbSaveLocation_Paint);
            // 
            // labelLang
            // 
            this.labelLang.AutoSize = true;
            this.labelLang.Location = new System.Drawing.Point(40, 163);
            this.labelLang.Name = "labelLang";
            this.labelLang.Size = new System.Drawing.Size(57, 12);
            this.labelLang.TabIndex = 21;
            this.labelLang.Text = "언어 설정";
            // 
            // labelBackup
            // 
            this.labelBackup.AutoSize = true;
            this.labelBackup.Location = new System.Drawing.Point(40, 243);
            this.labelBackup.Name = "labelBackup";
            this.labelBackup.Size = new System.Drawing.Size(125, 12);
            this.labelBackup.TabIndex = 22;
            this.labelBackup.Text = "필기 데이터 백업 설정";
            // 
            // labelNotice
            // 
            this.labelNotice.AutoSize = true;
            this.labelNotice.Location = new System.Drawing.Point(40, 483);
            this.labelNotice.Name = "labelNotice";
            this.labelNotice.Size = new System.Drawing.Size(57, 12);
            this.labelNotice.TabIndex = 23;
            this.labelNotice.Text = "알림 설정";
            // 
            // comboLanguage
            // 
            this.comboLanguage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.comboLanguage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboLanguage.FontSize = MetroFramework.MetroComboBoxSize.Small;
            this.comboLanguage.FormattingEnabled = true;
            this.comboLanguage.ItemHeight = 19;
            this.comboLanguage.Location = new System.Drawing.Point(343, 165);
            this.comboLanguage.Name = "comboLanguage";
            this.comboLanguage.Size = new System.Drawing.Size(340, 25);
            this.comboLanguage.TabIndex = 24;
            this.comboLanguage.UseCustomBackColor = true;
            this.comboLanguage.UseCustomForeColor = true;
            this.comboLanguage.UseSelectable = true;
            this.comboLanguage.UseStyleColors = true;
            this.comboLanguage.SelectedIndexChanged += new System.EventHandler(this.comboLanguage_SelectedIndexChanged);
            this.comboLanguage.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.comboLanguage_MouseWheel);
            // 
            // labelLastSync
            // 
            this.labelLastSync.AutoSize = true;
            this.labelLastSync.Location = new System.Drawing.Point(338, 403);
            this.labelLastSync.Name = "labelLastSync";
            this.labelLastSync.Size = new System.Drawing.Size(173, 12);
            this.labelLastSync.TabIndex = 25;
            this.labelLastSync.Text = "최종 동기화 : 2020-05-19 19:20";
            // 
            // panelMain
            // 
            this.panelMain.AutoScroll = true;
            this.panelMain.Controls.Add(this.labelSync);
            this.panelMain.Controls.Add(this.mtAutoSync);
            this.panelMain.Controls.Add(this.labelSyncError);
            this.panelMain.Controls.Add(this.labelLastSync);
            this.panelMain.Controls.Add(this.linkLabelOpenLocation);
            this.panelMain.Controls.Add(this.labelAutoSync);
            this.panelMain.Controls.Add(this.linkLabelOpenSource);
            this.panelMain.Controls.Add(this.linkLabelPrivateInfo);
            this.panelMain.Controls.Add(this.linkLabelLicense);
            this.panelMain.Controls.Add(this.linkLabelTerm);
            this.panelMain.Controls.Add(this.labelAppVersion);
            this.panelMain.Controls.Add(this.labelVersion);
            this.panelMain.Controls.Add(this.labelLaw);
            this.panelMain.Controls.Add(this.btnSaveLocation);
            this.panelMain.Controls.Add(this.labelNotice);
            this.panelMain.Controls.Add(this.mtBGM);
            this.panelMain.Controls.Add(this.labelGeneral);
            this.panelMain.Controls.Add(this.mtMinimizeNoti);
            this.panelMain.Controls.Add(this.comboLanguage);
            this.panelMain.Controls.Add(this.cbAutoStart);
            this.panelMain.Controls.Add(this.labelBGM);
            this.panelMain.Controls.Add(this.cbTrayEnable);
            this.panelMain.Controls.Add(this.labelBackup);
            this.panelMain.Controls.Add(this.labelMinimizeNoti);
            this.panelMain.Controls.Add(this.cbUpR100Connect);
            this.panelMain.Controls.Add(this.labelLang);
            this.panelMain.Controls.Add(this.tbSaveLocation);
            this.panelMain.Controls.Add(this.labelSaveLocation);
            this.panelMain.HorizontalScrollbar = true;
            this.panelMain.HorizontalScrollbarBarColor = false;
            this.panelMain.HorizontalScrollbarHighlightOnWheel = false;
            this.panelMain.HorizontalScrollbarSize = 10;
            this.panelMain.Location = new System.Drawing.Point(17, 82);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(829, 780);
            this.panelMain.TabIndex = 28;
            this.panelMain.UseCustomBackColor = true;
            this.panelMain.VerticalScrollbar = true;
            this.panelMain.VerticalScrollbarBarColor = true;
            this.panelMain.VerticalScrollbarHighlightOnWheel = false;
            this.panelMain.VerticalScrollbarSize = 5;
            // 
            // labelSync
            // 
            this.labelSync.AutoSize = true;
            this.labelSync.Location = new System.Drawing.Point(40, 363);
            this.labelSync.Name = "labelSync";
            this.labelSync.Size = new System.Drawing.Size(41, 12);
            this.labelSync.TabIndex = 32;
            this.labelSync.Text = "동기화";
            // 
            // labelSyncError
            // 
            this.labelSyncError.AutoSize = true;
            this.labelSyncError.Location = new System.Drawing.Point(338, 423);
            this.labelSyncError.Name = "labelSyncError";
            this.labelSyncError.Size = new System.Drawing.Size(109, 12);
            this.labelSyncError.TabIndex = 25;
            this.labelSyncError.Text = "동기화 오류 메세지";
            // 
            // linkLabelOpenLocation
            // 
            this.linkLabelOpenLocation.AutoSize = true;
            this.linkLabelOpenLocation.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkLabelOpenLocation.Location = new System.Drawing.Point(681, 263);
            this.linkLabelOpenLocation.Name = "linkLabelOpenLocation";
            this.linkLabelOpenLocation.Size = new System.Drawing.Size(53, 12);
            this.linkLabelOpenLocation.TabIndex = 31;
            this.linkLabelOpenLocation.TabStop = true;
            this.linkLabelOpenLocation.Text = "바로가기";
            this.linkLabelOpenLocation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOpenLocation_LinkClicked);
            // 
            // linkLabelOpenSource
            // 
            this.linkLabelOpenSource.AutoSize = true;
            this.linkLabelOpenSource.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelOpenSource.Location = new System.Drawing.Point(336, 723);
            this.linkLabelOpenSource.Name = "linkLabelOpenSource";
            this.linkLabelOpenSource.Size = new System.Drawing.Size(117, 12);
            this.linkLabelOpenSource.TabIndex = 30;
            this.linkLabelOpenSource.TabStop = true;
            this.linkLabelOpenSource.Text = "오픈소스 라이브러리";
            this.linkLabelOpenSource.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOpenSource_LinkClicked);
            // 
            // linkLabelPrivateInfo
            // 
            this.linkLabelPrivateInfo.AutoSize = true;
            this.linkLabelPrivateInfo.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelPrivateInfo.Location = new System.Drawing.Point(336, 643);
            this.linkLabelPrivateInfo.Name = "linkLabelPrivateInfo";
            this.linkLabelPrivateInfo.Size = new System.Drawing.Size(101, 12);
            this.linkLabelPrivateInfo.TabIndex = 30;
            this.linkLabelPrivateInfo.TabStop = true;
            this.linkLabelPrivateInfo.Text = "개인정보처리방침";
            this.linkLabelPrivateInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelPrivateInfo_LinkClicked);
            // 
            // linkLabelLicense
            // 
            this.linkLabelLicense.AutoSize = true;
            this.linkLabelLicense.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelLicense.Location = new System.Drawing.Point(336, 683);
            this.linkLabelLicense.Name = "linkLabelLicense";
            this.linkLabelLicense.Size = new System.Drawing.Size(81, 12);
            this.linkLabelLicense.TabIndex = 30;
            this.linkLabelLicense.TabStop = true;
            this.linkLabelLicense.Text = "라이선스 정보";
            this.linkLabelLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLicense_LinkClicked);
            // 
            // linkLabelTerm
            // 
            this.linkLabelTerm.AutoSize = true;
            this.linkLabelTerm.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelTerm.Location = new System.Drawing.Point(336, 603);
            this.linkLabelTerm.Name = "linkLabelTerm";
            this.linkLabelTerm.Size = new System.Drawing.Size(53, 12);
            this.linkLabelTerm.TabIndex = 30;
            this.linkLabelTerm.TabStop = true;
            this.linkLabelTerm.Text = "이용약관";
            this.linkLabelTerm.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelTerm_LinkClicked);
            // 
            // labelAppVersion
            // 
            this.labelAppVersion.AutoSize = true;
            this.labelAppVersion.Location = new System.Drawing.Point(338, 793);
            this.labelAppVersion.Name = "labelAppVersion";
            this.labelAppVersion.Size = new System.Drawing.Size(144, 12);
            this.labelAppVersion.TabIndex = 29;
            this.labelAppVersion.Text = "Pen Manager Ver 1.1.3.8";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(40, 793);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(57, 12);
            this.labelVersion.TabIndex = 29;
            this.labelVersion.Text = "버전 정보";
            // 
            // labelLaw
            // 
            this.labelLaw.AutoSize = true;
            this.labelLaw.Location = new System.Drawing.Point(40, 603);
            this.labelLaw.Name = "labelLaw";
            this.labelLaw.Size = new System.Drawing.Size(57, 12);
            this.labelLaw.TabIndex = 28;
            this.labelLaw.Text = "법률 정보";
            // 
            // btnSaveLocation
            // 
            this.btnSaveLocation.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveLocation.Image = global::Agent.Properties.Resources.ic_search;
            this.btnSaveLocation.Location = new System.Drawing.Point(663, 289);
            this.btnSaveLocation.Name = "btnSaveLocation";
            this.btnSaveLocation.Size = new System.Drawing.Size(13, 14);
            this.btnSaveLocation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnSaveLocation.TabIndex = 27;
            this.btnSaveLocation.TabStop = false;
            this.btnSaveLocation.Click += new System.EventHandler(this.btnSaveLocation_Click);
            // 
            // RightSettingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.labelBattery);
            this.Controls.Add(this.mtAlertBattery);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "RightSettingPanel";
            this.Size = new System.Drawing.Size(900, 903);
            this.Load += new System.EventHandler(this.RightSettingPanel_Load);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveLocation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
