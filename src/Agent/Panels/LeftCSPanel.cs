/*
 * A single shared side panel holding one tile for the customer-service menu entry. The tile is
 * built on Load, with its label taken from Str.SET_FAQ after the current language has been
 * applied. SetSelect and RefreshPanels update the text and the selected look. The panel derives
 * from UserControl directly and forwards mouse events to the main form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MetroFramework.Controls;

using Agent;
using Agent.Properties;

namespace Agent.Panels
{
    public class LeftCSPanel : UserControl
    {
        private static LeftCSPanel instance;

        /// <summary>
        /// Lazily creates the only instance; the constructor is private.
        /// </summary>
        public static LeftCSPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new LeftCSPanel();
            }
            return instance;
        }

        BaseButton tileCS;

        private IContainer components;

        private LeftCSPanel()
        {
            InitializeComponent();
            this.MouseMove += new MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseMove);
            this.MouseDown += new MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseDown);
            this.MouseUp += new MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseUp);
        }

        private void LeftCSPanel_Load(object sender, EventArgs e)
        {
            Size = MainFrm.GetInstance().sizeMenu;

            tileCS = new BaseButton((int)MainFrm.MENU.BTN_CS);
            tileCS.SetImage(Resources.ic_cs_on, Resources.ic_cs_off);
            // Applies the saved language on the current thread before reading Str.SET_FAQ, so the
            // label matches that language.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, System.Threading.Thread.CurrentThread);
            tileCS.label.Text = Str.SET_FAQ;
            // RefreshData is not called here, so the tile shows no icon image until RefreshPanels
            // runs.
            Controls.Add(tileCS);
        }

        /// <summary>
        /// Requires Load to have run first, because tileCS is created there.
        /// </summary>
        public void RefreshPanels()
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, System.Threading.Thread.CurrentThread);
            tileCS.label.Text = Str.SET_FAQ;
            tileCS.RefreshData();
        }

        /// <summary>
        /// Stores the selection on the tile and then refreshes it, so the on or off image and
        /// colours appear at once.
        /// </summary>
        public void SetSelect(bool isOK)
        {
            if (isOK)
            {
                tileCS.isSelect = true;
            }
            else
            {
                tileCS.isSelect = false;
            }
            RefreshPanels();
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
            this.Name = "LeftCSPanel";
            this.Load += new EventHandler(LeftCSPanel_Load);
            this.ResumeLayout(false);
        }
    }
}
