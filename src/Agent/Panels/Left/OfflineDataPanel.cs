/*
 * Shows one offline note as a 40-pixel row in DlgOfflineData, with a download checkbox, an image,
 * a name, a page count and a spinner. The row also drives that note's download through the pen.
 * DataTransferStart begins the download for checked rows, and DataTransferDone hides the spinner
 * and sets isTransferComplete.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Agent.Dialogs;

namespace Agent.Panels.Left
{
    public partial class OfflineDataPanel : UserControl
    {
        DlgOfflineData parent;
        Models.OfflineDataNote offData;
        Models.PeldevioPen penData;
        public bool isTransferComplete;

        public OfflineDataPanel(DlgOfflineData parent, Models.PeldevioPen penData, Models.OfflineDataNote note)
        {
            InitializeComponent();
            this.parent = parent;
            this.offData = note;
            this.penData = penData;
            this.isTransferComplete = false;
        }

        private void OfflineDataPanel_Load(object sender, EventArgs e)
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            cbDown.Text = "";
            cbDown.Checked = true;

            picTitle.Image = offData.img;

            labelNoteName.Text = offData.name;
            // Shows the count followed by the localized text. For example, 10 pages yields "10 "
            // followed by Str.DLG_TotalPages.
            labelTotalPages.Text = string.Format("{0} {1}", offData.pages, Str.DLG_TotalPages);

            spinner.Visible = false;

            labelNoteName.Font = MainFrm.GetInstance().h3;
            labelTotalPages.Font = MainFrm.GetInstance().h3;

            labelNoteName.ForeColor = MainFrm.GetInstance().f2;
            labelTotalPages.ForeColor = MainFrm.GetInstance().f2;

            // Centres each label vertically in the 40-pixel row with integer division. A label 12
            // pixels high gets Y = (40 - 12) / 2 = 14. Total pages then sits 10 pixels past the
            // right edge of the name, so a longer name pushes it right.
            labelNoteName.Location = new Point(labelNoteName.Location.X, (40-labelNoteName.ClientSize.Height)/2);
            labelTotalPages.Location = new Point(labelNoteName.Location.X + labelNoteName.ClientSize.Width + 10, (40-labelTotalPages.ClientSize.Height)/2);

            this.Controls.Add(cbDown);
            this.Controls.Add(picTitle);
            this.Controls.Add(labelNoteName);
            this.Controls.Add(labelTotalPages);
            this.Controls.Add(spinner);
        }

        public void DataTransferStart()
        {
            // An unchecked row starts no download and leaves the spinner hidden.
            if(cbDown.Checked)
            {
                /** 파일 전송 중일때 **/
                spinner.Spinning = true;
                spinner.Visible = true;
                this.penData.DownloadOfflineData(offData.section, offData.owner, offData.book);
            }
        }

        public void DataTransferDone()
        {
            spinner.Visible = false;
            // Only this method sets the flag, so an unchecked row stays false unless this is
            // called too.
            isTransferComplete = true;
        }
    }
}
