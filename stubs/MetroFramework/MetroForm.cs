// Stand-in for MetroFramework.Forms.MetroForm: a borderless Form (the program draws its own title bar,
// close and minimise buttons). Resizable and Style are kept as set. The forms are laid out in pixels
// for a default font of 7x12 (AutoScaleDimensions); Mono's default font measures taller, so they are
// not scaled (scaled, DlgScan's list covers its buttons).
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework.Forms
{
    public class MetroForm : Form
    {
        public MetroForm()
        {
            FormBorderStyle = FormBorderStyle.None;
        }

        public bool Resizable { get; set; }

        public MetroColorStyle Style { get; set; }

        protected override bool ScaleChildren
        {
            get { return false; }
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
        }
    }
}
