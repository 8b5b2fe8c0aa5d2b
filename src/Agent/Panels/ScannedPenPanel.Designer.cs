namespace Agent.Panels
{
    partial class ScannedPenPanel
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
            this.SuspendLayout();
            // 
            // ScannedPenPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ScannedPenPanel";
            this.Size = new System.Drawing.Size(718, 44);
            this.Load += new System.EventHandler(this.ScannedPenPanel_Load);
            this.ResumeLayout(false);
        }
    }
}
