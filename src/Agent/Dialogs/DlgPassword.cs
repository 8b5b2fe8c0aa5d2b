/*
 * Collects a four-digit numeric password in a fixed-size MetroForm, either checking it through the
 * parent PeldevioPen (INPUT mode) or walking a change flow (CHANGE mode). Keystrokes pass through
 * tbPassword_KeyPress, and both Enter and the OK button run OKProcess, which checks the text and,
 * in CHANGE mode, advances changeStep from old password to new password to confirmation. Results
 * are left in oldPassword and newPassword for the caller. Every closing path calls Clear before
 * Close and sets DialogResult: OK on success, on a failed EnterPassword call, or on CloseForm;
 * Cancel from the close button or at a retry count of ten.
 */
using Agent.Models;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agent.Dialogs
{
    public partial class DlgPassword : MetroForm
    {
        /// <summary>
        /// Source of the current password compared in CHANGE mode and of EnterPassword used in
        /// INPUT mode.
        /// </summary>
        private PeldevioPen parent;

        /// <summary>
        /// Stored by SetResetCount but not read anywhere in this class.
        /// </summary>
        private int resetCount;
        /// <summary>
        /// Set by the caller through SetRetryCount; SetErrorMode shows it in the error text and
        /// closes the dialog when it equals 10.
        /// </summary>
        private int retryCount;

        public MODE formMode;

        public String oldPassword;
        public String newPassword;

        /// <summary>
        /// Position in the change flow: 0 checks the old password, 1 takes the new one, and 2
        /// confirms it. The field starts at 0 unless DlgPassword_Load skips ahead.
        /// </summary>
        private int changeStep;

        public enum MODE { INPUT, CHANGE };

        public DlgPassword(PeldevioPen parent, MODE mode = MODE.INPUT)
        {
            InitializeComponent();

            resetCount = 0;
            retryCount = 0;
            this.parent = parent;
            this.Icon = Properties.Resources.logo;
            tbPassword.WaterMark = Str.DLG_PasswordEnter4;
            tbPassword.UseCustomForeColor = true;
            tbPassword.WaterMarkColor = MainFrm.GetInstance().lnb_f2;
            tbPassword.WaterMarkFont = MainFrm.GetInstance().h2;

            // Replaces the designer's 32767 limit, so the box holds at most four characters.
            tbPassword.MaxLength = 4;

            formMode = mode;

            // Applies the language from Settings to the current thread before the form reads any
            // Str text.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, System.Threading.Thread.CurrentThread);
        }

        private void DlgPassword_Load(object sender, EventArgs e)
        {
            if (formMode == MODE.INPUT)
            {
                labelPasswordTitle.Text = Str.PEN_PasswordTitle;
            }
            else
            {
                // With no existing password there is nothing to verify, so the flow starts at step
                // 1 and asks for the new password directly.
                if (parent.password == "")
                {
                    changeStep = 1;
                    labelPasswordTitle.Text = Str.DLG_ChangePasswordTitle2;
                }
                else
                {
                    labelPasswordTitle.Text = Str.DLG_ChangePasswordTitle1;
                }
            }

            tbPassword.WaterMark = Str.DLG_PasswordEnter4;
            ActiveControl = tbPassword;

            labelPasswordTitle.AutoSize = true;
            labelErrorMsg.AutoSize = true;

            labelPasswordTitle.Font = MainFrm.GetInstance().title;
            labelErrorMsg.Font = MainFrm.GetInstance().c2;

			btnOK.Font = MainFrm.GetInstance().c1;
			
            labelPasswordTitle.ForeColor = MainFrm.GetInstance().f1;
            labelErrorMsg.ForeColor = MainFrm.GetInstance().r1;
            btnOK.ForeColor = MainFrm.GetInstance().bg2;

            labelErrorMsg.Visible = false;

            // Fixed positions here override the designer layout set in InitializeComponent.
            labelErrorMsg.Location = new Point(34, 152);
            btnOK.Location = new Point(240, 198);

            tbPassword.ForeColor = MainFrm.GetInstance().f1;

            btnOK.Text = Str.OK;


            Util.SetBtnOption(ref btnOK, Util.BUTTON_SIZE.MEDIUM, 0);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            OKProcess();
            // Returns focus to the text box after the click so the next entry can be typed at
            // once.
            ActiveControl = tbPassword;
        }

        private void OKProcess()
        {
            if (formMode == MODE.INPUT)
            {
                if (tbPassword.Text == "")
                {
                    labelErrorMsg.Text = Str.DLG_PasswordErrorEmpty;
                    labelErrorMsg.Visible = true;
                    return;
                }
                else if (tbPassword.Text.Length != 4)
                {
                    labelErrorMsg.Text = Str.DLG_PasswordError4;
                    labelErrorMsg.Visible = true;
                    return;
                }

                // When EnterPassword succeeds the dialog stays open here; only a false result ends
                // it, and that path still closes with OK.
                if (parent.EnterPassword(tbPassword.Text) == false)
                {
                    MainFrm.GetInstance().MessageBoxShow(Str.DLG_Disconnected, MessageBoxButtons.OK);
                    this.DialogResult = DialogResult.OK;
                    Clear();
                    Close();
                    return;
                }
            }
            else
            {
                switch (changeStep)
                {
                    case 0:
                        if (tbPassword.Text == "")
                        {
                            labelErrorMsg.Visible = true;
                            labelErrorMsg.Text = Str.DLG_PasswordErrorEmpty;
                            return;
                        }
                        else if (tbPassword.Text.Length != 4)
                        {
                            labelErrorMsg.Visible = true;
                            labelErrorMsg.Text = Str.DLG_PasswordError4;
                            return;
                        }

                        // A wrong old password clears the box so the user retypes all four digits.
                        if (parent.password != tbPassword.Text)
                        {
                            tbPassword.Text = "";
                            labelErrorMsg.Visible = true;
                            labelErrorMsg.Text = Str.DLG_ChangePasswordOld;
                            return;
                        }

                        labelErrorMsg.Visible = false;

                        oldPassword = tbPassword.Text;
                        changeStep = 1;
                        labelPasswordTitle.Text = Str.DLG_ChangePasswordTitle2;
                        tbPassword.Text = "";
                        ActiveControl = tbPassword;
                        break;
                    case 1:
                        if (tbPassword.Text == "")
                        {
                            // An empty entry at step 1 asks whether to go without a password. Yes
                            // sets newPassword to empty and closes with OK, while No keeps the
                            // dialog at step 1.
                            if (MainFrm.GetInstance().MessageBoxShow(Str.DLG_UseNoPassword, MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                newPassword = "";
                                this.DialogResult = DialogResult.OK;
                                Clear();
                                Close();
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            // "0000" is rejected before the length check, so it gets its own
                            // message even though it has four digits. For example, "123" fails the
                            // length check, while "1234" is stored and moves the flow to step 2.
                            if (tbPassword.Text == "0000")
                            {
                                tbPassword.Text = "";
                                labelErrorMsg.Visible = true;
                                labelErrorMsg.Text = Str.DLG_ChangePasswordError0000;
                                return;
                            }
                            else if (tbPassword.Text.Length != 4)
                            {
                                tbPassword.Text = "";
                                labelErrorMsg.Visible = true;
                                labelErrorMsg.Text = Str.DLG_PasswordError4;
                                return;
                            }
                        }

                        labelErrorMsg.Visible = false;
                        newPassword = tbPassword.Text;
                        changeStep = 2;
                        labelPasswordTitle.Text = Str.DLG_ChangePasswordTitle3;
                        tbPassword.Text = "";
                        ActiveControl = tbPassword;
                        break;
                    case 2:
                        if (tbPassword.Text == "")
                        {
                            labelErrorMsg.Visible = true;
                            labelErrorMsg.Text = Str.DLG_PasswordErrorEmpty;
                            return;
                        }
                        else if (tbPassword.Text.Length != 4)
                        {
                            labelErrorMsg.Visible = true;
                            labelErrorMsg.Text = Str.DLG_PasswordError4;
                            return;
                        }

                        // A mismatched confirmation sends the flow back to step 1, so the user
                        // must enter the new password again and then confirm it again.
                        if (newPassword != tbPassword.Text)
                        {
                            tbPassword.Text = "";
                            labelErrorMsg.Visible = true;
                            labelPasswordTitle.Text = Str.DLG_ChangePasswordTitle2;
                            labelErrorMsg.Text = Str.DLG_ChangePasswordErrorReEnter;
                            changeStep = 1;
                            return;
                        }

                        // oldPassword and newPassword are left set for the caller to read after
                        // the dialog returns OK.
                        this.DialogResult = DialogResult.OK;
                        Clear();
                        Close();
                        break;
                }
            }
        }        

        public void SetResetCount(int count)
        {
            resetCount = count;
        }

        public void SetRetryCount(int count)
        {
            retryCount = count;
        }

        /// <summary>
        /// Resets the dialog for reuse: it reapplies the language, empties the text box and hides
        /// the error label. Every closing path calls it.
        /// </summary>
        public void Clear()
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, System.Threading.Thread.CurrentThread);
            tbPassword.Text = "";
            labelErrorMsg.Visible = false;
        }

        /// <summary>
        /// Shows or hides the retry error. When isError is true and retryCount is 10, the dialog
        /// closes with Cancel instead of showing the message.
        /// </summary>
        public void SetErrorMode(bool isError)
        {
            if (isError == true)
            {
                if (retryCount == 10)
                {
                    MainFrm.GetInstance().MessageBoxShow(Str.DLG_PasswordError10, MessageBoxButtons.OK);
                    this.DialogResult = DialogResult.Cancel;
                    Clear();
                    Close();
                    return;
                }

                string format = Str.DLG_PasswordErrorFormat;
                

                // Each '#' in the format string is replaced with the retry count, so with
                // retryCount 3 every '#' becomes '3'.
                labelErrorMsg.Text = format.Replace('#', char.Parse(retryCount.ToString()));
                labelErrorMsg.Visible = true;

                // The text turns red-toned on error, and nothing in this class sets it back apart
                // from DlgPassword_Load.
                tbPassword.ForeColor = MainFrm.GetInstance().r1;
            }
            else
            {
                labelErrorMsg.Visible = false;
            }
        }

        private void tbPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Suppresses any printable character that is not a digit. Control characters such as
            // Backspace and Enter still get through.
            if (char.IsControl(e.KeyChar) == false)
            {
                if (char.IsDigit(e.KeyChar) == false)
                {

                    e.Handled = true;
                }
            }

            if (e.KeyChar == '.')
            {
                e.Handled = true;
            }

            // Enter (character code 13) submits the entry the same way as the OK button.
            if (e.KeyChar == 13)
            {
                OKProcess();
            }
        }

        /// <summary>
        /// Closes with OK from outside the dialog, using the same Clear-then-Close order as the
        /// other exits.
        /// </summary>
        public void CloseForm()
        {
            this.DialogResult = DialogResult.OK;
            Clear();
            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Cancel tells the caller the user dismissed the dialog, unlike the OK results used
            // for success.
            this.DialogResult = DialogResult.Cancel;
            Clear();
            Close();
        }
    }
}
