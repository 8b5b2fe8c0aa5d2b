/*
 * Shows a borderless, topmost message window with a drop shadow that can close itself after a
 * delay. The constructor sets the label text and starts a WinForms timer whose interval is the
 * timeout in milliseconds. The first tick stops the timer and closes the form. When modaless is
 * true, the form is shown right away, and pending messages are pumped so it paints before the
 * caller continues.
 */
using System;
using System.Windows.Forms;

namespace Agent.Dialogs
{
    public partial class ToastMessage : Form
    {
        Timer timer;

        public ToastMessage(String msg, int timeout, bool modaless = true)
        {
            InitializeComponent();

            Initialize();

            label_msg.Text = msg;

            // A timeout of -1 creates no timer, so the window stays open until it is closed some
            // other way.
            if (timeout != -1)
            {
                timer = new Timer();
                timer.Interval = timeout;
                timer.Tick += OnTimer;
                timer.Start();
            }

            if (modaless)
            {
                Show();
                Application.DoEvents();
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x00020000;    //WS_CLASSDROPSHADOW

                return cp;
            }
        }

        void OnTimer(object sender, EventArgs e)
        {
            timer.Stop();
            Close();
        }

        void Initialize()
        {
            this.SuspendLayout();
            this.Name = "ToastMessage";
            this.ResumeLayout(false);
        }
    }
}
