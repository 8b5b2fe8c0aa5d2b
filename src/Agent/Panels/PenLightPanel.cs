/*
 * Shows one registered pen as a single row with its name, its MAC address and two clickable labels
 * that unregister or connect it. The constructor stores the pen model and sizes the row from
 * MainFrm's right panel, and Load applies the theme and lays the row out through RefreshPanels.
 * SetData and SetSize let the owner rebuild the row for new data or a new window size. Hover state
 * is kept only in BackColor: MouseEnter and MouseLeave switch it between bg2 and bg3, and Paint
 * draws a border only while it is bg3.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Agent.Models;
using log4net;
using System.Threading;
using Newtonsoft.Json;


namespace Agent.Panels
{
    public partial class PenLightPanel : UserControl
    {
        /// <summary>
        /// The pen model shown by this row; RefreshPanels reads it, and it can rename it.
        /// </summary>
        public PeldevioPen data; // Model


        public PenLightPanel(PeldevioPen data)
        {
            InitializeComponent();

            this.data = data;

            // The row is 80 px narrower than the right panel, e.g. a 900 px panel gives an 820 px
            // row; the designer height of 44 is kept.
            Size sizeR = MainFrm.GetInstance().sizeRightPanel;
            this.Size = new Size(sizeR.Width - 80, this.Size.Height);
            this.BackColor = MainFrm.GetInstance().bg2;
        }

        private void PenLightPanel_Load(object sender, EventArgs e)
        {
            // The language is applied to the UI thread before any Str text is read, here and again
            // in RefreshPanels.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            labelProfileName.Font = MainFrm.GetInstance().h3;
            labelMacAddress.Font = MainFrm.GetInstance().c2;
            labelProfileName.ForeColor = MainFrm.GetInstance().f2;
            labelMacAddress.ForeColor = MainFrm.GetInstance().f3;
            btnDelete.ForeColor = MainFrm.GetInstance().f3;
            btnConnect.ForeColor = MainFrm.GetInstance().f4;


            btnDelete.Font = MainFrm.GetInstance().c2;
            btnConnect.Font = MainFrm.GetInstance().c2;

            // 동적 컨트롤들
            for (int i = 0; i < this.Controls.Count; i++)
            {
                // Every child present after InitializeComponent re-raises the panel's hover
                // colour, so moving the mouse from the row onto a label keeps the border instead
                // of clearing it.
                this.Controls[i].MouseEnter += new System.EventHandler(this.PenLightPanel_MouseEnter);
            }

            RefreshPanels();
        }

        private void RefreshPanels()
        {

            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            // A blank or whitespace-only name is replaced by subName, both in the model and
            // through ChangePenName, so later refreshes show and keep that name.
            if (data.profileName.Trim() == "")
            {

                data.profileName = data.subName;
                data.ChangePenName(data.subName);


            }

            labelProfileName.Text = data.profileName;
            labelMacAddress.Text = data.mac;
            btnConnect.Text = Str.PEN_btnConnect;
            btnDelete.Text = Str.PEN_btnDeregister;

            // 위치 변경
            Size size = TextRenderer.MeasureText(labelProfileName.Text, labelProfileName.Font);
            // The address starts right after the measured width of the name and 4 px lower.
            labelMacAddress.Location = new Point(labelProfileName.Location.X + size.Width, labelProfileName.Location.Y + 4);
            // Buttons are right-aligned with a 20 px margin and a 30 px gap, e.g. row 820 and both
            // widths 53 give Connect at 747 and Unregister at 664.
            btnConnect.Location = new Point(this.Size.Width - btnConnect.Size.Width - 20, btnConnect.Location.Y);
            btnDelete.Location = new Point(this.Size.Width - btnConnect.Size.Width - 20 - btnDelete.Size.Width - 30, btnConnect.Location.Y);
        }

        public void SetData(PeldevioPen data)
        {
            this.data = data;
            this.RefreshPanels();
        }
        public PeldevioPen GetData()
        {
            return this.data;
        }
        /// <summary>
        /// Undoes the disabled, dimmed state that btnConnect_Click leaves on the Connect label.
        /// </summary>
        public void Ready()
        {
            this.btnConnect.Enabled = true;
            this.btnConnect.ForeColor = MainFrm.GetInstance().f4;
            this.Refresh();
        }

      
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The pen is removed only after the user answers Yes; No leaves everything unchanged.
            if (MainFrm.GetInstance().MessageBoxShow(Str.DLG_DlgRemove, MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
            {
                MainFrm.GetInstance().RemovePen(data);
                MainFrm.GetInstance().ShowNotification(Str.DLG_Unregistered, 3000);
            }
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // The label is disabled before Connect runs, so repeated clicks cannot start a second
            // connection while this one is pending.
            this.btnConnect.Enabled = false;
            data.Connect(this);
            this.btnConnect.ForeColor = MainFrm.GetInstance().f3;
            this.Refresh();
        }

        private void PenLightPanel_MouseEnter(object sender, EventArgs e)
        {
            this.BackColor = MainFrm.GetInstance().bg3;
        }

        private void PenLightPanel_MouseLeave(object sender, EventArgs e)
        {
            this.BackColor = MainFrm.GetInstance().bg2;
        }

        private void PenLightPanel_Paint(object sender, PaintEventArgs e)
        {
            // Hover state is read back from BackColor, so the border appears only while the mouse
            // is over the row.
            if (this.BackColor == MainFrm.GetInstance().bg3)
            {
                int borderWidth = 1;
                Color borderColor = MainFrm.GetInstance().l1;
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle,
                borderColor, borderWidth, ButtonBorderStyle.Solid, // left           
                borderColor, borderWidth, ButtonBorderStyle.Solid, // top
                borderColor, borderWidth, ButtonBorderStyle.Solid, // right
                borderColor, borderWidth, ButtonBorderStyle.Solid);// bottom
            }
        }
        // 메인 사이즈가 바뀐 경우
        public void SetSize()
        {
            // Repeats the constructor width and the RefreshPanels button placement, without
            // re-measuring the name.
            Size sizeR = MainFrm.GetInstance().sizeRightPanel;
            this.Size = new Size(sizeR.Width - 80, this.Size.Height);
            btnConnect.Location = new Point(this.Size.Width - btnConnect.Size.Width - 20, btnConnect.Location.Y);
            btnDelete.Location = new Point(this.Size.Width - btnConnect.Size.Width - 20 - btnDelete.Size.Width - 30, btnConnect.Location.Y);
        }





    }
}
