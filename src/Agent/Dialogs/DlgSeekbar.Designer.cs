using System;

namespace Agent.Dialogs
{
    partial class DlgSeekbar
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgSeekbar));
            this.trackBar = new MetroFramework.Controls.MetroTrackBar();
            this.labelCurrent = new System.Windows.Forms.Label();
            this.labelLength = new System.Windows.Forms.Label();
            this.imgPlayPause = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.imgPlayPause)).BeginInit();
            this.SuspendLayout();
            // 
            // trackBar
            // 
            this.trackBar.BackColor = System.Drawing.Color.Transparent;
            this.trackBar.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.trackBar.Location = new System.Drawing.Point(20, 25);
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(510, 20);
            this.trackBar.TabIndex = 0;
            this.trackBar.ValueChanged += new System.EventHandler(this.trackBar_ValueChanged);
            // 
            // labelCurrent
            // 
            this.labelCurrent.AutoSize = true;
            this.labelCurrent.Location = new System.Drawing.Point(16, 45);
            this.labelCurrent.Name = "labelCurrent";
            this.labelCurrent.Size = new System.Drawing.Size(33, 12);
            this.labelCurrent.TabIndex = 1;
            this.labelCurrent.Text = "00:00";
            // 
            // labelLength
            // 
            this.labelLength.AutoSize = true;
            this.labelLength.Location = new System.Drawing.Point(479, 45);
            this.labelLength.Name = "labelLength";
            this.labelLength.Size = new System.Drawing.Size(33, 12);
            this.labelLength.TabIndex = 1;
            this.labelLength.Text = "39:25";
            // 
            // imgPlayPause
            // 
            this.imgPlayPause.Location = new System.Drawing.Point(263, 70);
            this.imgPlayPause.Name = "imgPlayPause";
            this.imgPlayPause.Size = new System.Drawing.Size(29, 33);
            this.imgPlayPause.TabIndex = 2;
            this.imgPlayPause.TabStop = false;
            // 
            // DlgSeekbar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(550, 123);
            this.Controls.Add(this.imgPlayPause);
            this.Controls.Add(this.labelLength);
            this.Controls.Add(this.labelCurrent);
            this.Controls.Add(this.trackBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSeekbar";
            this.Resizable = false;
            this.Style = MetroFramework.MetroColorStyle.White;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgSeekbar_FormClosed);
            this.Load += new System.EventHandler(this.DlgSeekbar_Load);
            ((System.ComponentModel.ISupportInitialize)(this.imgPlayPause)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MetroFramework.Controls.MetroTrackBar trackBar;
        private System.Windows.Forms.Label labelCurrent;
        private System.Windows.Forms.Label labelLength;
        private System.Windows.Forms.PictureBox imgPlayPause;
    }
}
