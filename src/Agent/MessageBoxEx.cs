using System;
using System.Windows.Forms;

namespace Agent
{
    /// <summary>
    /// MessageBox that may be called from any thread: with an owner control on another thread the
    /// box is shown on the owner's thread, so it stays modal to it.
    /// </summary>
    public static class MessageBoxEx
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            return Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Control control = owner as Control;
            if (control != null && control.InvokeRequired)
            {
                return (DialogResult)control.Invoke(new Func<DialogResult>(() => MessageBox.Show(owner, text, caption, buttons, icon)));
            }
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
