/*
 * Builds the left navigation column of the main window and the login screen. LeftPanel is a lazily
 * created singleton that hosts the pen, reco, settings, CS and app sub-panels, each also a
 * singleton. It stacks them top to bottom with thin side strips between them and highlights
 * sections according to STATE. LeftPenPanel keeps parallel lists of pen tiles and pen data, and
 * after each change it resizes itself and calls back into LeftPanel.RefreshPanels so the sections
 * below move with it. Colors, fonts and sizes are read from MainFrm, and LoginPanel centres its
 * controls inside MainFrm's current size before routing sign-in to the session provider or to
 * MainFrm's guest login.
 */
using MetroFramework.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace Agent.Panels
{
    public class LeftPanel : MetroUserControl
    {
        /// <summary>
        /// Lazily creates the single LeftPanel on first call and returns the same object
        /// afterwards; the private constructor leaves this as the only way to get one.
        /// </summary>
        public static LeftPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new LeftPanel();
            }
            return instance;
        }

        private static LeftPanel instance = null;
        /// <summary>
        /// Last value passed to SetState, or PEN after Load; public so other code can read which
        /// section is active.
        /// </summary>
        public STATE state;

        private IContainer components = null;
        private PictureBox imgLogo;

        /// <summary>
        /// Sections that SetState can highlight; APP and NONE fall through to its default branch,
        /// which only clears the side strips.
        /// </summary>
        public enum STATE
        {
            PEN, R100, SETTING, CS, APP, NONE
        }

        #region Panel Object

        private BasePanel splitLine = new BasePanel();
        /// <summary>
        /// Six 10 px strips placed above and below the menu sections; SetState selects them in
        /// pairs to frame the active section. They are created in Load, so the entries are null
        /// until then.
        /// </summary>
        private SidePanel[] side = new SidePanel[6];

        #endregion

        private LeftPanel()
        {
            InitializeComponent();

            // Not docked, so the size set next, and later by SetSize, stays in effect.
            Dock = DockStyle.None;

            BackColor = MainFrm.GetInstance().lnb_bg1;
            // Replaces the 300x950 size that InitializeComponent set.
            Size = MainFrm.GetInstance().sizeLeftPanel;

            // Mouse events on the panel and on its logo go to MainFrm's handlers, so pressing and
            // moving over this column acts as it would on the main form.
            MouseMove += MainFrm.GetInstance().MainFrm_MouseMove;
            MouseDown += MainFrm.GetInstance().MainFrm_MouseDown;
            MouseUp += MainFrm.GetInstance().MainFrm_MouseUp;

            imgLogo.MouseMove += MainFrm.GetInstance().MainFrm_MouseMove;
            imgLogo.MouseDown += MainFrm.GetInstance().MainFrm_MouseDown;
            imgLogo.MouseUp += MainFrm.GetInstance().MainFrm_MouseUp;
        }

        private void LeftPanel_Load(object sender, EventArgs e)
        {
            // 260 px wide; RefreshPanels places it at x = 20, leaving a 20 px margin on each side
            // of a 300 px column.
            splitLine.Size = new Size(260, 1);
            splitLine.BackColor = MainFrm.GetInstance().lnb_l2;

            for (int i = 0; i < 6; i++)
            {
                side[i] = new SidePanel
                {
                    BackColor = MainFrm.GetInstance().lnb_l2,
                    Size = new Size(300, 10),
                };
                // The strips are added here, but their positions are assigned only in
                // RefreshPanels.
                Controls.Add(side[i]);
            }

            Controls.Add(LeftPenPanel.GetInstance());
            Controls.Add(LeftRecoPanel.GetInstance());
            Controls.Add(splitLine);
            Controls.Add(LeftCSPanel.GetInstance());
            Controls.Add(LeftSettingPanel.GetInstance());
            Controls.Add(LeftAppPanel.GetInstance());

            // The field is set directly rather than through SetState, so no highlighting is
            // applied here.
            state = STATE.PEN;

            // Needs the strips created above; calling RefreshPanels before Load would find null
            // entries in side.
            RefreshPanels();
        }

        /// <summary>
        /// Stacks the sections from the top, adding each control's current height to a running y
        /// that starts at 118, below the 100 px logo. With 10 px strips and a 60 px pen panel:
        /// side[0] at 118, pen panel at 128, side[1] at 188, reco panel at 198. Sub-panel heights
        /// can change (LeftPenPanel grows with pens), so this runs again whenever one does.
        /// </summary>
        public void RefreshPanels()
        {
            int point = 118;

            // PEN
            side[0].Location = new Point(0, point);
            point += side[0].Size.Height;
            LeftPenPanel.GetInstance().Location = new Point(0, point);
            point += LeftPenPanel.GetInstance().Size.Height;

            // R100, RECO
            side[1].Location = new Point(0, point);
            point += side[1].Size.Height;
            LeftRecoPanel.GetInstance().Location = new Point(0, point);
            point += LeftRecoPanel.GetInstance().Size.Height;
            side[2].Location = new Point(0, point);
            point += side[2].Size.Height;

            // Leaves a 20 px gap above and below the split line, which adds no height of its own.
            point += 20;
            splitLine.Location = new Point(20, point);
            point += 20;

            // SETTING
            side[3].Location = new Point(0, point);
            // side[3] opens the settings section, 20 px below the split line.
            point += side[3].Size.Height;
            LeftSettingPanel.GetInstance().Location = new Point(0, point);
            point += LeftSettingPanel.GetInstance().Size.Height;

            // CS LAB.
            side[4].Location = new Point(0, point);
            point += side[4].Size.Height;
            LeftCSPanel.GetInstance().Location = new Point(0, point);
            point += LeftCSPanel.GetInstance().Size.Height;
            // side[5] closes the CS section; point is not advanced after it because the app panel
            // is positioned from the bottom instead.
            side[5].Location = new Point(0, point);

            // Anchored to the bottom, 30 px above the panel's lower edge. With a height of 950 and
            // a 200 px app panel, y = 720.
            point = Size.Height - LeftAppPanel.GetInstance().Size.Height - 30;
            LeftAppPanel.GetInstance().Location = new Point(0, point);
        }
        
        /// <summary>
        /// Records the section, clears every strip, then selects the two strips around the chosen
        /// section and sets each sub-panel's highlight. APP, NONE and any other value only clear
        /// the strips and leave the sub-panel highlights as they were.
        /// </summary>
        public void SetState(STATE state)
        {
            this.state = state;

            foreach (var t in side)
                t.SetSelect(false);

            switch (this.state)
            {
                case STATE.PEN:
                    // side[0] and side[1] sit directly above and below the pen panel.
                    side[0].SetSelect(true);
                    side[1].SetSelect(true);
                    LeftPenPanel.GetInstance().SetSelect(true);
                    LeftRecoPanel.GetInstance().SetSelect(false);
                    LeftSettingPanel.GetInstance().SetSelect(false);
                    LeftCSPanel.GetInstance().SetSelect(false);
                    // -2 matches no pen index, so every pen tile is deselected. Because it differs
                    // from -1, SetSelectPen also paints every pen tile with lnb_bg2, which keeps
                    // the pen list shaded along with the active section.
                    SetSelectPen(-2);
                    break;

                case STATE.R100:
                    side[1].SetSelect(true);
                    side[2].SetSelect(true);
                    LeftPenPanel.GetInstance().SetSelect(false);
                    LeftRecoPanel.GetInstance().SetSelect(true);
                    LeftSettingPanel.GetInstance().SetSelect(false);
                    LeftCSPanel.GetInstance().SetSelect(false);
                    // -1 also deselects every pen tile but skips the background change, so the
                    // lnb_bg1 that LeftPenPanel.SetSelect(false) just applied stays.
                    SetSelectPen(-1);
                    break;

                case STATE.SETTING:
                    // side[4] is shared with the CS section, so both SETTING and CS highlight it.
                    side[3].SetSelect(true);
                    side[4].SetSelect(true);
                    LeftPenPanel.GetInstance().SetSelect(false);
                    LeftRecoPanel.GetInstance().SetSelect(false);
                    LeftSettingPanel.GetInstance().SetSelect(true);
                    LeftCSPanel.GetInstance().SetSelect(false);
                    SetSelectPen(-1);
                    break;

                case STATE.CS:
                    side[4].SetSelect(true);
                    side[5].SetSelect(true);
                    LeftPenPanel.GetInstance().SetSelect(false);
                    LeftRecoPanel.GetInstance().SetSelect(false);
                    LeftSettingPanel.GetInstance().SetSelect(false);
                    LeftCSPanel.GetInstance().SetSelect(true);
                    SetSelectPen(-1);
                    break;

                default:
                    break;
            }
        }
        
        /// <summary>
        /// Passes straight through to LeftPenPanel; -1 and -2 carry the meanings traced in
        /// SetState.
        /// </summary>
        public void SetSelectPen(int index)
        {
            LeftPenPanel.GetInstance().SetSelectPen(index);
        }

        /// <summary>
        /// Marks app tile id as enabled or disabled. Ids are offset by 200, so id 203 addresses
        /// listTileApps[3]; an id below 200 or past the end of the list throws.
        /// </summary>
        public void EnableApp(int id, bool isSet)
        {
            // Passes the configured language and the current thread to SetLanguage before any Str
            // text is read for the notification.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            // Notifies only on an actual change; repeating the current value updates the tile
            // silently.
            if (LeftAppPanel.GetInstance().listTileApps[id - 200].isSelect != isSet)
            {
                if (isSet)
                {
                    MainFrm.GetInstance().ShowNotification(Str.DLG_InkLinkEnabled, 3000);
                }
                else
                {
                    MainFrm.GetInstance().ShowNotification(Str.DLG_InkLinkDisabled, 3000);
                }
            }

            LeftAppPanel.GetInstance().listTileApps[id - 200].isSelect = isSet;
            // Both Refresh and RefreshData run even when the value did not change.
            LeftAppPanel.GetInstance().listTileApps[id - 200].Refresh();
            LeftAppPanel.GetInstance().listTileApps[id - 200].RefreshData();

        }

        /// <summary>
        /// Applies a new size and re-stacks, which moves the app panel so it stays anchored to the
        /// new bottom edge.
        /// </summary>
        public void SetSize(Size newSize)
        {
            // 창 크기
            this.Size = newSize;
            RefreshPanels();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds a 300x100 logo at the origin, which is why RefreshPanels starts stacking at 118,
        /// and hooks up the Load handler that builds the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgLogo = new PictureBox();
            ((ISupportInitialize)(this.imgLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // imgLogo
            // 
            this.imgLogo.Image = Properties.Resources.logo_img2;
            this.imgLogo.Location = new Point(0, 0);
            this.imgLogo.Name = "imgLogo";
            this.imgLogo.Size = new Size(300, 100);
            this.imgLogo.TabIndex = 0;
            this.imgLogo.TabStop = false;
            // 
            // LeftPanel
            // 
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.imgLogo);
            this.Name = "LeftPanel";
            this.Size = new Size(300, 950);
            this.UseCustomBackColor = true;
            this.Load += new EventHandler(this.LeftPanel_Load);
            ((ISupportInitialize)(this.imgLogo)).EndInit();
            this.ResumeLayout(false);
        }
    }


    /// <summary>
    /// PenPanel
    /// </summary>
    public class LeftPenPanel : MetroUserControl
    {
        /// <summary>
        /// Same lazy single-instance pattern as LeftPanel.
        /// </summary>
        public static LeftPenPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new LeftPenPanel();
            }
            return instance;
        }

        private static LeftPenPanel instance = null;

        private IContainer components = null;

        #region Panel Object

        /// <summary>
        /// Scrollable container under the header tile; it holds one tile per pen in listPen.
        /// </summary>
        private MetroFramework.Controls.MetroPanel penListPanel = new MetroFramework.Controls.MetroPanel();
        /// <summary>
        /// listPen and listPenData are parallel: index i in both describes the same pen, and Add
        /// and Clear change both together.
        /// </summary>
        private List<BaseButton> listPen = new List<BaseButton>();
        private List<Models.PeldevioPen> listPenData = new List<Models.PeldevioPen>();
        private BaseButton tilePen;

        private PictureBox imgPenCount = new PictureBox();
        private Label labelPenCount = new Label();

        /// <summary>
        /// Maximum number of pen tiles shown before the list stops growing and scrolls.
        /// </summary>
        private int maxSize = 4;

        #endregion

        private LeftPenPanel()
        {
            InitializeComponent();

            MouseMove += MainFrm.GetInstance().MainFrm_MouseMove;
            MouseDown += MainFrm.GetInstance().MainFrm_MouseDown;
            MouseUp += MainFrm.GetInstance().MainFrm_MouseUp;
        }

        /// <summary>
        /// Builds the header tile and the count badge; RefreshPanels uses tilePen, so it must not
        /// run before Load.
        /// </summary>
        private void PenPanel_Load(object sender, EventArgs e)
        {
            Size = MainFrm.GetInstance().sizeMenu;

            // Id 0 is the header; pen tiles use 100 and up, and the reco tile uses 1.
            tilePen = new BaseButton(0);
            tilePen.SetImage(Properties.Resources.lnb_smartpen_on, Properties.Resources.lnb_smartpen_off);
            tilePen.label.Text = "Smart Pen";

            imgPenCount.Image = Properties.Resources.ic_count;
            imgPenCount.Location = new Point(243, 13);
            imgPenCount.Size = new Size(27, 15);

            labelPenCount.Font = MainFrm.GetInstance().c3b;
            labelPenCount.ForeColor = MainFrm.GetInstance().f1;
            labelPenCount.BackColor = MainFrm.GetInstance().lnb_f2;
            labelPenCount.AutoSize = true;

            Controls.Add(labelPenCount);
            Controls.Add(imgPenCount);

            Controls.Add(tilePen);
            
            penListPanel.AutoScroll = true;
            Controls.Add(penListPanel);
        }

        /// <summary>
        /// Brings penListPanel in line with listPen by appending new tiles or disposing surplus
        /// ones. It then updates the count badge, resizes itself to the header plus the list, and
        /// re-stacks LeftPanel so the sections below follow the new height.
        /// </summary>
        private void RefreshPanels()
        {
            tilePen.RefreshData();

            // pe is how many tiles are shown and li how many are wanted; only the difference is
            // added or removed, and tiles already shown are not moved.
            int pe = penListPanel.Controls.Count;
            int li = listPen.Count;

            if (li >= pe)
            {
                for (int i = 0; i < pe; i++)
                {
                    var penInPanel = (BaseButton)penListPanel.Controls[i];
                    var penInList = listPen[i];
                }

                // Each tile is placed by its index times its own height, counted from the list's
                // scrolled origin. A tile added as the third entry, 40 px tall, goes at y = 80.
                for (int i = pe; i < li; i++)
                {
                    listPen[i].Location = new Point(0, listPen[i].Size.Height * i + penListPanel.AutoScrollPosition.Y);

                    listPen[i].RefreshData();
                    penListPanel.Controls.Add(listPen[i]);
                }
            }
            else if (li < pe)
            {
                for (int i = 0; i < li; i++)
                {
                    var penInPanel = (BaseButton)penListPanel.Controls[i];
                    var penInList = listPen[i];
                }

                // Removing at the fixed index li works because each removal shifts the later
                // controls down. With li = 2 and pe = 5, index 2 is removed three times. Disposing
                // a tile removes it and releases its window.
                for (int i = li; i < pe; i++)
                {
                    penListPanel.Controls[li].Dispose();
                }
            }

            Size sizePanel = MainFrm.GetInstance().sizeMenu;
            Size sizeLabel = MainFrm.GetInstance().sizeLabel;

            labelPenCount.Text = listPen.Count.ToString();

            Size size = TextRenderer.MeasureText(labelPenCount.Text, labelPenCount.Font);

            // Centres the count over the badge image, nudged 1 px down. For a 27x15 image at (243,
            // 13) and text measuring 9x12: x = 243 + 13 - 4 = 252 and y = 13 + 7 - 6 + 1 = 15,
            // with integer division dropping the halves.
            labelPenCount.Location = new Point(imgPenCount.Location.X + imgPenCount.Image.Size.Width / 2 - size.Width / 2,
                imgPenCount.Location.Y + imgPenCount.Image.Size.Height / 2 - size.Height / 2 + 1);

            // Caps the visible list height. With 6 pens and 40 px rows the list is 160 px tall and
            // scrolls, with 2 pens it is 80 px, and with none it collapses to 0.
            if (listPen.Count > maxSize)
            {
                penListPanel.Size = new Size(sizeLabel.Width, sizeLabel.Height * maxSize);
            }
            else
            {
                penListPanel.Size = new Size(sizeLabel.Width, sizeLabel.Height * listPen.Count);
            }

            penListPanel.Location = new Point(0, sizePanel.Height);
            // Own height becomes the menu height plus the list height, and that total is what
            // LeftPanel adds when stacking.
            Size = new Size(sizePanel.Width, sizePanel.Height + penListPanel.Size.Height);

            LeftPanel.GetInstance().RefreshPanels();
        }

        /// <summary>
        /// Empties both lists together so they stay parallel; RefreshPanels then disposes every pen
        /// tile and shrinks the panel to the header.
        /// </summary>
        public void Clear()
        {
            listPen.Clear();
            listPenData.Clear();
            RefreshPanels();
        }

        /// <summary>
        /// Sets the header's selected flag and shades every pen tile with lnb_bg2 when selected, or
        /// with lnb_bg1 otherwise.
        /// </summary>
        public void SetSelect(bool isOK)
        {
            if (isOK)
            {
                tilePen.isSelect = true;
                foreach (var t in listPen)
                {
                    t.BackColor = MainFrm.GetInstance().lnb_bg2;
                }
            }
            else
            {
                tilePen.isSelect = false;
                foreach (var t in listPen)
                {
                    t.BackColor = MainFrm.GetInstance().lnb_bg1;
                }
            }
            tilePen.RefreshData();
        }

        /// <summary>
        /// Selects the tile at index, deselects the rest and sends the matching pen data to
        /// RightPenDetailPanel. An index outside 0..Count-1 selects nothing, and unless index is -1
        /// every tile's background is also set to lnb_bg2.
        /// </summary>
        public void SetSelectPen(int index)
        {
            for (int i = 0; i < listPen.Count; i++)
            {
                if (i == index)
                {
                    listPen[i].isSelect = true;
                    RightPenDetailPanel.GetInstance().SetData(listPenData[i]);
                }
                else
                {
                    listPen[i].isSelect = false;
                }

                listPen[i].RefreshData();
                if (index != -1)
                {
                    listPen[i].BackColor = MainFrm.GetInstance().lnb_bg2;
                }
            }
        }

        /// <summary>
        /// Finds the pen by mac and selects the first match; with no match nothing changes,
        /// including the current selection.
        /// </summary>
        public void SetSelectPen(string mac)
        {
            for (int i = 0; i < listPenData.Count; i++)
            {
                if (listPenData[i].mac == mac)
                {
                    SetSelectPen(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Creates a tile for the given pen, appends the tile and the data together, lays out again
        /// and highlights the pen section.
        /// </summary>
        public void Add(Models.PeldevioPen penData)
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            // Tile ids continue from 100: the first pen gets 100 and the third gets 102. The id
            // comes from the current count, so numbering restarts after Clear.
            var penTile = new BaseButton(100 + listPenData.Count);
            penTile.Font = MainFrm.GetInstance().c1b;
            penTile.Size = MainFrm.GetInstance().sizeLabel;

            // Falls back to subName and writes it back into penData, so the stored pen data
            // carries the name as well.
            if (penData.profileName == null)
            {
                penData.profileName = penData.subName;
            }
            string tileString = Util.StringTransfer(penData.profileName, 16);

            // Shows the name and battery percent, for example "name ( 80% )"; a battery value of
            // 128 is replaced below by the charging text.
            penTile.label.Text = string.Format("{0} ( {1}% )", tileString, penData.battery);

            if (penData.battery == 128)
            {
                penTile.label.Text = tileString + " ( " + Str.DLG_Charging + " )";
            }

            penTile.label.Font = MainFrm.GetInstance().c1;
            penTile.SetImage(Properties.Resources.ic_connect, Properties.Resources.ic_disconnect);
            penTile.SetTextColor(MainFrm.GetInstance().lnb_f3, MainFrm.GetInstance().lnb_f2);
            penTile.label.Location = new Point(76, 9);
            penTile.icon.Size = new Size(6, 6);
            penTile.icon.Location = new Point(60, 15);

            listPen.Add(penTile);
            listPenData.Add(penData);
            RefreshPanels();
            // SetSelect(true) shades every tile, the new one included, with the section
            // background.
            SetSelect(true);
        }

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
            // LeftPenPanel
            // 
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "LeftPenPanel";
            this.Load += new EventHandler(this.PenPanel_Load);
            this.ResumeLayout(false);
        }
    }


    /// <summary>
    /// RecoPanel
    /// </summary>
    public class LeftRecoPanel : BasePanel
    {
        /// <summary>
        /// Lazy single instance, as for the other sections.
        /// </summary>
        public static LeftRecoPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new LeftRecoPanel();
            }
            return instance;
        }

        private static LeftRecoPanel instance = null;

        private IContainer components = null;

        #region Panel Object

        private BaseButton tileReco;

        #endregion

        private LeftRecoPanel()
        {
            InitializeComponent();

            MouseMove += MainFrm.GetInstance().MainFrm_MouseMove;
            MouseDown += MainFrm.GetInstance().MainFrm_MouseDown;
            MouseUp += MainFrm.GetInstance().MainFrm_MouseUp;
        }

        /// <summary>
        /// Sizes itself to the shared menu size and adds a single RECO tile with id 1.
        /// </summary>
        private void RecoPanel_Load(object sender, EventArgs e)
        {
            Size = MainFrm.GetInstance().sizeMenu;

            tileReco = new BaseButton(1);
            tileReco.SetImage(Properties.Resources.lnb_reco_on, Properties.Resources.lnb_reco_off);
            tileReco.label.Text = "RECO";

            Controls.Add(tileReco);
        }

        public void RefreshPanels()
        {
            tileReco.RefreshData();
        }

        /// <summary>
        /// Sets the tile's selected flag and updates it through RefreshData; nothing else changes.
        /// </summary>
        public void SetSelect(bool isOK)
        {
            if (isOK)
            {
                tileReco.isSelect = true;
            }
            else
            {
                tileReco.isSelect = false;
            }
            RefreshPanels();
        }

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
            // LeftRecoPanel
            // 
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "LeftRecoPanel";
            this.Load += new EventHandler(this.RecoPanel_Load);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// LoginPanel
    /// </summary>
    public class LoginPanel : UserControl
    {
        /// <summary>
        /// Lazy single instance.
        /// </summary>
        public static LoginPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new LoginPanel();
            }
            return instance;
        }

        private static LoginPanel instance = null;

        private IContainer components = null;
        private Label labelLoginTitle;
        private Label labelFirst;
        private Label labelServiceInfo;
        private Label labelCopyright;
        private LinkLabel linkLabelGuest;
        private Panel btnGoogleLogin;
        private Label labelGoogleLogin;
        private PictureBox imgGoogle;
        private PictureBox imgLogo;
        private PictureBox btnClose;

        private LoginPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wires the whole Google button area, meaning the panel, its logo and its label, to one
        /// handler so a click anywhere on it starts sign-in.
        /// </summary>
        private void LoginPanel_Load(object sender, EventArgs e)
        {
            this.Name = "LoginPanel";
            Size = ((Form)MainFrm.GetInstance()).Size;

            btnGoogleLogin.Click += OnGoogleLogin;
            imgGoogle.Click += OnGoogleLogin;
            labelGoogleLogin.Click += OnGoogleLogin;
            linkLabelGuest.Click += OnGuestLogin;

            RefreshPanels();
        }
        
        /// <summary>
        /// Re-applies the language and lays out for MainFrm's current size. Positions are written
        /// against a 900 px tall layout and shifted by deltaY so the block stays vertically
        /// centred.
        /// </summary>
        public void RefreshPanels()
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            Size = ((Form)MainFrm.GetInstance()).Size;

            Size size = ((Form)MainFrm.GetInstance()).Size;
            // Half the difference from 900. A window 800 px tall gives deltaY = 50, so the title
            // lands at y = 230; a window taller than 900 gives a negative value and moves
            // everything down.
            int deltaY = (900 - size.Height) / 2;

            imgLogo.Image = Properties.Resources.logo_img;
            imgLogo.Location = new Point(0, 0);

            labelLoginTitle.Text = Str.LOGIN_LoginTitle;
            labelLoginTitle.Font = MainFrm.GetInstance().largeTitle;
            labelLoginTitle.ForeColor = MainFrm.GetInstance().f2;
            
            Size textSize = TextRenderer.MeasureText(labelLoginTitle.Text, labelLoginTitle.Font);
            labelLoginTitle.Location = new Point((size.Width - textSize.Width) / 2, 280 - deltaY);

            labelFirst.Text = Str.LOGIN_NewGuest;
            labelFirst.Font = MainFrm.GetInstance().c1;
            labelFirst.ForeColor = MainFrm.GetInstance().f3;

            textSize = TextRenderer.MeasureText(labelFirst.Text, labelFirst.Font);

            labelServiceInfo.Text = Str.LOGIN_ServiceInfo;
            labelServiceInfo.Font = MainFrm.GetInstance().c1;
            labelServiceInfo.ForeColor = MainFrm.GetInstance().f4;

            Size servieInfoSize = TextRenderer.MeasureText(labelServiceInfo.Text, labelServiceInfo.Font);

            // Centres labelFirst and labelServiceInfo as one line with a 15 px gap. With a width
            // of 1250 and text widths of 90 and 70: x = (1250 - 90 - 70 - 15) / 2 = 537, and the
            // service label starts 15 px past labelFirst's right edge.
            labelFirst.Location = new Point((size.Width - textSize.Width - servieInfoSize.Width - 15) / 2, 350 - deltaY);
            labelServiceInfo.Location = new Point(labelFirst.Location.X + labelFirst.ClientSize.Width + 15, 350 - deltaY);

            btnGoogleLogin.BorderStyle = BorderStyle.FixedSingle;
            btnGoogleLogin.Size = new Size(280, 45);
            btnGoogleLogin.Location = new Point((size.Width - btnGoogleLogin.Size.Width) / 2, 420 - deltaY);

            // Keeps the close icon 10 px from the top-right corner whatever the width.
            btnClose.Location = new Point(size.Width - btnClose.Size.Width - 10, 10);

            imgGoogle.Image = Properties.Resources.google_logo_1;
            imgGoogle.Location = new Point(53, 3);

            labelGoogleLogin.Text = Str.LOGIN_LoginGoogle;
            textSize = TextRenderer.MeasureText(labelGoogleLogin.Text, labelGoogleLogin.Font);
            labelGoogleLogin.Font = MainFrm.GetInstance().c2;
            labelGoogleLogin.ForeColor = Color.Black;
            // Right-aligns the label 65 px inside the 280 px button and centres it vertically plus
            // 1 px. For a 100x15 label, x = 115 and y = 16.
            labelGoogleLogin.Location = new Point(btnGoogleLogin.Width - 65 - labelGoogleLogin.ClientSize.Width, (btnGoogleLogin.Height - labelGoogleLogin.ClientSize.Height) / 2 + 1);

            linkLabelGuest.Text = Str.LOGIN_LoginGuest;
            linkLabelGuest.Font = MainFrm.GetInstance().c2;
            // Aligns its left edge with the Google button.
            linkLabelGuest.Location = new Point(btnGoogleLogin.Location.X, 480 - deltaY);
            linkLabelGuest.LinkColor = MainFrm.GetInstance().f3;

            labelCopyright.Font = MainFrm.GetInstance().c3b;
            labelCopyright.ForeColor = MainFrm.GetInstance().f3;

            textSize = TextRenderer.MeasureText(labelCopyright.Text, labelCopyright.Font);
            labelCopyright.Location = new Point((size.Width - textSize.Width) / 2, 553 - deltaY);
        }

        /// <summary>
        /// Checks connectivity first and only then starts the session provider's login; when
        /// offline it shows the network-offline message instead.
        /// </summary>
        private void OnGoogleLogin(object sender, EventArgs e)
        {
            if (Util.IsNetworkAvailable(0L))
            {
                InkServer.SessionProvider.GetInstance().Login();
            }
            else
            {
                MainFrm.GetInstance().MessageBoxShow(Str.COMMON_NetworkOffline, MessageBoxButtons.OK, MessageBoxIcon.None);
            }
        }

        private void OnGuestLogin(object sender, EventArgs e)
        {
            MainFrm.GetInstance().GuestLogin();
        }

        /// <summary>
        /// Presses on the panel go to MainFrm's top-panel handler, because this panel covers the
        /// whole form.
        /// </summary>
        private void LoginPanel_MouseDown(object sender, MouseEventArgs e)
        {
            MainFrm.GetInstance().topPanel_MouseDown(sender, e);
        }

        /// <summary>
        /// Closing from the login screen exits through MainFrm.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            MainFrm.GetInstance().Exit();
        }

        private void labelServiceInfo_Click(object sender, EventArgs e)
        {
            Util.ShowURL(Str.NoticeCenter);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the login controls and their click handlers. RefreshPanels later overwrites most
        /// of the texts, fonts and positions set here, but labelCopyright keeps the text it is
        /// given here.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelLoginTitle = new Label();
            this.labelFirst = new Label();
            this.labelServiceInfo = new Label();
            this.labelCopyright = new Label();
            this.linkLabelGuest = new LinkLabel();
            this.btnGoogleLogin = new Panel();
            this.labelGoogleLogin = new Label();
            this.imgGoogle = new PictureBox();
            this.imgLogo = new PictureBox();
            this.btnClose = new PictureBox();
            this.btnGoogleLogin.SuspendLayout();
            ((ISupportInitialize)(this.imgGoogle)).BeginInit();
            ((ISupportInitialize)(this.imgLogo)).BeginInit();
            ((ISupportInitialize)(this.btnClose)).BeginInit();
            this.SuspendLayout();
            // 
            // labelLoginTitle
            // 
            this.labelLoginTitle.AutoSize = true;
            this.labelLoginTitle.Location = new Point(543, 224);
            this.labelLoginTitle.Name = "labelLoginTitle";
            this.labelLoginTitle.Size = new Size(109, 12);
            this.labelLoginTitle.TabIndex = 0;
            this.labelLoginTitle.Text = "nortenix 통합 로그인";
            // 
            // labelFirst
            // 
            this.labelFirst.AutoSize = true;
            this.labelFirst.Location = new Point(496, 272);
            this.labelFirst.Name = "labelFirst";
            this.labelFirst.Size = new Size(87, 12);
            this.labelFirst.TabIndex = 1;
            this.labelFirst.Text = "처음 오셨나요?";
            // 
            // labelServiceInfo
            // 
            this.labelServiceInfo.AutoSize = true;
            this.labelServiceInfo.Cursor = Cursors.Hand;
            this.labelServiceInfo.Location = new Point(629, 272);
            this.labelServiceInfo.Name = "labelServiceInfo";
            this.labelServiceInfo.Size = new Size(69, 12);
            this.labelServiceInfo.TabIndex = 2;
            this.labelServiceInfo.Text = "서비스 안내";
            this.labelServiceInfo.Click += new EventHandler(this.labelServiceInfo_Click);
            // 
            // labelCopyright
            // 
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Location = new Point(375, 516);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new Size(417, 12);
            this.labelCopyright.TabIndex = 2;
            this.labelCopyright.Text = "Copyright © 2020 By MelroVex Convergence Inc. corp. All rights reserved.";
            // 
            // linkLabelGuest
            // 
            this.linkLabelGuest.AutoSize = true;
            this.linkLabelGuest.Location = new Point(397, 473);
            this.linkLabelGuest.Name = "linkLabelGuest";
            this.linkLabelGuest.Size = new Size(78, 12);
            this.linkLabelGuest.TabIndex = 3;
            this.linkLabelGuest.TabStop = true;
            this.linkLabelGuest.Text = "Guest 로그인";
            // 
            // btnGoogleLogin
            // 
            this.btnGoogleLogin.Controls.Add(this.labelGoogleLogin);
            this.btnGoogleLogin.Controls.Add(this.imgGoogle);
            this.btnGoogleLogin.Cursor = Cursors.Hand;
            this.btnGoogleLogin.Location = new Point(420, 343);
            this.btnGoogleLogin.Name = "btnGoogleLogin";
            this.btnGoogleLogin.Size = new Size(280, 45);
            this.btnGoogleLogin.TabIndex = 4;
            // 
            // labelGoogleLogin
            // 
            this.labelGoogleLogin.AutoSize = true;
            this.labelGoogleLogin.Location = new Point(123, 18);
            this.labelGoogleLogin.Name = "labelGoogleLogin";
            this.labelGoogleLogin.Size = new Size(85, 12);
            this.labelGoogleLogin.TabIndex = 7;
            this.labelGoogleLogin.Text = "Google 로그인";
            // 
            // imgGoogle
            // 
            this.imgGoogle.Location = new Point(54, 8);
            this.imgGoogle.Name = "imgGoogle";
            this.imgGoogle.Size = new Size(28, 34);
            this.imgGoogle.TabIndex = 6;
            this.imgGoogle.TabStop = false;
            // 
            // imgLogo
            // 
            this.imgLogo.Location = new Point(25, 16);
            this.imgLogo.Name = "imgLogo";
            this.imgLogo.Size = new Size(268, 92);
            this.imgLogo.TabIndex = 5;
            this.imgLogo.TabStop = false;
            // 
            // btnClose
            // 
            this.btnClose.Image = Properties.Resources.ic_tray_close;
            this.btnClose.Location = new Point(1210, 10);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(30, 30);
            this.btnClose.TabIndex = 6;
            this.btnClose.TabStop = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // LoginPanel
            // 
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.imgLogo);
            this.Controls.Add(this.btnGoogleLogin);
            this.Controls.Add(this.linkLabelGuest);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.labelServiceInfo);
            this.Controls.Add(this.labelFirst);
            this.Controls.Add(this.labelLoginTitle);
            this.Name = "LoginPanel";
            this.Size = new Size(1250, 900);
            this.Load += new EventHandler(this.LoginPanel_Load);
            this.MouseDown += new MouseEventHandler(this.LoginPanel_MouseDown);
            this.btnGoogleLogin.ResumeLayout(false);
            this.btnGoogleLogin.PerformLayout();
            ((ISupportInitialize)(this.imgGoogle)).EndInit();
            ((ISupportInitialize)(this.imgLogo)).EndInit();
            ((ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
