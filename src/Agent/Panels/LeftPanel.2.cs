/*
 * Builds two panels for the left column: a single settings tile and a plain divider strip. Both
 * forward mouse move, down and up to the main form's handlers, so presses and drags on them reach
 * the main form as if made on its own surface. The settings panel creates its tile when the panel
 * loads. RefreshPanels then re-reads the language, the guest flag and the sync state to relabel
 * the tile and show or hide its badge. SetSelect changes the tile's selection and goes through the
 * same refresh.
 */
using Agent.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agent.Panels
{
    public class LeftSettingPanel : BasePanel
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards; the constructor is private,
        /// so GetInstance is the only way to obtain the panel.
        /// </summary>
        private static LeftSettingPanel instance;
        public static LeftSettingPanel GetInstance()
        {
            if (instance == null)
            {
                instance = new LeftSettingPanel();
            }
            return instance;
        }
        private BaseButton tileSetting;
        private IContainer components;
        private LeftSettingPanel()
        {
            InitializeComponent();
            // MainFrm.GetInstance() is called while this panel is built, so the main form must be
            // obtainable by then.
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseUp);

        }

        private void SettingPanel_Load(object sender, EventArgs e)
        {
            tileSetting = new BaseButton(3);
            tileSetting.SetImage(Resources.ic_setting_on, Resources.ic_setting_off);


            // Applies the saved language to the current thread before Str.SET_Settings is read, so
            // the label comes out in that language.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, System.Threading.Thread.CurrentThread);

            tileSetting.label.Text = Str.SET_Settings;

            tileSetting.SetExtra(Resources.ic_error, "", "", 0, 0, true);

            Controls.Add(tileSetting);

            // tileSetting exists only after Load has run, so RefreshPanels and SetSelect depend on
            // the panel having loaded first.
            RefreshPanels();
        }
        public void RefreshPanels()
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, System.Threading.Thread.CurrentThread);
            tileSetting.label.Text = Str.SET_Settings;
            // Guests never see the badge; for other users it shows only when syncState is exactly
            // 100, and any other value hides it.
            if (Settings.GetInstance().isGuest)
            {
                tileSetting.SetExtraVisible(false);
            }
            else
            {
                tileSetting.SetExtraVisible(Settings.GetInstance().syncState == 100);
            }


            tileSetting.RefreshData();
        }

        public void SetSelect(bool isOK)
        {
            if (isOK == true)
            {
                tileSetting.isSelect = true;
            }
            else
            {
                tileSetting.isSelect = false;
            }
            // The refresh ends in RefreshData, so the tile picks up the new isSelect value
            // together with the current label and badge state.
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LeftSettingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LeftSettingPanel";
            this.Load += new System.EventHandler(this.SettingPanel_Load);
            this.ResumeLayout(false);

        }

        #endregion

    }

    public class SpliterPanel : BasePanel
    {
        private IContainer components;
        public SpliterPanel()
        {
            InitializeComponent();
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(MainFrm.GetInstance().MainFrm_MouseUp);
        }

        /// <summary>
        /// Colour and size are read from the main form once, at load; later changes to lnb_bg2 or
        /// sizeSplit are not re-read by this panel.
        /// </summary>
        private void SpliterPanel_Load(object sender, EventArgs e)
        {
            BackColor = MainFrm.GetInstance().lnb_bg2;
            Size = MainFrm.GetInstance().sizeSplit;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SpliterPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SpliterPanel";
            this.Load += new System.EventHandler(this.SpliterPanel_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
