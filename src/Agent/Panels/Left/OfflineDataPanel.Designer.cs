namespace Agent.Panels.Left
{
    partial class OfflineDataPanel
    {
        private System.ComponentModel.IContainer components = null;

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
            this.cbDown = new MetroFramework.Controls.MetroCheckBox();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.labelNoteName = new System.Windows.Forms.Label();
            this.labelTotalPages = new System.Windows.Forms.Label();
            this.spinner = new MetroFramework.Controls.MetroProgressSpinner();
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).BeginInit();
            this.SuspendLayout();
            // 
            // cbDown
            // 
            this.cbDown.AutoSize = true;
            this.cbDown.Location = new System.Drawing.Point(15, 13);
            this.cbDown.Name = "cbDown";
            this.cbDown.Size = new System.Drawing.Size(26, 15);
            this.cbDown.TabIndex = 0;
            this.cbDown.Text = " ";
            this.cbDown.UseCustomBackColor = true;
            this.cbDown.UseSelectable = true;
            // 
            // picTitle
            // 
            this.picTitle.Location = new System.Drawing.Point(56, 5);
            this.picTitle.Name = "picTitle";
            this.picTitle.Size = new System.Drawing.Size(45, 30);
            this.picTitle.TabIndex = 1;
            this.picTitle.TabStop = false;
            // 
            // labelNoteName
            // 
            this.labelNoteName.AutoSize = true;
            this.labelNoteName.Location = new System.Drawing.Point(136, 14);
            this.labelNoteName.Name = "labelNoteName";
            this.labelNoteName.Size = new System.Drawing.Size(141, 12);
            this.labelNoteName.TabIndex = 2;
            this.labelNoteName.Text = "N College noteboook_01";
            // 
            // labelTotalPages
            // 
            this.labelTotalPages.AutoSize = true;
            this.labelTotalPages.Location = new System.Drawing.Point(283, 14);
            this.labelTotalPages.Name = "labelTotalPages";
            this.labelTotalPages.Size = new System.Drawing.Size(61, 12);
            this.labelTotalPages.TabIndex = 2;
            this.labelTotalPages.Text = " 10 페이지";
            // 
            // spinner
            // 
            this.spinner.Location = new System.Drawing.Point(422, 5);
            this.spinner.Maximum = 100;
            this.spinner.Name = "spinner";
            this.spinner.Size = new System.Drawing.Size(30, 30);
            this.spinner.TabIndex = 3;
            this.spinner.UseCustomBackColor = true;
            this.spinner.UseSelectable = true;
            // 
            // OfflineDataPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.spinner);
            this.Controls.Add(this.labelTotalPages);
            this.Controls.Add(this.labelNoteName);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.cbDown);
            this.Name = "OfflineDataPanel";
            this.Size = new System.Drawing.Size(470, 40);
            this.Load += new System.EventHandler(this.OfflineDataPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private MetroFramework.Controls.MetroCheckBox cbDown;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.Label labelNoteName;
        private System.Windows.Forms.Label labelTotalPages;
        private MetroFramework.Controls.MetroProgressSpinner spinner;
    }
}
