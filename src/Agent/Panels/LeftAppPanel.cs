/*
 * A single shared side panel with a "Quick Access" heading and a stack of app tiles beneath it.
 * The tiles are built when the control loads. AddApp creates each BaseButton and adds it to
 * listTileApps and Controls. RefreshPanels then stacks the tiles under the heading and resizes the
 * panel to fit them. Mouse events on the panel are forwarded to the main form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using MetroFramework.Controls;

using Agent;
using Agent.Properties;

namespace Agent.Panels
{
    public class LeftAppPanel : BasePanel
    {
        private static LeftAppPanel instance;

        /// <summary>
        /// Lazily creates the single instance on first call; the constructor is private, so this is
        /// the only way to get one.
        /// </summary>
        public static LeftAppPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new LeftAppPanel();
            }
            return instance;
        }

        public List<BaseButton> listTileApps = new List<BaseButton>();

        private IContainer components;

        private LeftAppPanel()
        {
            InitializeComponent();
            // Forwards mouse move, down and up on the panel to the main form's own handlers.
            this.MouseMove += new MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseMove);
            this.MouseDown += new MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseDown);
            this.MouseUp += new MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseUp);
        }

        Label labelQuickAccess = null;

        private void AppPanel_Load(object sender, EventArgs e)
        {
            Size = MainFrm.GetInstance().sizeMenu;
            labelQuickAccess = new Label() { Text = "Quick Access", Location = new Point(20, 0), Size = new Size(300, 25), Font = MainFrm.GetInstance().c2, ForeColor = MainFrm.GetInstance().lnb_f4 };
            Controls.Add(labelQuickAccess);

            AddApp("InkLink", Resources.logo_ink_on, Resources.logo_ink_off, MainFrm.MENU.BTN_INKLINK);
            RefreshPanels();
        }

        /// <summary>
        /// Needs Load to have run, because it reads the heading label's height. For example, a
        /// 25-pixel heading, one tile and a menu height of 40 put the tile at y 25 and make the
        /// panel 65 tall.
        /// </summary>
        public void RefreshPanels()
        {
            int y = 0;
            y += labelQuickAccess.Size.Height;

            Size size = MainFrm.GetInstance().sizeMenu;

            foreach (BaseButton tile in listTileApps)
            {
                tile.Location = new Point(0, y);
                y += size.Height;
            }
            Size = new Size(Size.Width, y);
        }

        /// <summary>
        /// The tile is not positioned here; RefreshPanels must be called afterwards to place it.
        /// </summary>
        public void AddApp(string appName, Bitmap iconOn, Bitmap iconOff, MainFrm.MENU appIndex)
        {
            BaseButton tile = new BaseButton((int)appIndex);
            tile.SetTextColor(MainFrm.GetInstance().bg2, MainFrm.GetInstance().lnb_f2);
            tile.SetImage(iconOn, iconOff);
            // Both states use the same background, so selection shows only through the icon and
            // the text colour.
            tile.SetBackColor(MainFrm.GetInstance().lnb_bg1, MainFrm.GetInstance().lnb_bg1);

            if (appName == "InkLink")
            {
                tile.SetExtra(Resources.ic_questionmark, "https://docs.example/pen-manager/help/inklink", "https://docs.example/pen-manager-support/help/inklink", 0, -1, true);
                tile.SetToolTip("InkLink", "InkLink 도움말", "InkLink Guide");
            }

            // The text is set before RefreshData so that the extra icon is placed after the real
            // label width.
            tile.label.Text = appName;
            tile.RefreshData();
            listTileApps.Add(tile);
            Controls.Add(tile);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "LeftAppPanel";
            this.Load += new EventHandler(AppPanel_Load);
            this.ResumeLayout(false);
        }
    }
}
