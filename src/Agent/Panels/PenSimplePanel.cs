/*
 * Shows one pen as a clickable row: its name, its battery level as text and an icon, and its MAC
 * address, with a button to disconnect it. The constructor stores the pen model and sizes the row
 * from MainFrm's right panel, and Load routes child clicks and hover events to the panel, styles
 * the controls and fills them through RefreshPanels. RefreshPanels places the name, battery text,
 * icon and closing bracket one after another from measured text widths, so it runs again whenever
 * the text changes through SetData. Clicking the row or its labels opens this pen in the left and
 * right panels.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Agent.Models;

namespace Agent.Panels
{
    public partial class PenSimplePanel : UserControl
    {
        private PeldevioPen data;
        public PenSimplePanel(PeldevioPen data)
        {
            InitializeComponent();
            this.data = data;
            this.BackColor = MainFrm.GetInstance().bg2;

            Size sizeR = MainFrm.GetInstance().sizeRightPanel;
            this.Size = new Size(sizeR.Width - 80, this.Size.Height);
        }

        private void PenSimplePanel_Load(object sender, EventArgs e)
        {

            // Only the labels and the battery image forward clicks to the row; the two buttons
            // keep their own click handlers.
            labelProfileName.Click += new System.EventHandler(this.PenSimplePanel_Click);
            labelBattery1.Click += new System.EventHandler(this.PenSimplePanel_Click);
            labelBattery2.Click += new System.EventHandler(this.PenSimplePanel_Click);
            labelMacAddress.Click += new System.EventHandler(this.PenSimplePanel_Click);
            imgBattery.Click += new System.EventHandler(this.PenSimplePanel_Click);


            labelProfileName.Font = MainFrm.GetInstance().h3;
            labelBattery1.Font = MainFrm.GetInstance().h3;
            labelBattery2.Font = MainFrm.GetInstance().h3;
            labelMacAddress.Font = MainFrm.GetInstance().c1;
            labelProfileName.ForeColor = MainFrm.GetInstance().f2;
            labelBattery1.ForeColor = MainFrm.GetInstance().f2;
            labelBattery2.ForeColor = MainFrm.GetInstance().f2;
            labelMacAddress.ForeColor = MainFrm.GetInstance().f3;

            // Moving onto a child raises MouseLeave on the panel, so these children re-apply the
            // hover colour and the border stays shown; leaving the panel from a child clears it.
            labelProfileName.MouseEnter += new System.EventHandler(this.PenSimplePanel_MouseEnter);
            labelBattery1.MouseEnter += new System.EventHandler(this.PenSimplePanel_MouseEnter);
            labelBattery2.MouseEnter += new System.EventHandler(this.PenSimplePanel_MouseEnter);
            labelMacAddress.MouseEnter += new System.EventHandler(this.PenSimplePanel_MouseEnter);
            btnDisconnect.MouseEnter += new System.EventHandler(this.PenSimplePanel_MouseEnter);
            btnDataTransfer.MouseEnter += new System.EventHandler(this.PenSimplePanel_MouseEnter);
            labelProfileName.MouseLeave += new System.EventHandler(this.PenSimplePanel_MouseLeave);
            labelBattery1.MouseLeave += new System.EventHandler(this.PenSimplePanel_MouseLeave);
            labelBattery2.MouseLeave += new System.EventHandler(this.PenSimplePanel_MouseLeave);
            labelMacAddress.MouseLeave += new System.EventHandler(this.PenSimplePanel_MouseLeave);
            btnDisconnect.MouseLeave += new System.EventHandler(this.PenSimplePanel_MouseLeave);
            btnDataTransfer.MouseLeave += new System.EventHandler(this.PenSimplePanel_MouseLeave);


            Size sizeR = MainFrm.GetInstance().sizeRightPanel;
            // Right-aligns the disconnect button with a 20 px margin at a fixed top of 28; SetSize
            // repeats this after a resize.
            btnDisconnect.Location = new Point(this.Size.Width - btnDisconnect.Size.Width - 20, 28);

            Util.SetBtnOption(ref btnDisconnect, Util.BUTTON_SIZE.SMALL, 1);
            Util.SetBtnOption(ref btnDataTransfer, Util.BUTTON_SIZE.SMALL, 0);


            this.RefreshPanels();
        }

        private void RefreshPanels()
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            btnDisconnect.Text = Str.PEN_btnDisconnect;
            btnDataTransfer.Text = Str.RECO_btnDataTransfer;

            // 펜명
            labelProfileName.Text = data.profileName;
            Size s1 = TextRenderer.MeasureText(labelProfileName.Text, labelProfileName.Font);

            // 펜 배터리
            labelBattery1.Text = String.Format("( {0}%", data.battery);
            // The battery text is split so the icon can sit between the percentage and the closing
            // bracket.
            labelBattery2.Text = String.Format(")");
            // A battery value of 128 is shown as the charging text instead of a percentage.
            if(data.battery == 128){
                labelBattery1.Text = "( " + Str.DLG_Charging;
                labelBattery2.Text = String.Format(")");
            }
            // Each item starts where the previous one ends, e.g. name at X 18 measuring 60 gives
            // battery text at 78; text measuring 40 gives the icon at 118; a 36 px image puts the
            // bracket at 154.
            labelBattery1.Location = new Point(labelProfileName.Location.X + s1.Width, labelBattery1.Location.Y);
            Size s2 = TextRenderer.MeasureText(labelBattery1.Text, labelBattery1.Font);
            imgBattery.Location = new Point(labelBattery1.Location.X + s2.Width, labelBattery1.Location.Y);

            // 펜 주소
            labelMacAddress.Text = data.mac == null ? "" : data.mac;

            // Icon choice: below 40 uses index 0, 40 to 79 uses 1, exactly 128 uses 3, and any
            // other value, such as 80 to 127 or above 128, uses 2; e.g. 55 gives index 1.
            if (data.battery < 40)
                imgBattery.Image = MainFrm.GetInstance().ic_battery_s[0];
            else if (data.battery < 80)
                imgBattery.Image = MainFrm.GetInstance().ic_battery_s[1];
            else if (data.battery == 128)
                imgBattery.Image = MainFrm.GetInstance().ic_battery_s[3];
            else
                imgBattery.Image = MainFrm.GetInstance().ic_battery_s[2];
            // The bracket follows the icon image's own width, not the PictureBox's width.
            labelBattery2.Location = new Point(labelBattery1.Location.X + s2.Width+ imgBattery.Image.Size.Width, labelBattery1.Location.Y);
        }

        /// <summary>
        /// Replaces the model and re-lays out the row, since text widths change with the new name
        /// and battery.
        /// </summary>
        public void SetData(PeldevioPen data)
        {
            this.data = data;
            this.RefreshPanels();

        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            if (MainFrm.GetInstance().MessageBoxShow(Str.DLG_DlgDisconnect, MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
            { // 의도적으로 활성 상태로 Disconnect를 요청한 경우는 비활성화
                // Runs only after the user confirms; the notification is skipped when
                // isMinimizeNoti is set, and the main window returns to its pen menu.
                this.data.Disconnect(false);
                if (!Settings.GetInstance().isMinimizeNoti)
                    MainFrm.GetInstance().ShowNotification(Str.DLG_Disconnected, 3000);
                MainFrm.GetInstance().SetState((int)MainFrm.MENU.BTN_PEN);
            }
        }

        private void btnDataTransfer_Click(object sender, EventArgs e)
        {
            MessageBox.Show("데이터 이동\n네오 스튜디오와 잉크서버에서 준비되면 그 때 해야 함!!");
        }


        /// <summary>
        /// Any forwarded child hover also lands here, so the panel and its children share one hover
        /// state held in BackColor.
        /// </summary>
        private void PenSimplePanel_MouseEnter(object sender, EventArgs e)
        {
            this.BackColor = MainFrm.GetInstance().bg3;
        }

        private void PenSimplePanel_MouseLeave(object sender, EventArgs e)
        {
            this.BackColor = MainFrm.GetInstance().bg2;
        }


        private void btnDisconnect_Paint(object sender, PaintEventArgs e)
        {
            int borderWidth = 1;
            Color borderColor = MainFrm.GetInstance().l2;

            ControlPaint.DrawBorder(e.Graphics, btnDisconnect.ClientRectangle,
            borderColor, borderWidth, ButtonBorderStyle.Solid, // left           
            borderColor, borderWidth, ButtonBorderStyle.Solid, // top
            borderColor, borderWidth, ButtonBorderStyle.Solid, // right
            borderColor, borderWidth, ButtonBorderStyle.Solid);// bottom
        }

        private void PenSimplePanel_Paint(object sender, PaintEventArgs e)
        {
            // The border is drawn only while BackColor is the hover colour bg3.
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
        /// <summary>
        /// Opens this pen in detail: the left panel switches to its pen view and selects the pen by
        /// MAC address, then the right panel switches to its pen view.
        /// </summary>
        private void PenSimplePanel_Click(object sender, EventArgs e)
        {
            LeftPanel.GetInstance().SetState(LeftPanel.STATE.PEN);
            LeftPenPanel.GetInstance().SetSelectPen(data.mac);
            RightPanel.GetInstance().SetState(RightPanel.STATE.PEN);
        }



        // 메인 사이즈가 바뀐 경우
        public void SetSize()
        {
            // Keeps the row 80 px narrower than the right panel and re-aligns the disconnect
            // button; the name and battery items keep their places.
            Size sizeR = MainFrm.GetInstance().sizeRightPanel;
            this.Size = new Size(sizeR.Width - 80, this.Size.Height);
            btnDisconnect.Location = new Point(this.Size.Width - btnDisconnect.Size.Width - 20, 28);
        }
    }
}
