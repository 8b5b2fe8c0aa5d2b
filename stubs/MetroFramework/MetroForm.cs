// Stand-in for MetroFramework.Forms.MetroForm: a borderless Form (the program draws its own title bar,
// close and minimise buttons). Resizable and Style are kept as set.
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
    }
}
