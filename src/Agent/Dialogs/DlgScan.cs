/*
 * Lists the pens found by a scan and lets the user pick one to connect. The owner calls SetParent
 * before the rescan button is used, and feeds each found device through Add. Add hides the loading
 * indicator and stacks a ScannedPenPanel row under the earlier ones. SetSelect records a choice
 * and deselects every other row with a different mac, and GetSelected returns that choice
 * afterwards. The OK button will not finish the dialog until something is selected, and Clear
 * resets the list, the selection and the texts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Agent.Models;
using Agent.Panels;
using Agent.Properties;

namespace Agent.Dialogs
{
    public partial class DlgScan : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Used only by the rescan button, so SetParent must have been called before that button is
        /// clicked.
        /// </summary>
        PeldevioPen parent;
        PeldevioPen selected;
        /// <summary>
        /// Its count decides where Add places the next row.
        /// </summary>
        List<PeldevioPen> scannedList = new List<PeldevioPen>();
        public DlgScan()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.logo;
        }

        public void SetParent(PeldevioPen parent)
        {
            this.parent = parent;
        }

        private void DlgScan_Load(object sender, EventArgs e)
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
            labelNoDevice.Text = Str.RECO_labelNoDevice;
            labelScannedDevice.Text = Str.PEN_ScannedDevice;

            btnOK.Text = Str.PEN_btnConnect2;
            btnScan.Text = Str.PEN_btnRescan;

            // Fonsts & color
            labelScannedDevice.AutoSize = true;
            labelNoDevice.AutoSize = true;

            labelScannedDevice.Font = MainFrm.GetInstance().title;
            labelNoDevice.Font = MainFrm.GetInstance().h1;

            labelScannedDevice.ForeColor = MainFrm.GetInstance().f1;
            labelNoDevice.ForeColor = MainFrm.GetInstance().f2;
            // location
            labelScannedDevice.Location = new Point(40, 40);
            // Centers the no-device label inside the scan list area using its measured size, so
            // AutoSize must already be set above. The label belongs to the form, so the list's
            // offset is added.
            labelNoDevice.Location = new Point(panelScanList.Location.X + (panelScanList.Size.Width - labelNoDevice.Width) / 2, panelScanList.Location.Y + (panelScanList.Size.Height - labelNoDevice.Height) / 2);

            // 버튼 위치 변경
            btnScan.Location = new Point(470, 420);
            btnOK.Location = new Point(620, 420);
            progressSpinner.Location = new Point(350, 250);
            labelLoading.Location = new Point(370, 250);

            // 버튼 option 변경
            Util.SetBtnOption(ref btnScan, Util.BUTTON_SIZE.MEDIUM, 1);
            Util.SetBtnOption(ref btnOK, Util.BUTTON_SIZE.MEDIUM, 0);

            // 로딩 표시
            progressSpinner.BringToFront();
            labelLoading.BringToFront();
            // Loading is shown from the start; it stays up until the first Add hides it.
            progressSpinner.Visible = true;
            labelLoading.Visible = true;
            labelNoDevice.Visible = false;

            // panel 설정
            panelScanList.BorderStyle = BorderStyle.FixedSingle;
            panelScanList.AutoScroll = true;
            panelScanList.Paint += new PaintEventHandler(this.OnPaint);

            // Clear also reapplies the localized texts set a few lines above.
            Clear();
        }

        public void Clear()
        {
            selected = null;
            scannedList.Clear();
            panelScanList.Controls.Clear();
            labelNoDevice.Text = Str.RECO_labelNoDevice;
            labelScannedDevice.Text = Str.PEN_ScannedDevice;

            btnOK.Text = Str.PEN_btnConnect2;
            btnScan.Text = Str.PEN_btnRescan;
        }

        public PeldevioPen GetSelected() 
        {
            return selected;
        }

        public void Add(PeldevioPen device)
        {
            progressSpinner.Visible = false;
            labelLoading.Visible = false;
            var panel = new ScannedPenPanel(this, device);
            // The row is placed before the device is added to the list. Example: with 50-pixel
            // rows, the third device lands at y = 100 because Count is still 2.
            panel.Location = new Point(0, panel.Size.Height * scannedList.Count);
            scannedList.Add(device);
            panelScanList.Controls.Add(panel);
        }

        public void SetSelect(PeldevioPen data)
        {
            selected = data;
            // Every control in the list panel is cast to ScannedPenPanel, so the panel must hold
            // only those rows. The row whose mac matches is left as it is; only the other rows are
            // deselected.
            for(int i = 0; i < panelScanList.Controls.Count; i++)
            {
                var panel = (ScannedPenPanel)panelScanList.Controls[i];
                if(data.mac != panel.data.mac)
                    panel.SetSelect(false);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (selected == null)
            {
                MainFrm.GetInstance().MessageBoxShow(this, Str.DLG_SelectPen, MessageBoxButtons.OK, MessageBoxIcon.None);
                return;
            }
            // On a form shown with ShowDialog, setting DialogResult closes it, so no Close call is
            // needed here. DialogOK gives another route that closes the form explicitly.
            DialogResult = DialogResult.OK;
        }

        public void DialogOK()
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            // Existing rows stay in place here. Only the loading indicator comes back, and the
            // next Add hides it again.
            progressSpinner.BringToFront();
            labelLoading.BringToFront();
            progressSpinner.Visible = true;
            labelLoading.Visible = true;
            labelNoDevice.Visible = false;
            parent.Rescan();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// This handler is hooked to the list panel in Load and draws nothing.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
        }
    }
}
