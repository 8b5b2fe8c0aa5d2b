// Stand-in for MetroFramework.Controls.MetroCheckBox and MetroToggle: a CheckBox, and a CheckBox drawn as an
// on/off switch. The BackColor/ForeColor the program sets show only when UseCustomBackColor/UseCustomForeColor is on.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework.Controls
{
    public class MetroCheckBox : CheckBox
    {
        private bool useCustomBackColor;
        private bool useCustomForeColor;

        public MetroCheckBoxSize FontSize { get; set; }

        public bool UseSelectable { get; set; }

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

    public class MetroToggle : MetroCheckBox
    {
        private static readonly Size switchSize = new Size(50, 17);

        public override Size GetPreferredSize(Size proposedSize)
        {
            return switchSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle track = new Rectangle(0, (Height - switchSize.Height) / 2, switchSize.Width - 1, switchSize.Height - 1);
            Color trackColor = !Enabled ? MetroColors.Border : (Checked ? MetroColors.Accent : Color.Gray);
            using (SolidBrush brush = new SolidBrush(trackColor))
            {
                e.Graphics.FillRectangle(brush, track);
            }

            // The knob sits at the right end when on, at the left end when off.
            int knobWidth = 12;
            Rectangle knob = new Rectangle(Checked ? track.Right - knobWidth : track.Left, track.Top, knobWidth, track.Height + 1);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(51, 51, 51)))
            {
                e.Graphics.FillRectangle(brush, knob);
            }
        }
    }
}
