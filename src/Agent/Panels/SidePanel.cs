/*
 * Provides a 300x10 side strip whose background switches between lnb_bg1 and lnb_bg2 through
 * SetSelect. It forwards its mouse move, down and up events to MainFrm's handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agent.Panels
{
    public partial class SidePanel : UserControl
    {
        public SidePanel()
        {
            InitializeComponent();

            this.MouseMove += MainFrm.GetInstance().MainFrm_MouseMove;
            this.MouseDown += MainFrm.GetInstance().MainFrm_MouseDown;
            this.MouseUp += MainFrm.GetInstance().MainFrm_MouseUp;
        }

        private void SidePanel_Load(object sender, EventArgs e)
        {
            this.BackColor = MainFrm.GetInstance().lnb_bg1;
            // The size is set in Load, so any size set before loading is replaced with 300x10.
            this.Size = new Size(300, 10);
        }

        public void SetSelect(bool isSet)
        {
            if(isSet)
            {
                this.BackColor = MainFrm.GetInstance().lnb_bg2;
            }
            else
            {
                this.BackColor = MainFrm.GetInstance().lnb_bg1;
            }
        }
    }
}
