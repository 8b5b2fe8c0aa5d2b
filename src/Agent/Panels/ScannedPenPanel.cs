/*
 * Draws one scanned pen as a selectable 718x44 row in DlgScan, showing its profile name followed
 * by its MAC address. Hovering swaps the background between bg3 and bg2. A click marks the row
 * selected and reports its pen to the dialog through SetSelect, and a double-click also calls
 * DialogOK. The selected state is drawn in OnPaint as a one-pixel border, so SetSelect repaints at
 * once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agent.Dialogs;

namespace Agent.Panels
{
    public partial class ScannedPenPanel : UserControl
    {
        DlgScan parent;
        public Models.PeldevioPen data;
        public bool isSelected;

        Label labelProfileName = new Label();
        Label labelMacAddress = new Label();


        public ScannedPenPanel(DlgScan parent, Models.PeldevioPen data)
        {
            InitializeComponent();

            // Forwards mouse move, down and up on the row's surface to MainFrm's handlers.
            this.MouseMove += MainFrm.GetInstance().MainFrm_MouseMove;
            this.MouseDown += MainFrm.GetInstance().MainFrm_MouseDown;
            this.MouseUp += MainFrm.GetInstance().MainFrm_MouseUp;

            this.parent = parent;
            this.data = data;
        }

        private void ScannedPenPanel_Load(object sender, EventArgs e)
        {
            isSelected = false;
            this.Size = new Size(718, 44);

            labelProfileName.AutoSize = true;
            labelMacAddress.AutoSize = true;

            labelProfileName.Font = MainFrm.GetInstance().h3;
            labelMacAddress.Font = MainFrm.GetInstance().c2;

            labelProfileName.ForeColor = MainFrm.GetInstance().f2;
            labelMacAddress.ForeColor = MainFrm.GetInstance().f3;

            labelProfileName.Location = new Point(17, 13);

            this.Controls.Add(labelProfileName);
            this.Controls.Add(labelMacAddress);

            this.Paint += new PaintEventHandler(OnPaint);

            this.Click += new EventHandler(OnClick);
            this.DoubleClick += new EventHandler(OnDoubleClick);
            this.MouseEnter += new EventHandler(OnMouseEnter);
            this.MouseLeave += new EventHandler(OnMouseLeave);

            // This runs after the labels are added, so hovering or clicking the name or MAC text
            // also highlights or selects the row, and leaving the row from them clears it.
            // Without it, the labels would swallow those events.
            for (int i = 0; i < this.Controls.Count; ++i)
            {
                this.Controls[i].MouseEnter += new EventHandler(OnMouseEnter);
                this.Controls[i].MouseLeave += new EventHandler(OnMouseLeave);
                // Labels get Click but not DoubleClick, so double-clicking on the text selects the
                // row without calling DialogOK.
                this.Controls[i].Click += new EventHandler(OnClick);
            }

            RefreshPanels();
        }

        private void RefreshPanels()
        {
            labelProfileName.Text = data.profileName;
            labelMacAddress.Text = data.mac;

            Size size = TextRenderer.MeasureText(labelProfileName.Text, labelProfileName.Font);
            // Places the MAC label just after the measured width of the name and 4 pixels lower.
            // For example, a name 90 pixels wide at X 17 puts the MAC label at X 107, Y 17.
            labelMacAddress.Location = new Point(labelProfileName.Location.X + size.Width, labelProfileName.Location.Y + 4);
        }

        private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Only the selected state is painted here: it forces the background to bg3 and draws a
            // one-pixel solid l1 border around the client area. Unselected rows draw nothing extra
            // and keep their hover colour.
            if (isSelected)
            {
                this.BackColor = MainFrm.GetInstance().bg3;

                int borderWidth = 1;
                Color lineColor = MainFrm.GetInstance().l1;
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, lineColor, borderWidth, ButtonBorderStyle.Solid, lineColor, borderWidth, ButtonBorderStyle.Solid, lineColor, borderWidth, ButtonBorderStyle.Solid, lineColor, borderWidth, ButtonBorderStyle.Solid);
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            SetSelect(true);
        }

        private void OnDoubleClick(object sender, EventArgs e)
        {
            SetSelect(true);
            // Selection is reported before DialogOK, so the dialog already holds this pen when it
            // confirms.
            parent.DialogOK();
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            this.BackColor = MainFrm.GetInstance().bg3;
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            // Resets the background to bg2 even on a selected row. While isSelected is true, the
            // repaint this triggers sets bg3 again.
            this.BackColor = MainFrm.GetInstance().bg2;
        }

        /// <summary>
        /// True marks this row selected and passes its pen to the dialog's SetSelect. False only
        /// clears the flag and the background and does not notify the dialog. Refresh then repaints
        /// at once, so the border appears or disappears.
        /// </summary>
        public void SetSelect(bool isOK)
        {
            if(isOK)
            {
                isSelected = true;
                parent.SetSelect(data);
            }
            else
            {
                isSelected = false;
                this.BackColor = MainFrm.GetInstance().bg2;
            }
            this.Refresh();
        }
    }
}
