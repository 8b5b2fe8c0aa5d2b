/*
 * A base user control for the side panels that sets the main form's menu background and a 350x40
 * default size, with custom back and fore colours turned on.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MetroFramework.Controls;

namespace Agent.Panels
{
    public class BasePanel : MetroUserControl
    {
        private IContainer components;

        public BasePanel()
        {
            InitializeComponent();
            BackColor = MainFrm.GetInstance().lnb_bg1;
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
            this.Name = "BasePanel";
            this.Size = new Size(350, 40);
            this.UseCustomBackColor = true;
            this.UseCustomForeColor = true;
            this.ResumeLayout(false);
        }
    }
}
