/*
 * Builds the right-hand content area. RightPanel holds five singleton sub-panels as children and
 * brings one to the front for each STATE, while RightPenPanel lists the main form's pens.
 * SetPenList rebuilds that list from MainFrm.penList: it disposes the old rows, stacks connected
 * pens as rows in the scroll panel and mirrors them into LeftPenPanel, and gathers disconnected
 * pens into one container below them. RefreshPanels re-applies language text, recomputes positions
 * from the main form's right-panel size, and shows the empty-state picture and label only when
 * penList is empty. Resizing flows from RightPanel.SetSize into each sub-panel and then into each
 * pen row.
 */
using Agent.Models;
using MetroFramework.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Agent.Panels
{
    public class RightPenPanel : MetroUserControl
    {
        private static RightPenPanel instance;
        public static RightPenPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new RightPenPanel();
            }
            return instance;
        }
        /// <summary>
        /// Empty-state picture; created here, but placed and shown or hidden only by RefreshPanels.
        /// </summary>
        private PictureBox imgNoDevice = new PictureBox();
        private Label labelNoDevice = new Label();
        private System.Windows.Forms.Label title;
        /// <summary>
        /// Container for the disconnected pen rows; it lives inside penListPanel below the
        /// connected rows and is re-added after every Clear.
        /// </summary>
        private MetroPanel panelRegisterdPen = new MetroPanel();
        /// <summary>
        /// Rows currently shown, kept so that Clear can dispose them and SetSize can resize them.
        /// </summary>
        private System.Collections.Generic.List<PenSimplePanel> connectedList = new System.Collections.Generic.List<PenSimplePanel>();
        private System.Collections.Generic.List<PenLightPanel> disconnectedList = new System.Collections.Generic.List<PenLightPanel>();
        private PictureBox btnScroll = new PictureBox();
        private IContainer components;
        private MetroFramework.Controls.MetroPanel penListPanel;
        private System.Windows.Forms.Button btnScan;

        private RightPenPanel()
        {
            InitializeComponent();

            Dock = DockStyle.Fill;

            // Size and MaximumSize both come from the main form, so the panel cannot grow beyond
            // the right-panel size set there.
            Size = MainFrm.GetInstance().sizeRightPanel;
            MaximumSize = MainFrm.GetInstance().sizeRightPanel;

            Name = "RightPenPanel";
            UseCustomBackColor = true;

            BackColor = MainFrm.GetInstance().bg1;
        }

        private void RightPenPanel_Load(object sender, EventArgs e)
        {

            _ = MainFrm.GetInstance().sizeRightPanel;

            title = new Label();
            title.AutoSize = true;
            title.Text = "Smart Pen";
            title.Font = MainFrm.GetInstance().largeTitle;
            title.ForeColor = MainFrm.GetInstance().colorTitle;
            title.Location = MainFrm.GetInstance().locationTitle;



            Controls.Add(title);




            imgNoDevice.Image = Properties.Resources.ic_nopen;
            imgNoDevice.Size = new Size(120, 120);
            Controls.Add(imgNoDevice);

            labelNoDevice.AutoSize = true;
            labelNoDevice.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            labelNoDevice.Font = MainFrm.GetInstance().h1;
            labelNoDevice.ForeColor = MainFrm.GetInstance().f2;
            Controls.Add(labelNoDevice);

            btnScroll.Image = Properties.Resources.scroll_area;
            btnScroll.Size = new Size(19, 19);
            // Flush with the bottom-right corner; on a 900x800 panel the 19x19 picture sits at
            // (881, 781).
            btnScroll.Location = new Point(Size.Width - btnScroll.Size.Width, Size.Height - btnScroll.Size.Height);
            // Presses and drags on the corner picture reach the main form's handlers, like those
            // on the other panels' surfaces.
            btnScroll.MouseMove += new MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseMove);
            btnScroll.MouseDown += new MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseDown);
            btnScroll.MouseUp += new MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseUp);
            Controls.Add(btnScroll);

            Util.SetBtnOption(ref btnScan, Util.BUTTON_SIZE.LARGE, 0);
            // panelRegisterdPen must be inside penListPanel before SetPenList places it; Clear
            // puts it back after each rebuild.
            penListPanel.Controls.Add(panelRegisterdPen);

            RefreshPanels();
        }
        public void RefreshPanels()
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, System.Threading.Thread.CurrentThread);
            // Positions below are computed from the main form's right-panel size, not from this
            // control's own Size.
            Size size = MainFrm.GetInstance().sizeRightPanel;


            // Replaces the designer's default button text with the text for the current language.
            btnScan.Text = Str.PEN_btnSearch;
            labelNoDevice.Text = Str.PEN_NoPenRegistered;
            Size textSize = TextRenderer.MeasureText(labelNoDevice.Text, labelNoDevice.Font);



            // Example for a 900x800 area: the 120x120 picture sits at (390, 280) and ends at y
            // 400, and the label starts at y 410, centred by its measured width. A 147x27 scan
            // button lands at (713, 733), 40 px in from the right and bottom edges.
            labelNoDevice.Location = new Point((size.Width - textSize.Width) / 2, size.Height / 2 + 10);
            imgNoDevice.Location = new Point((size.Width - imgNoDevice.Size.Width) / 2, size.Height / 2 - imgNoDevice.Size.Height);
            btnScan.Location = new Point(size.Width - btnScan.Width - 40, size.Height - btnScan.Size.Height - 40);


            btnScroll.Location = new Point(size.Width - btnScroll.Size.Width, size.Height - btnScroll.Size.Height);

            // The empty state depends only on the count of the main form's pen list, not on the
            // rows built by SetPenList.
            if (MainFrm.GetInstance().penList.Count == 0)
            {
                // In WinForms, controls added later sit behind earlier ones, so without
                // BringToFront the picture and label could be hidden under penListPanel.
                imgNoDevice.BringToFront();
                imgNoDevice.Visible = true;

                labelNoDevice.BringToFront();
                labelNoDevice.Visible = true;

            }
            else
            {
                imgNoDevice.Visible = false;
                labelNoDevice.Visible = false;

            }
        }

        /// <summary>
        /// penListPanel.Controls.Clear() also removes panelRegisterdPen, so it is added back. After
        /// Clear the offline container is always the only child. The old pen panels are disposed.
        /// </summary>
        public void Clear()
        {
            // Rows are disposed before the containers are cleared, because clearing a Controls
            // collection only detaches its controls.
            connectedList.ForEach(panel => panel.Dispose());
            disconnectedList.ForEach(panel => panel.Dispose());
            panelRegisterdPen.Controls.Clear();
            penListPanel.Controls.Clear();
            connectedList.Clear();
            disconnectedList.Clear();
            penListPanel.Controls.Add(panelRegisterdPen);
        }

        public void SetPenList()
        {

            int cnt = 0;
            int cnt2 = 0;
            // Counted before the loop; the count sets the offline container's height once the loop
            // is done.
            int sizeOffline = MainFrm.GetInstance().penList.Count(n => n.isConnected == false);
            Clear();
            // The left pen panel is cleared here and then given each connected pen in the loop, so
            // both sides show the same connected set.
            LeftPenPanel.GetInstance().Clear();
            foreach (PeldevioPen pen in MainFrm.GetInstance().penList)
            {

                if (pen.isConnected == true)
                {
                    PenSimplePanel panel = new PenSimplePanel(pen);

                    LeftPenPanel.GetInstance().Add(pen);
                    // Connected rows are stacked with a 10 px gap: row n sits at n*(height+10), so
                    // with 80 px rows the third row (cnt 2) is at y 180.
                    panel.Location = new System.Drawing.Point(0, panel.Size.Height * cnt + 10 * cnt);
                    connectedList.Add(panel);

                    penListPanel.Controls.Add(panel);
                    cnt++;
                }
                else
                {

                    PenLightPanel panel = new PenLightPanel(pen);

                    // Disconnected rows are stacked with no gap, and they go into
                    // panelRegisterdPen rather than directly into penListPanel.
                    panel.Location = new System.Drawing.Point(0, panel.Size.Height * cnt2);
                    disconnectedList.Add(panel);
                    panelRegisterdPen.Controls.Add(panel);
                    cnt2++;
                }
            }
            // The container is 820 wide and 44 px tall per offline pen, so 3 offline pens make it
            // 132 tall; it is placed at cnt*96, so two connected pens put it at y 192.
            panelRegisterdPen.Size = new System.Drawing.Size(820, sizeOffline * 44);
            panelRegisterdPen.Location = new System.Drawing.Point(0, cnt * 96);
            panelRegisterdPen.Refresh();
            RefreshPanels();
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            // The button is disabled only while the Scan call itself runs; it is enabled again as
            // soon as Scan returns.
            btnScan.Enabled = false;
            MainFrm.GetInstance().Scan();
            btnScan.Enabled = true;
        }

        private void RightPenPanel_Paint(object sender, PaintEventArgs e)
        {


            // Every repaint re-applies the language text, the positions and the empty-state
            // visibility.
            RefreshPanels();

        }

        public void SetSize(System.Drawing.Size newSize)
        {
            Size = new System.Drawing.Size(newSize.Width, newSize.Height);
            // Takes 80 px off the width and 240 px off the height, so a 900x800 size gives an
            // 820x560 list area.
            penListPanel.Size = new System.Drawing.Size(newSize.Width - 80, newSize.Height - 240);

            foreach (PenSimplePanel panel in connectedList)
            {
                // SetSize takes no argument here, so each row works out its new size on its own.
                panel.SetSize();
            }
            foreach (PenLightPanel panel in disconnectedList)
            {
                panel.SetSize();
            }
            RefreshPanels();

        }
        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.penListPanel = new MetroFramework.Controls.MetroPanel();
            this.btnScan = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // penListPanel
            // 
            this.penListPanel.AutoScroll = true;
            this.penListPanel.HorizontalScrollbar = true;
            this.penListPanel.HorizontalScrollbarBarColor = true;
            this.penListPanel.HorizontalScrollbarHighlightOnWheel = false;
            this.penListPanel.HorizontalScrollbarSize = 10;
            this.penListPanel.Location = new System.Drawing.Point(40, 105);
            this.penListPanel.Name = "penListPanel";
            this.penListPanel.Size = new System.Drawing.Size(820, 562);
            this.penListPanel.TabIndex = 0;
            this.penListPanel.UseCustomBackColor = true;
            this.penListPanel.VerticalScrollbar = true;
            this.penListPanel.VerticalScrollbarBarColor = true;
            this.penListPanel.VerticalScrollbarHighlightOnWheel = false;
            this.penListPanel.VerticalScrollbarSize = 10;
            // 
            // btnScan
            // 
            this.btnScan.Location = new System.Drawing.Point(660, 715);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(147, 27);
            this.btnScan.TabIndex = 1;
            this.btnScan.Text = "기기찾기";
            this.btnScan.UseVisualStyleBackColor = true;
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // RightPenPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnScan);
            this.Controls.Add(this.penListPanel);
            this.Name = "RightPenPanel";
            this.Size = new System.Drawing.Size(900, 800);
            this.Load += new System.EventHandler(this.RightPenPanel_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.RightPenPanel_Paint);
            this.ResumeLayout(false);

        }

        #endregion
    }
    /// <summary>
    /// Has no child controls of its own; RightPanel only brings it to the front for STATE.CS and
    /// does not pass it a size in SetSize.
    /// </summary>
    public class RightCSPanel : MetroUserControl
    {
        private static RightCSPanel instance;
        public static RightCSPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new RightCSPanel();
            }
            return instance;
        }
        private IContainer components;
        private RightCSPanel()
        {
            InitializeComponent();

            Dock = DockStyle.Fill;
            BackColor = System.Drawing.Color.Red;
            Size = MainFrm.GetInstance().sizeRightPanel;
            Name = "RightCSPanel";
        }

        private void RightCSPanel_Load(object sender, EventArgs e)
        {


        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RightCSPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RightCSPanel";
            this.Load += new System.EventHandler(this.RightCSPanel_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
    public class RightPanel : BasePanel
    {
        /// <summary>
        /// Each value selects one child panel in SetState: PEN_ALL shows the pen list, PEN the pen
        /// detail panel.
        /// </summary>
        public enum STATE
        {
            PEN_ALL = 0,
            PEN = 1,
            R100 = 2,
            CS = 3,
            SETTING = 4
        }
        private static RightPanel instance;
        private RightPanel.STATE state;
        private IContainer components;

        public static RightPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new RightPanel();
            }
            return instance;
        }

        private RightPanel()
        {
            InitializeComponent();

            Dock = DockStyle.Fill;
            BackColor = MainFrm.GetInstance().bg1;
            Size = MainFrm.GetInstance().sizeRightPanel;

        }

        private void RightPanel_Load(object sender, EventArgs e)
        {
            // Children are added only here, so SetState's lookups by name find nothing before Load
            // has run; each lookup matches a child's Name, such as the "RightPenPanel" name that
            // panel sets for itself.
            Controls.Add(RightPenPanel.GetInstance());
            Controls.Add(RightPenDetailPanel.GetInstance());
            Controls.Add(RightR100Panel.GetInstance());
            Controls.Add(RightSettingPanel.GetInstance());
            Controls.Add(RightCSPanel.GetInstance());
        }

        public void SetState(RightPanel.STATE state)
        {
            this.state = state;
            // Each case fetches its child through the Controls string indexer, which returns null
            // when no child has that name.
            switch (state)
            {
                case RightPanel.STATE.PEN_ALL:
                    Controls["RightPenPanel"].BringToFront();
                    RightPenPanel.GetInstance().RefreshPanels();
                    break;
                case RightPanel.STATE.PEN:
                    Controls["RightPenDetailPanel"].BringToFront();
                    RightPenDetailPanel.GetInstance().RefreshPanels();
                    break;
                case RightPanel.STATE.R100:
                    // The first entry of the main form's r100List is read only when Settings
                    // reports a connected R100, so the list must then hold at least one item; the
                    // panel is refreshed in either case.
                    if (Settings.GetInstance().isR100Connected == true)
                    {
                        RightR100Panel.GetInstance().SetData(MainFrm.GetInstance().r100List[0]);
                    }
                    RightR100Panel.GetInstance().RefreshPanels();
                    Controls["RightR100Panel"].BringToFront();
                    break;
                case RightPanel.STATE.CS:
                    Controls["RightCSPanel"].BringToFront();
                    break;
                case RightPanel.STATE.SETTING:
                    // Data is loaded before the panel is brought to the front.
                    RightSettingPanel.GetInstance().SetDataPanel();
                    Controls["RightSettingPanel"].BringToFront();
                    break;
            }
        }

        public RightPanel.STATE GetState()
        {
            return this.state;
        }



        /// <summary>
        /// Only forwards the pen to the detail panel and leaves the state unchanged;
        /// SetState(STATE.PEN) is what shows that panel.
        /// </summary>
        public void SetPenData(PeldevioPen data)
        {
            RightPenDetailPanel.GetInstance().SetData(data);
        }

        public void SetSize(System.Drawing.Size newSize)
        {
            // The size goes to four of the five children; RightCSPanel gets no size and relies on
            // its fill docking instead.
            Size = newSize;
            RightPenPanel.GetInstance().SetSize(newSize);
            RightPenDetailPanel.GetInstance().SetSize(newSize);
            RightR100Panel.GetInstance().SetSize(newSize);
            RightSettingPanel.GetInstance().SetSize(newSize);


        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RightPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "RightPanel";
            this.Size = new System.Drawing.Size(1050, 740);
            this.Load += new System.EventHandler(this.RightPanel_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
