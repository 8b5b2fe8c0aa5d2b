namespace Agent
{
    partial class MainFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                fonts.Dispose();
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pointerBold);
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pointerRegular);
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFrm));
            this.menuPanel = new MetroFramework.Controls.MetroPanel();
            this.viewPanel = new MetroFramework.Controls.MetroPanel();
            this.progressSpinner = new MetroFramework.Controls.MetroProgressSpinner();
            this.cbAccount = new MetroFramework.Controls.MetroComboBox();
            this.topPanel = new MetroFramework.Controls.MetroPanel();
            this.btnMinimize = new System.Windows.Forms.PictureBox();
            this.btnClose = new System.Windows.Forms.PictureBox();
            this.viewPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnMinimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.SuspendLayout();
            // 
            // menuPanel
            // 
            this.menuPanel.BackColor = System.Drawing.Color.Teal;
            this.menuPanel.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.menuPanel.HorizontalScrollbarBarColor = true;
            this.menuPanel.HorizontalScrollbarHighlightOnWheel = false;
            this.menuPanel.HorizontalScrollbarSize = 10;
            this.menuPanel.Location = new System.Drawing.Point(0, 0);
            this.menuPanel.Name = "menuPanel";
            this.menuPanel.Size = new System.Drawing.Size(300, 950);
            this.menuPanel.TabIndex = 2;
            this.menuPanel.Theme = MetroFramework.MetroThemeStyle.Light;
            this.menuPanel.UseCustomBackColor = true;
            this.menuPanel.UseCustomForeColor = true;
            this.menuPanel.VerticalScrollbarBarColor = true;
            this.menuPanel.VerticalScrollbarHighlightOnWheel = false;
            this.menuPanel.VerticalScrollbarSize = 11;
            // 
            // viewPanel
            // 
            this.viewPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.viewPanel.Controls.Add(this.progressSpinner);
            this.viewPanel.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.viewPanel.HorizontalScrollbarBarColor = true;
            this.viewPanel.HorizontalScrollbarHighlightOnWheel = false;
            this.viewPanel.HorizontalScrollbarSize = 10;
            this.viewPanel.Location = new System.Drawing.Point(300, 95);
            this.viewPanel.Name = "viewPanel";
            this.viewPanel.Size = new System.Drawing.Size(900, 819);
            this.viewPanel.TabIndex = 3;
            this.viewPanel.Theme = MetroFramework.MetroThemeStyle.Light;
            this.viewPanel.UseCustomBackColor = true;
            this.viewPanel.UseCustomForeColor = true;
            this.viewPanel.VerticalScrollbarBarColor = true;
            this.viewPanel.VerticalScrollbarHighlightOnWheel = false;
            this.viewPanel.VerticalScrollbarSize = 11;
            // 
            // progressSpinner
            // 
            this.progressSpinner.Location = new System.Drawing.Point(263, 312);
            this.progressSpinner.Maximum = 100;
            this.progressSpinner.Name = "progressSpinner";
            this.progressSpinner.Size = new System.Drawing.Size(70, 70);
            this.progressSpinner.TabIndex = 2;
            this.progressSpinner.TabStop = false;
            this.progressSpinner.UseSelectable = true;
            this.progressSpinner.Value = 30;
            // 
            // cbAccount
            // 
            this.cbAccount.FormattingEnabled = true;
            this.cbAccount.ItemHeight = 23;
            this.cbAccount.Location = new System.Drawing.Point(660, 65);
            this.cbAccount.Name = "cbAccount";
            this.cbAccount.Size = new System.Drawing.Size(200, 29);
            this.cbAccount.TabIndex = 2;
            this.cbAccount.UseSelectable = true;
            this.cbAccount.SelectedIndexChanged += new System.EventHandler(this.cbAccount_SelectedIndexChanged);
            this.cbAccount.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.cbAccount_MouseWheel);
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.btnMinimize);
            this.topPanel.Controls.Add(this.btnClose);
            this.topPanel.Controls.Add(this.cbAccount);
            this.topPanel.HorizontalScrollbarBarColor = true;
            this.topPanel.HorizontalScrollbarHighlightOnWheel = false;
            this.topPanel.HorizontalScrollbarSize = 10;
            this.topPanel.Location = new System.Drawing.Point(300, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(900, 95);
            this.topPanel.TabIndex = 4;
            this.topPanel.UseCustomBackColor = true;
            this.topPanel.VerticalScrollbarBarColor = true;
            this.topPanel.VerticalScrollbarHighlightOnWheel = false;
            this.topPanel.VerticalScrollbarSize = 10;
            this.topPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.topPanel_MouseDown);
            // 
            // btnMinimize
            // 
            this.btnMinimize.Image = global::Agent.Properties.Resources.ic_tray_mini;
            this.btnMinimize.Location = new System.Drawing.Point(820, 10);
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.Size = new System.Drawing.Size(30, 30);
            this.btnMinimize.TabIndex = 3;
            this.btnMinimize.TabStop = false;
            this.btnMinimize.Click += new System.EventHandler(this.btnMinimize_Click);
            // 
            // btnClose
            // 
            this.btnClose.Image = global::Agent.Properties.Resources.ic_tray_close;
            this.btnClose.Location = new System.Drawing.Point(860, 10);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(30, 30);
            this.btnClose.TabIndex = 3;
            this.btnClose.TabStop = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // MainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 950);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.viewPanel);
            this.Controls.Add(this.menuPanel);
            this.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainFrm";
            this.Padding = new System.Windows.Forms.Padding(23, 60, 23, 20);
            this.Style = MetroFramework.MetroColorStyle.White;
            this.Text = "Pen Manager";
            this.Load += new System.EventHandler(this.MainFrm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainFrm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFrm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainFrm_MouseUp);
            this.Resize += new System.EventHandler(this.MainFrm_Resize);
            this.viewPanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnMinimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private MetroFramework.Controls.MetroPanel menuPanel;
        private MetroFramework.Controls.MetroPanel viewPanel;
        private MetroFramework.Controls.MetroComboBox cbAccount;
        private MetroFramework.Controls.MetroPanel topPanel;
        private System.Windows.Forms.PictureBox btnMinimize;
        private System.Windows.Forms.PictureBox btnClose;
        private MetroFramework.Controls.MetroProgressSpinner progressSpinner;
    }
}
