/*
 * Shows one pen's details in a single shared panel reached through GetInstance: battery, used
 * storage, firmware, and controls to rename the pen or change its password. Load builds the title,
 * fonts, colors and icon boxes once. SetData then swaps in a pen and calls RefreshPanels, which
 * returns early unless the pen is connected; otherwise it recomputes the layout from the main
 * form's panel size and fills each label from the pen. SetSize and the rename handler also go
 * through RefreshPanels. Back and Disconnect both return the main form to its pen menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agent.Dialogs;
using Agent.Models;
using Agent.Properties;
using MetroFramework.Controls;

namespace Agent.Panels
{
    public partial class RightPenDetailPanel : UserControl
    {
        /// <summary>
        /// Placeholder pen until SetData supplies the real one; Load reads its password, and
        /// RefreshPanels reads every shown value from it.
        /// </summary>
        PeldevioPen data = new PeldevioPen();
        /// <summary>
        /// Created in Load rather than in the designer; RefreshPanels and the rename handler write
        /// to it, so both rely on Load having run first.
        /// </summary>
        Label title;
        /// <summary>
        /// Filled from the password dialog and passed straight to the pen's ChangePassword.
        /// </summary>
        string oldPassword;
        string newPassword;
        /// <summary>
        /// Created along with the panel and placed inside their panels in Load, so each exists only
        /// once for the singleton.
        /// </summary>
        PictureBox imgBattery = new PictureBox();
        PictureBox imgBatteryLevel = new PictureBox();
        PictureBox imgStorage = new PictureBox();
        PictureBox imgFreeStorage = new PictureBox();
        PictureBox imgFirmware = new PictureBox();
        PictureBox imgNewFirmware = new PictureBox();
        PictureBox imgFirmDown = new PictureBox();
        PictureBox imgFirmComplete = new PictureBox();

        /// <summary>
        /// Shared by every caller of GetInstance; the constructor is private, so this is the only
        /// instance.
        /// </summary>
        static RightPenDetailPanel instance;
        public static RightPenDetailPanel GetInstance()
        {
            // Created lazily on the first request, and the same panel is returned afterwards.
            if (instance == null)
            {
                instance = new RightPenDetailPanel();
            }
            return instance;
        }
        private RightPenDetailPanel()
        {
            InitializeComponent();

            // The constructor reads sizes and colors from the main form's instance, so that form
            // has to be available when the panel is first requested.
            Dock = DockStyle.Fill;
            Size = MainFrm.GetInstance().sizeRightPanel;
            Name = "RightPenDetailPanel";
            BackColor = MainFrm.GetInstance().bg1;


            // Forwards mouse moves, presses and releases over this panel to the main form's own
            // handlers.
            MouseMove += MainFrm.GetInstance().MainFrm_MouseMove;
            MouseDown += MainFrm.GetInstance().MainFrm_MouseDown;
            MouseUp += MainFrm.GetInstance().MainFrm_MouseUp;
        }

        private void RightPenDetailPanel_Load(object sender, EventArgs e)
        {
            // The title text is a placeholder until RefreshPanels replaces it with the pen's
            // profile name.
            title = new Label();
            title.AutoSize = true;
            title.Text = "{Pen.profileName}";
            title.Font = MainFrm.GetInstance().title;
            title.ForeColor = MainFrm.GetInstance().colorTitle;
            title.Location = MainFrm.GetInstance().locationTitle;
            this.Controls.Add(title);

            tbNewPassword.Enabled = false;

            Util.SetBtnOption(ref btnDisconnect, Util.BUTTON_SIZE.SMALL, 1);
            Util.SetBtnOption(ref btnNewName, Util.BUTTON_SIZE.SMALL, 0);
            Util.SetBtnOption(ref btnNewPassword, Util.BUTTON_SIZE.SMALL, 0);
            Util.SetBtnOption(ref btnBack, Util.BUTTON_SIZE.LARGE, 1);
            Util.SetBtnOption(ref btnDataTransfer, Util.BUTTON_SIZE.LARGE, 0);

            Size size = MainFrm.GetInstance().sizeRightPanel;
            // The transfer button stays hidden here; RefreshPanels only switches whether it is
            // enabled.
            btnDataTransfer.Visible = false;
            // Pins Back 40 px from the bottom-right corner; for a 900×800 panel and a 200×45
            // button, that is (660, 715).
            btnBack.Location = new Point(size.Width - btnBack.Size.Width - 40, size.Height - btnBack.Size.Height - 40);


            //폰트 설정 불러오기
            labelMacAddress.Font = MainFrm.GetInstance().c1;
            labelBatteryLevel.Font = MainFrm.GetInstance().h1;
            labelBatteryPercent.Font = MainFrm.GetInstance().c1;
            labelStorageSpace.Font = MainFrm.GetInstance().h1;
            labelFreeSpace.Font = MainFrm.GetInstance().c1;
            labelFreePercent.Font = MainFrm.GetInstance().c2b;
            labelFirmUpdate.Font = MainFrm.GetInstance().h1;
            labelFirmVersion.Font = MainFrm.GetInstance().c1;
            labelChangeName.Font = MainFrm.GetInstance().h2;
            labelChangePassword.Font = MainFrm.GetInstance().h2;

            //지정 폰트 색으로 칠하기
            labelMacAddress.ForeColor = MainFrm.GetInstance().f3;
            labelBatteryLevel.ForeColor = MainFrm.GetInstance().f2;
            labelBatteryPercent.ForeColor = MainFrm.GetInstance().f3;
            labelStorageSpace.ForeColor = MainFrm.GetInstance().f2;
            labelFreeSpace.ForeColor = MainFrm.GetInstance().f3;
            labelFreePercent.ForeColor = MainFrm.GetInstance().f1;
            // Transparent so the percentage shows over the graph image it is parented to below.
            labelFreePercent.BackColor = Color.Transparent;
            labelFirmUpdate.ForeColor = MainFrm.GetInstance().f2;
            labelFirmVersion.ForeColor = MainFrm.GetInstance().f3;
            labelChangeName.ForeColor = MainFrm.GetInstance().f2;
            labelChangePassword.ForeColor = MainFrm.GetInstance().f2;

            imgBattery.Image = Resources.ic_con_battery;
            imgBattery.BackColor = MainFrm.GetInstance().bg2;
            imgBattery.Size = new Size(60, 60);
            imgBattery.Location = new Point(10, 10);
            panelBattery.Controls.Add(imgBattery);

            imgBatteryLevel.Image = MainFrm.GetInstance().ic_battery_b[0];
            imgBatteryLevel.BackColor = MainFrm.GetInstance().bg2;
            imgBatteryLevel.Size = new Size(60, 60);
            imgBatteryLevel.Location = new Point(320, 10);
            panelBattery.Controls.Add(imgBatteryLevel);


            imgStorage.Image = Resources.ic_con_storage;
            imgStorage.BackColor = MainFrm.GetInstance().bg2;
            imgStorage.Size = new Size(60, 60);
            imgStorage.Location = new Point(10, 10);
            panelSpace.Controls.Add(imgStorage);

            imgFreeStorage.Image = MainFrm.GetInstance().ic_graph[0];
            imgFreeStorage.BackColor = MainFrm.GetInstance().bg2;
            imgFreeStorage.Size = new Size(60, 60);
            imgFreeStorage.Location = new Point(320, 10);
            // Moves the percentage label from panelSpace into the graph box, so its location
            // becomes relative to the 60×60 image.
            imgFreeStorage.Controls.Add(labelFreePercent);
            panelSpace.Controls.Add(imgFreeStorage);

            imgFirmware.Image = Resources.ic_con_firmware;
            imgFirmware.BackColor = MainFrm.GetInstance().bg2;
            imgFirmware.Size = new Size(60, 60);
            imgFirmware.Location = new Point(10, 10);
            panelFirmware.Controls.Add(imgFirmware);

            // RefreshPanels sets this width again from the main form's panel width.
            panelPenSetting.Size = new Size(840, 175);


            // An empty password leaves the box blank; any other password is shown as fixed dots
            // rather than its real length.
            if (data.password == "")
            {
                tbNewPassword.Text = "";
            }
            else
            {
                tbNewPassword.Text = "●●●●";
            }
        }

        public void RefreshPanels()
        {
            // Nothing is updated for a pen that is not connected, so the panel keeps showing its
            // previous values.
            if (!this.data.isConnected) return;
            // Applies the language from Settings before the Str texts below are read.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, System.Threading.Thread.CurrentThread);
            Size size = MainFrm.GetInstance().sizeRightPanel;
            // A 40 px margin on each side and a 20 px gap between the two half-width panels; for a
            // width of 900, the wide panels become 820 and battery and storage become (900 − 100)
            // / 2 = 400 each, with storage at x = 40 + 400 + 20 = 460.
            panelFirmware.Size = new Size(size.Width - 80, panelFirmware.Size.Height);
            panelPenSetting.Size = new Size(size.Width - 80, panelPenSetting.Size.Height);
            panelBattery.Size = new Size((size.Width - 80 - 20) / 2, panelBattery.Size.Height);
            panelSpace.Size = new Size((size.Width - 80 - 20) / 2, panelSpace.Size.Height);
            panelSpace.Location = new Point(40 + panelBattery.Size.Width + 20, panelSpace.Location.Y);

            btnBack.Location = new Point(size.Width - btnBack.Size.Width - 40, size.Height - btnBack.Size.Height - 40);

            // Half of the settings area minus 30 px on each side; with a width of 900, the box is
            // 400 − 60 = 340 and the save button sits at x = (820 − 20) / 2 − 110 − 30 = 260.
            tbNewName.Size = new Size((size.Width - 80 - 20) / 2 - 60, tbNewName.Size.Height); // panelPenSetting.width / 2 - 30px - 30px
            btnNewName.Location = new Point((panelPenSetting.Width - 20) / 2 - btnNewName.Size.Width - 30, btnNewName.Location.Y);

            tbNewPassword.Size = new Size((size.Width - 80 - 20) / 2 - 60, tbNewPassword.Size.Height); // panelPenSetting.width / 2 - 30px - 30px
            // The password column starts after the left half, the 20 px gap and a 30 px inset:
            // (820 − 20) / 2 + 50 = 450 for a width of 900.
            tbNewPassword.Location = new Point((panelPenSetting.Width - 20) / 2 + 20 + 30, tbNewPassword.Location.Y);

            labelChangePassword.Location = new Point((panelPenSetting.Width - 20) / 2 + 20 + 30, labelChangePassword.Location.Y);
            btnNewPassword.Location = new Point(panelPenSetting.Width - btnNewPassword.Size.Width - 30, btnNewPassword.Location.Y);




            title.Text = data.profileName;
            // Measured so the MAC label can follow the title's text directly; the −17 lines up its
            // bottom with the title's.
            Size titleSize = TextRenderer.MeasureText(title.Text, title.Font);
            btnDisconnect.Text = Str.PEN_btnDisconnect;
            btnDisconnect.Location = new Point(size.Width - btnDisconnect.Size.Width - 40, btnDisconnect.Location.Y);

            labelMacAddress.Text = data.mac;
            labelMacAddress.Location = new Point(title.Location.X + titleSize.Width, title.Location.Y + titleSize.Height - 17);

            labelBatteryPercent.Text = String.Format("{0} %", data.battery);

            // A battery value of 0x80 (128) replaces the percentage with the charging text.
            if (data.battery == 0x80)
            {//Charging
                labelBatteryPercent.Text = Str.DLG_Charging;
            }

            // Picks the icon by range. For example, 54 gives index 1 and 90 gives index 2; 128
            // fails both lower tests and takes index 3.
            if (data.battery < 40) imgBatteryLevel.Image = MainFrm.GetInstance().ic_battery_b[0];
            else if (data.battery < 80) imgBatteryLevel.Image = MainFrm.GetInstance().ic_battery_b[1];
            else if (data.battery == 0x80) imgBatteryLevel.Image = MainFrm.GetInstance().ic_battery_b[3];
            else imgBatteryLevel.Image = MainFrm.GetInstance().ic_battery_b[2];

            imgBatteryLevel.Location = new Point(panelBattery.Size.Width - 20 - 60, imgBatteryLevel.Location.Y);

            // Shows used space, not free space: 0.5 is taken from the free share before it is
            // subtracted from 100, so the used share rounds to the nearest percent. For example,
            // 370 free of 1000 gives 36.5, then 63.5, and the label shows 63. A memoryTotal of
            // zero (no status received yet) gives NaN or infinity here, so it shows 0 % used.
            float free = ((float)data.memoryFree / (float)data.memoryTotal) * 100.0f - 0.5f;
            free = 100.0f - free;
            if (data.memoryTotal == 0) free = 0.0f;
            labelFreeSpace.Text = String.Format("{0} / 100 %", ((int)free));
            labelFreePercent.Text = String.Format("{0} %", ((int)free));
            Size freeSize = TextRenderer.MeasureText(labelFreePercent.Text, labelFreePercent.Font);
            // Centers the label on the 60×60 graph; a 27×12 text lands at (17, 24).
            labelFreePercent.Location = new Point(30 - freeSize.Width / 2, 30 - freeSize.Height / 2);
            // Tens of percent select the graph frame, so 63 % used shows frame 6.
            int freeLevel = (int)(free / 10.0f);
            imgFreeStorage.Image = MainFrm.GetInstance().ic_graph[freeLevel];
            imgFreeStorage.Location = new Point(panelSpace.Size.Width - 20 - 60, imgFreeStorage.Location.Y);
            // Reasserts the graph box as the parent after the image swap, keeping the centered
            // label on top of it.
            labelFreePercent.Parent = imgFreeStorage;

            labelFirmVersion.Text = "v " + data.firmVersion;


            imgFirmDown.Location = new Point(panelFirmware.Size.Width - 80, imgFirmDown.Location.Y);
            imgFirmComplete.Location = new Point(panelFirmware.Size.Width - 80, imgFirmComplete.Location.Y);

            // Shows the download icon when the pen's firmware version number is lower than
            // lastFirmVersion's; otherwise it shows the complete icon.
            if (Util.GetVersionNum(data.firmVersion, '.', 100) < Util.GetVersionNum(data.lastFirmVersion, '.', 100))
            {
                imgFirmDown.Visible = true;
                imgFirmComplete.Visible = false;
            }
            else
            {
                imgFirmDown.Visible = false;
                imgFirmComplete.Visible = true;
            }

            // Transfer is only enabled when the pen holds offline data.
            if (data.offList.Count == 0)
            {
                btnDataTransfer.Enabled = false;
            }
            else
            {
                btnDataTransfer.Enabled = true;
            }

            // Rewrites the name box and title from data.profileName, which is why a refused rename
            // reverts the shown name.
            tbNewName.Text = data.profileName;
            labelChangeName.Text = Str.PEN_SetName;
            labelChangePassword.Text = Str.PEN_SetPassword;
            btnNewName.Text = Str.PEN_Modify;
            btnNewPassword.Text = Str.PEN_Modify;
            btnBack.Text = Str.PEN_btnBack;
            btnDataTransfer.Text = Str.RECO_btnDataTransfer;

            if (data.password == "")
            {
                tbNewPassword.Text = "";
            }
            else
            {
                tbNewPassword.Text = "●●●●";
            }
        }

        public void SetData(PeldevioPen penData)
        {
            // Replaces the shown pen outright; the refresh only fills the panel if the new pen is
            // connected.
            data = penData;
            RefreshPanels();
        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            if (MainFrm.GetInstance().MessageBoxShow(Str.DLG_DlgDisconnect, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // Runs only after the user confirms; the notification lasts 3000 ms and is skipped
                // when notifications are minimized.
                data.Disconnect(false);

                if (!Settings.GetInstance().isMinimizeNoti)
                {
                    MainFrm.GetInstance().ShowNotification(Str.DLG_Disconnected, 3000);
                }

                MainFrm.GetInstance().SetState((int)MainFrm.MENU.BTN_PEN);
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            MainFrm.GetInstance().SetState((int)MainFrm.MENU.BTN_PEN);
        }

        private void btnDataTransfer_Click(object sender, EventArgs e)
        {

        }

        private void imgFirmDown_Click(object sender, EventArgs e)
        {
            MessageBox.Show("펌웨어 다운로드");
        }

        private void btnNewName_Click(object sender, EventArgs e)
        {
            DlgNewName dlg = new DlgNewName(tbNewName.Text);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Local name fields change only when the pen accepts the name; in both cases the
                // refresh below redraws from data.
                if (data.ChangePenName(dlg.newName))
                {
                    data.profileName = dlg.newName;
                    tbNewName.Text = dlg.newName;
                    title.Text = dlg.newName;
                }
                else
                {
                    MainFrm.GetInstance().MessageBoxShow(Str.DLG_PenSettingError, MessageBoxButtons.OK);
                }

                RefreshPanels();
            }
        }

        private void btnNewPassword_Click(object sender, EventArgs e)
        {
            // Applies the current language before the dialog opens.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, System.Threading.Thread.CurrentThread);
            DlgPassword dlg = new DlgPassword(data, DlgPassword.MODE.CHANGE);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.oldPassword = dlg.oldPassword;
                this.newPassword = dlg.newPassword;


                // The box shows the new state only once the pen has accepted it, and a refusal
                // is shown as the rename's is, also with notifications minimized.
                if (data.ChangePassword(oldPassword, newPassword))
                {
                    // An empty new password is shown as the "not in use" text instead of a blank
                    // box.
                    if (this.newPassword == "")
                    {
                        tbNewPassword.Text = Str.PEN_PasswordNotUsing;
                    }
                    else
                    {
                        tbNewPassword.Text = "●●●●";
                    }

                    if (!Settings.GetInstance().isMinimizeNoti)
                    {
                        MainFrm.GetInstance().MessageBoxShow(Str.DLG_ChangePasswordComplete, MessageBoxButtons.OK);
                    }
                }
                else
                {
                    MainFrm.GetInstance().MessageBoxShow(Str.DLG_PenSettingError, MessageBoxButtons.OK);
                }
            }
        }

        public void SetSize(Size newSize)
        {
            // Only the control's own bounds come from newSize; RefreshPanels computes the inner
            // layout from the main form's sizeRightPanel.
            Size = new Size(newSize.Width, newSize.Height);
            RefreshPanels();
        }
    }
}
