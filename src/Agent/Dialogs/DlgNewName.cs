/*
 * Asks for a new name, starting from the caller's current one, and hands it back through the
 * public newName field when the dialog ends with DialogResult.OK. The OK button and the Enter key
 * both go through OKProcess, which trims the text and accepts only 1 to 24 characters. Rejected
 * input clears the box and shows the error label while the dialog stays open. Leading spaces are
 * stripped as the user types.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Agent.Properties;
using static Agent.Util;
using System.Drawing;

namespace Agent.Dialogs
{
    public partial class DlgNewName : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Set only when input is accepted; after a cancel it keeps its earlier value.
        /// </summary>
        public string newName;
        public DlgNewName(string initialName)
        {
            InitializeComponent();
            this.tbNewName.Text = initialName;
            // Runs before Load, which reads the Str texts.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
            this.Icon = Properties.Resources.logo;
        }

        private void NewName_Load(object sender, EventArgs e)
        {
            labelNewName.Text = Str.PEN_SetName;
            btnOK.Text = Str.OK;
            // Focusing the box and selecting all of it lets typing replace the seeded name at
            // once.
            ActiveControl = tbNewName;
            tbNewName.SelectAll();

            // Fonsts & color
            labelNewName.AutoSize = true;
            labelErrorMsg.AutoSize = true;

            labelNewName.Font = MainFrm.GetInstance().title;
            labelErrorMsg.Font = MainFrm.GetInstance().c2;
            btnOK.Font = MainFrm.GetInstance().c1;

            labelNewName.ForeColor = MainFrm.GetInstance().f1;
            labelErrorMsg.ForeColor = MainFrm.GetInstance().r1;
            btnOK.ForeColor = MainFrm.GetInstance().bg2;

            // warning message : not displayed
            labelErrorMsg.Visible = false;
            labelErrorMsg.Location = new Point(40, 152);

            btnOK.Location = new Point(240, 198);

            tbNewName.ForeColor = MainFrm.GetInstance().f1;

            Util.SetBtnOption(ref btnOK, Util.BUTTON_SIZE.MEDIUM, 0);
        }

        private void tbNewName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                OKProcess();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            OKProcess();
        }

        private void OKProcess()
        {
            // Example: "  Pen A " becomes "Pen A" (5 characters) and is accepted; an empty or
            // 25-character name is rejected.
            tbNewName.Text = tbNewName.Text.Trim();

            // 이름 길이 체크
            if (tbNewName.Text == "" || tbNewName.Text.Length > 24)
            {
                tbNewName.Text = "";
                labelErrorMsg.Visible = true;
                labelErrorMsg.Text = Str.DLG_NewNameError;
            }
            else
            {
                newName = tbNewName.Text;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void tbNewName_TextChanged(object sender, EventArgs e)
        {
            // Assigning Text raises TextChanged again, but the second pass finds nothing left to
            // trim, so the recursion stops there.
            this.tbNewName.Text = this.tbNewName.Text.TrimStart();
        }
    }
}
