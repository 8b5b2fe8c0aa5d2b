// Stand-in for MetroFramework.Controls.MetroPanel and MetroUserControl: a Panel and a UserControl that show
// the BackColor/ForeColor the program sets only when UseCustomBackColor/UseCustomForeColor is on.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework.Controls
{
    public class MetroPanel : Panel
    {
        private bool useCustomBackColor;
        private bool useCustomForeColor;

        public MetroThemeStyle Theme { get; set; }

        public bool HorizontalScrollbar { get; set; }
        public bool HorizontalScrollbarBarColor { get; set; }
        public bool HorizontalScrollbarHighlightOnWheel { get; set; }
        public int HorizontalScrollbarSize { get; set; }

        public bool VerticalScrollbar { get; set; }
        public bool VerticalScrollbarBarColor { get; set; }
        public bool VerticalScrollbarHighlightOnWheel { get; set; }
        public int VerticalScrollbarSize { get; set; }

        public bool UseCustomBackColor
        {
            get { return useCustomBackColor; }
            set { useCustomBackColor = value; OnBackColorChanged(EventArgs.Empty); Invalidate(true); }
        }

        public bool UseCustomForeColor
        {
            get { return useCustomForeColor; }
            set { useCustomForeColor = value; OnForeColorChanged(EventArgs.Empty); Invalidate(true); }
        }

        public override Color BackColor
        {
            get { return useCustomBackColor ? base.BackColor : MetroColors.Back; }
            set { base.BackColor = value; }
        }

        public override Color ForeColor
        {
            get { return useCustomForeColor ? base.ForeColor : MetroColors.Fore; }
            set { base.ForeColor = value; }
        }
    }

    public class MetroUserControl : UserControl
    {
        private bool useCustomBackColor;
        private bool useCustomForeColor;

        public bool UseCustomBackColor
        {
            get { return useCustomBackColor; }
            set { useCustomBackColor = value; OnBackColorChanged(EventArgs.Empty); Invalidate(true); }
        }

        public bool UseCustomForeColor
        {
            get { return useCustomForeColor; }
            set { useCustomForeColor = value; OnForeColorChanged(EventArgs.Empty); Invalidate(true); }
        }

        public override Color BackColor
        {
            get { return useCustomBackColor ? base.BackColor : MetroColors.Back; }
            set { base.BackColor = value; }
        }

        public override Color ForeColor
        {
            get { return useCustomForeColor ? base.ForeColor : MetroColors.Fore; }
            set { base.ForeColor = value; }
        }
    }
}
