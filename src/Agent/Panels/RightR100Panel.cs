/*
 * Shows the state of a connected R100 device on the right side of the main window: used and total
 * storage, the firmware version compared with the latest known one, and buttons to erase recorded
 * data, eject the drive and start a data transfer. A single shared instance comes from
 * GetInstance. Load sets images, fonts and colours once. RefreshPanels then redoes texts, sizes,
 * positions and visibility from the Settings connection flag and the R100 record passed to
 * SetData. Both Paint handlers call RefreshPanels, so any repaint re-applies the current data,
 * including the one that SetData starts through Refresh.
 */
using MetroFramework.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ionic.Zlib;
using Agent.Dialogs;
using Agent.Utils;
using Agent.Models;

namespace Agent.Panels
{
    public class RightR100Panel : MetroUserControl
    {
        /// <summary>
        /// Created lazily by GetInstance; the private constructor makes this the only way to get
        /// the panel.
        /// </summary>
        private static RightR100Panel instance = null;
        private Label title;

        /// <summary>
        /// Device record set by SetData. While it is null, RefreshPanels shows the no-device view
        /// even when Settings reports the device as connected.
        /// </summary>
        private R100 data = null;

        /// <summary>
        /// Checked in Dispose but never assigned in this class, so it stays null.
        /// </summary>
        private IContainer components = null;
        private Panel panelNotice;
        private Label labelDataTransfer1;
        private Label labelPlay3;
        private Label labelPlay4;
        private Label labelPlay2;
        private Label labelPlay1;
        private Label labelDataTransfer3;
        private Label labelDataTransfer2;
        private Panel panelFirmware;
        private Panel panelSpace;
        private Label labelFirmVersion;
        private Label labelFirmUpdate;
        private Label labelFreePercent;
        private Label labelMaxSpace;
        private Label labelUsingSpace;
        private Label labelStorageSpace;
        private Button btnFormat;
        private Button btnDisconnect;
        private Button btnDataTransfer;

        /// <summary>
        /// Builds the panel on first call and returns the same object afterwards. The constructor
        /// reads fonts and colours from MainFrm.GetInstance(), so the first call needs that form to
        /// be usable.
        /// </summary>
        public static RightR100Panel GetInstance()
        {
            if (instance == null)
            {
                instance = new RightR100Panel();
            }
            return instance;
        }

        private PictureBox imgNoDevice = new PictureBox();
        private Label labelNoDevice = new Label();
        private PictureBox imgStorage = new PictureBox();
        private PictureBox imgFreeStorage2 = new PictureBox();
        private PictureBox imgFirmware = new PictureBox();
        private PictureBox imgNewFirmware = new PictureBox();
        private PictureBox imgFirmDown = new PictureBox();
        private PictureBox imgFirmComplete = new PictureBox();

        private PictureBox btnScroll = new PictureBox();

        /// <summary>
        /// The title label is added after InitializeComponent, so it sits on top of the designer
        /// controls in the Controls collection.
        /// </summary>
        private RightR100Panel()
        {
            InitializeComponent();
            title = new Label();
            title.AutoSize = true;
            title.Text = "RECO Manager";
            title.Font = MainFrm.GetInstance().largeTitle;
            title.ForeColor = MainFrm.GetInstance().colorTitle;
            title.Location = MainFrm.GetInstance().locationTitle;
            this.Controls.Add(title);

        }

        /// <summary>
        /// Runs once, when the control first loads. It builds the runtime-only images and attaches
        /// them to the two card panels. Positions that depend on the panel width are set again by
        /// RefreshPanels on every repaint.
        /// </summary>
        private void RightR100Panel_Load(object sender, EventArgs e)
        {
            
            Size panelSize = MainFrm.GetInstance().sizeRightPanel;

            imgNoDevice.Image = Properties.Resources.ic_noreco;
            imgNoDevice.Size = new Size(120, 120);
            // Centres the image horizontally with its bottom edge at the vertical middle. For a
            // 900x800 panel this gives (390, 280); RefreshPanels puts the text label 10 px below
            // the middle.
            imgNoDevice.Location = new Point((panelSize.Width - imgNoDevice.Size.Width) / 2, panelSize.Height / 2 - imgNoDevice.Size.Height);
            this.Controls.Add(imgNoDevice);


            labelNoDevice.AutoSize = true;
            labelNoDevice.TextAlign = ContentAlignment.TopCenter;
            labelNoDevice.Font = MainFrm.GetInstance().h1;
            labelNoDevice.ForeColor = MainFrm.GetInstance().f2;
            this.Controls.Add(labelNoDevice);


            Util.SetBtnOption(ref btnFormat, Util.BUTTON_SIZE.SMALL, 1);
            Util.SetBtnOption(ref btnDisconnect, Util.BUTTON_SIZE.SMALL, 1);
            Util.SetBtnOption(ref btnDataTransfer, Util.BUTTON_SIZE.LARGE, 0);

            // Its image is chosen in RefreshPanels from MainFrm.ic_graph, based on the used
            // percentage.
            imgFreeStorage2.Size = new Size(60, 60);

            imgStorage.Image = Properties.Resources.ic_con_storage;
            imgStorage.BackColor = MainFrm.GetInstance().bg2;
            imgStorage.Size = new Size(60, 60);
            imgStorage.Location = new Point(10, 10);

            imgFirmware.Image = Properties.Resources.ic_con_firmware;
            imgFirmware.BackColor = MainFrm.GetInstance().bg2;
            imgFirmware.Size = new Size(60, 60);
            imgFirmware.Location = new Point(10, 10);


            imgFirmDown.Image = Properties.Resources.btn_firmware_down;
            imgFirmDown.BackColor = MainFrm.GetInstance().bg2;
            imgFirmDown.Size = new Size(60, 60);
            // imgFirmDown and imgFirmComplete share one spot; RefreshPanels keeps exactly one of
            // them visible, depending on the version comparison.
            imgFirmDown.Location = new Point(740, 10);
            imgFirmDown.Click += new EventHandler(imgFirmDown_Click);
            imgFirmDown.Cursor = Cursors.Hand;

            imgFirmComplete.Image = Properties.Resources.btn_firmware_complete;
            imgFirmComplete.BackColor = MainFrm.GetInstance().bg2;
            imgFirmComplete.Size = new Size(60, 60);
            imgFirmComplete.Location = new Point(740, 10);


            imgNewFirmware.Image = Properties.Resources.ic_update;
            imgNewFirmware.BackColor = MainFrm.GetInstance().bg2;
            // Shown or hidden together with imgFirmDown, so it appears only while the device
            // firmware is older than the latest version.
            imgNewFirmware.Size = new Size(6, 6);
            imgNewFirmware.Location = new Point(238, 15);


            labelStorageSpace.Font = MainFrm.GetInstance().h1;
            labelUsingSpace.Font = MainFrm.GetInstance().c1;
            labelMaxSpace.Font = MainFrm.GetInstance().c1;
            labelFreePercent.Font = MainFrm.GetInstance().c2b;
            labelFirmUpdate.Font = MainFrm.GetInstance().h1;
            labelFirmVersion.Font = MainFrm.GetInstance().c1;
            labelDataTransfer1.Font = MainFrm.GetInstance().c1;
            labelDataTransfer2.Font = MainFrm.GetInstance().c2;
            labelDataTransfer3.Font = MainFrm.GetInstance().c2;
            labelPlay1.Font = MainFrm.GetInstance().c1;
            labelPlay2.Font = MainFrm.GetInstance().c2;
            labelPlay3.Font = MainFrm.GetInstance().c2;
            labelPlay4.Font = MainFrm.GetInstance().c2;

            labelStorageSpace.ForeColor = MainFrm.GetInstance().f2;
            labelUsingSpace.ForeColor = MainFrm.GetInstance().f4;
            labelMaxSpace.ForeColor = MainFrm.GetInstance().f3;
            labelFreePercent.ForeColor = MainFrm.GetInstance().f1;
            labelFreePercent.BackColor = Color.Transparent;
            labelFirmUpdate.ForeColor = MainFrm.GetInstance().f2;
            labelFirmVersion.ForeColor = MainFrm.GetInstance().f3;
            labelDataTransfer1.ForeColor = MainFrm.GetInstance().f3;
            labelDataTransfer2.ForeColor = MainFrm.GetInstance().f3;
            labelDataTransfer3.ForeColor = MainFrm.GetInstance().f3;
            labelPlay1.ForeColor = MainFrm.GetInstance().f3;
            labelPlay2.ForeColor = MainFrm.GetInstance().f3;
            labelPlay3.ForeColor = MainFrm.GetInstance().f3;
            labelPlay4.ForeColor = MainFrm.GetInstance().f3;

            panelSpace.Size = new Size(820,80);
            panelSpace.Location = new Point(40,105);
            panelSpace.Controls.Add(imgStorage);
            panelSpace.Controls.Add(imgFreeStorage2);
            this.Controls.Add(panelSpace);

            panelFirmware.Size = new Size(820, 80);
            panelFirmware.Location = new Point(40, 195);
            panelFirmware.Controls.Add(imgFirmware);
            panelFirmware.Controls.Add(imgFirmDown);
            panelFirmware.Controls.Add(imgFirmComplete);
            panelFirmware.Controls.Add(imgNewFirmware);
            this.Controls.Add(panelFirmware);


            panelNotice.Size = new Size(820, 246);
            panelNotice.Location = new Point(40, 295);
            this.Controls.Add(panelNotice);



            btnScroll.Image = Properties.Resources.scroll_area;
            btnScroll.Size = new Size(19, 19);
            // Placed in the bottom-right corner. Its mouse move, down and up events go to
            // MainFrm's own handlers rather than to this panel.
            btnScroll.Location = new Point(this.Size.Width - btnScroll.Size.Width, this.Size.Height - btnScroll.Size.Height);
            btnScroll.MouseMove += MainFrm.GetInstance().MainFrm_MouseMove;
            btnScroll.MouseDown += MainFrm.GetInstance().MainFrm_MouseDown;
            btnScroll.MouseUp += MainFrm.GetInstance().MainFrm_MouseUp;
            this.Controls.Add(btnScroll);

            this.Dock = DockStyle.Fill;
            this.Size = MainFrm.GetInstance().sizeRightPanel;
            this.Name = "RightR100Panel";
            this.UseCustomBackColor = true;
            this.BackColor = MainFrm.GetInstance().bg1;

            // Uses sizeRightPanel with a 40 px margin from the right and bottom edges, the same
            // formula RefreshPanels applies later.
            btnDataTransfer.Location = new Point(panelSize.Width - btnDataTransfer.Size.Width - 40, panelSize.Height - btnDataTransfer.Size.Height - 40);
            this.Refresh();
        }
        /// <summary>
        /// Rebuilds the whole panel from current state: localized texts from Str, layout from
        /// MainFrm.sizeRightPanel, and content from data. It is called on every Paint of the panel
        /// or of panelNotice, and after each button action, so it has to be cheap and safe to
        /// repeat.
        /// </summary>
        public void RefreshPanels()
        {
            Size panelSize = MainFrm.GetInstance().sizeRightPanel;

            btnDataTransfer.Text = Str.RECO_btnDataTransfer;
            btnDisconnect.Text = Str.PEN_btnDisconnect;
            btnFormat.Text = Str.RECO_btnFormat;
            labelNoDevice.Text = Str.RECO_labelNoDevice;

            Size currentSize = TextRenderer.MeasureText(labelNoDevice.Text, labelNoDevice.Font);
            // Centres the label using its measured width, 10 px below the vertical middle, right
            // under the image placed on the next line.
            labelNoDevice.Location = new Point((panelSize.Width - currentSize.Width) / 2, (panelSize.Height / 2) + 10);
            imgNoDevice.Location = new Point((panelSize.Width - imgNoDevice.Size.Width) / 2, panelSize.Height / 2 - imgNoDevice.Size.Height);

            // Width minus 80 keeps a 40 px margin on both sides, matching the cards' X position of
            // 40.
            panelSpace.Size = new Size(panelSize.Width - 80, panelSpace.Size.Height);
            panelFirmware.Size = new Size(panelSize.Width - 80, panelFirmware.Size.Height);
            panelNotice.Size = new Size(panelSize.Width - 80, panelNotice.Size.Height);


            // With 110 px buttons, btnFormat spans width-270 to width-160 and btnDisconnect spans
            // width-150 to width-40. That leaves a 10 px gap and a 40 px right margin.
            btnFormat.Location = new Point(panelSize.Width - 270, btnFormat.Location.Y);
            btnDisconnect.Location = new Point(panelSize.Width - 150, btnDisconnect.Location.Y);
            btnDataTransfer.Location = new Point(panelSize.Width - btnDataTransfer.Width - 40, panelSize.Height - btnDataTransfer.Size.Height - 40);

            btnScroll.Location = new Point(panelSize.Width - btnScroll.Size.Width, panelSize.Height - btnScroll.Size.Height);


            labelDataTransfer1.Text = Str.RECO_labelReco1;
            labelDataTransfer2.Text = Str.RECO_labelReco2;
            labelDataTransfer3.Text = Str.RECO_labelReco3;

            labelPlay1.Text = Str.RECO_labelReco4;
            labelPlay2.Text = Str.RECO_labelReco5;
            labelPlay3.Text = Str.RECO_labelReco6;
            labelPlay4.Text = Str.RECO_labelReco7;

            bool isConnected = Settings.GetInstance().isR100Connected;
            bool isGuest = Settings.GetInstance().isGuest;

            btnFormat.Visible = isConnected;
            btnDisconnect.Visible = isConnected;
            panelSpace.Visible = isConnected;
            panelFirmware.Visible = isConnected;
            panelNotice.Visible = isConnected;
            btnDataTransfer.Visible = isConnected;

            imgNoDevice.Visible = !isConnected;
            labelNoDevice.Visible = !isConnected;

            // If connected but no data has arrived yet, the else branch overrides the visibility
            // just set and falls back to the no-device view.
            if (isConnected && data != null)
            {
                // Converts bytes to GB using 1024-based steps; the subtraction happens in the
                // record's own numeric type before the float division.
                float usingSpaceGB = ((data.memoryTotal - data.memoryFree) / 1024f) / 1024f / 1024f;
                if(usingSpaceGB == 0)
                {
                    labelUsingSpace.Text = "0.00";
                }
                else
                {
                    // Adds decimals only when the shorter form would read as zero. 3 MB used is
                    // about 0.00293 GB, giving "0.00" then "0.003". About 100 KB used is 0.0000954
                    // GB and needs four decimals: "0.0001".
                    string tmpStr = string.Format("{0:f2}", (usingSpaceGB));
                    if (tmpStr == "0.00")
                    {
                        tmpStr = string.Format("{0:f3}", (usingSpaceGB));
                    }
                    if(tmpStr == "0.000")
                    {
                        tmpStr = string.Format("{0:f4}", (usingSpaceGB));
                    }
                    labelUsingSpace.Text = tmpStr;
                }
                
                Size tmpSize = TextRenderer.MeasureText(labelUsingSpace.Text, labelUsingSpace.Font);
                // Puts the "GB / total" label right after the used number, 4 px tighter than the
                // measured width, so both read as one line.
                labelMaxSpace.Location = new Point(labelUsingSpace.Location.X + tmpSize.Width - 4, labelMaxSpace.Location.Y);
                float maxSpaceGB = (data.memoryTotal / 1024f) / 1024f / 1024f;
                string maxSpaceStr = string.Format("GB / {0:f2} GB", (maxSpaceGB));
                labelMaxSpace.Text = maxSpaceStr;

                // Despite the name, freePercent ends up as 100 minus (free share + 0.5). With 25 %
                // free: 25 + 0.5 = 25.5, 100 − 25.5 = 74.5, and the label shows "74 %".
                float freePercentFalt = (((float)data.memoryFree / (float)data.memoryTotal) * 100) + 0.5f;
                float freePercent = 100 - freePercentFalt;
                labelFreePercent.Text = $"{(int)freePercent} %";

                // 중앙 정렬
                tmpSize = TextRenderer.MeasureText(labelFreePercent.Text, labelFreePercent.Font);
                // The label is moved into imgFreeStorage2 a few lines below, and that image is
                // 60x60, so 30 is its centre. The extra 1 px shifts the text slightly down.
                labelFreePercent.Location = new Point((30) - tmpSize.Width / 2, (30) - tmpSize.Height / 2 + 1);

                // With memoryFree between 0 and memoryTotal, freePercent lies between -0.5 and
                // 99.5. Its integer part divided by 10 gives an index of 0 to 9, e.g. 74 gives 7.
                int graphIndex = (int)freePercent / (10);
                imgFreeStorage2.Image = (Image)(MainFrm.GetInstance().ic_graph[graphIndex]);
                imgFreeStorage2.Location = new Point(panelSpace.Size.Width - 80, 10);

                // Reparenting makes the percentage draw over the graph image, using the image's
                // coordinates.
                labelFreePercent.Parent = imgFreeStorage2;

                labelFirmVersion.Text = "v " + data.firmVersion;


                imgFirmDown.Location = new Point(panelFirmware.Size.Width - 80, imgFirmDown.Location.Y);
                imgFirmComplete.Location = new Point(panelFirmware.Size.Width - 80, imgFirmComplete.Location.Y);

                // Both version strings pass through Util.GetVersionNum with '.' and 100 before
                // comparing. An equal or newer device version shows the complete mark; an older
                // one shows the download button and the update dot.
                if (Util.GetVersionNum(data.firmVersion, '.', 100) >= Util.GetVersionNum(data.lastFirmVersion, '.', 100))
                {
                    imgFirmDown.Visible = false;
                    imgNewFirmware.Visible = false;
                    imgFirmComplete.Visible = true;
                }
                else
                {
                    imgFirmDown.Visible = true;
                    imgNewFirmware.Visible = true;
                    imgFirmComplete.Visible = false;
                }

                // Erasing and transferring are allowed only when PEN_DATA or REC on the device
                // holds files and the user is not a guest. The colours mark the disabled state as
                // well.
                bool isDataEnabled = !CheckIsEmpty() && !isGuest;

                btnFormat.Enabled = isDataEnabled;
                btnDataTransfer.Enabled = isDataEnabled;
                if (isDataEnabled)
                {
                    btnFormat.ForeColor = MainFrm.GetInstance().f1;
                    btnFormat.BackColor = MainFrm.GetInstance().bg2;

                    btnDataTransfer.ForeColor = MainFrm.GetInstance().bg2;
                    btnDataTransfer.BackColor = MainFrm.GetInstance().btn3;
                }
                else
                {
                    btnFormat.ForeColor = MainFrm.GetInstance().bg2;
                    btnFormat.BackColor = MainFrm.GetInstance().btn4;

                    btnDataTransfer.ForeColor = MainFrm.GetInstance().bg2;
                    btnDataTransfer.BackColor = MainFrm.GetInstance().btn4;
                }

            }
            else
            {
                btnFormat.Visible = false;
                btnDisconnect.Visible = false;
                panelSpace.Visible = false;
                panelFirmware.Visible = false;
                panelNotice.Visible = false;
                btnDataTransfer.Visible = false;

                imgNoDevice.Visible = true;
                labelNoDevice.Visible = true;
            }
        }

        /// <summary>
        /// Refresh leads to a repaint, and the Paint handler then calls RefreshPanels, which is how
        /// the new record reaches the labels.
        /// </summary>
        public void SetData(R100 data)
        {
            this.data = data;
            this.Refresh();
        }
        /// <summary>
        /// Sets the buttons directly. While connected with data, the next RefreshPanels replaces
        /// these values with its own result, which also accounts for the guest flag.
        /// </summary>
        public void SetGuest(bool isGuest)
        {
            btnDataTransfer.Enabled = !isGuest;
            btnFormat.Enabled = !isGuest;
        }

        /// <summary>
        /// Erases only while Settings reports the device as connected. The panel is refreshed in
        /// both cases so the buttons follow the new file count.
        /// </summary>
        private void btnFormat_Click(object sender, EventArgs e)
        {
            if (Settings.GetInstance().isR100Connected)
            {
                InitializeData();
            }
            RefreshPanels();
        }
        /// <summary>
        /// Asks for confirmation unless isForced is true. It then deletes every file
        /// Util.GetDirecotoryFiles returns for PEN_DATA and then REC on the device drive. Any
        /// exception stops the remaining deletions and reports code 567 to MainFrm.ErrorProcess.
        /// Files already deleted stay deleted.
        /// </summary>
        public void InitializeData(bool isForced = false)
        {
            if (isForced == true || MainFrm.GetInstance().MessageBoxShow(Str.DLG_RecoFormat, MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
            {
                try
                {
                    // Builds the folder path from the drive in the record plus a colon, e.g. drive
                    // "E" gives "E:\PEN_DATA".
                    string penDataPath = data.drive + ":\\PEN_DATA";
                    string recDataPath = data.drive + ":\\REC";
                    FileInfo[] penDataFiles = Util.GetDirecotoryFiles(penDataPath);
                    FileInfo[] recDataFiles = Util.GetDirecotoryFiles(recDataPath);

                    foreach (var file in penDataFiles)
                    {
                        File.Delete(file.FullName);
                    }
                    foreach (var file in recDataFiles)
                    {
                        File.Delete(file.FullName);
                    }
                }
                catch
                {
                    MainFrm.GetInstance().ErrorProcess(567, "");
                }
            }
        }

        /// <summary>
        /// Asks USBEject to eject the drive, then calls MainFrm.CheckR100. A removal notice shows
        /// for 3000 ms unless the minimized-notification setting is on.
        /// </summary>
        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            USBEject.GetInstance().Eject(data.drive);
            MainFrm.GetInstance().CheckR100();
            if(Settings.GetInstance().isMinimizeNoti == false) MainFrm.GetInstance().ShowNotification(Str.DLG_RecoRemoved, 3000);

        }
        /// <summary>
        /// After confirmation, opens the transfer dialog modally with the current record. A form
        /// shown with ShowDialog is not disposed on close, so it is disposed here. RefreshPanels
        /// runs afterwards so the emptiness check and the button states reflect any files moved.
        /// </summary>
        private void btnDataTransfer_Click(object sender, EventArgs e)
        {
            if (Settings.GetInstance().isR100Connected)
            {
                if (MainFrm.GetInstance().MessageBoxShow(Str.DLG_RecoDataTransfer, MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
                {
                    DlgR100DataTransfer dlgR100DataTransfer = new DlgR100DataTransfer(data);
                    dlgR100DataTransfer.ShowDialog();
                    dlgR100DataTransfer.Dispose();
                }
            }
            RefreshPanels();
        }
        /// <summary>
        /// Copies the newest firmware file found by Util.GetLastFirmware for this device name to
        /// the root of the device drive, keeping its file name. An empty path from that call counts
        /// as no firmware available and shows the failure message.
        /// </summary>
        private void imgFirmDown_Click(object sender, EventArgs e)
        {
            if (Settings.GetInstance().isR100Connected)
            {
                if (MainFrm.GetInstance().MessageBoxShow(Str.DLG_FirmwareAlert, MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
                {
                    string lastFirmwarePath = Util.GetLastFirmware(data.devName, false);
                    if(lastFirmwarePath == "")
                    {
                        MainFrm.GetInstance().MessageBoxShow(Str.DLG_RECO_FirmFailed, MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                    else
                    {
                        FileInfo lastFirmwareFileInfo = new FileInfo(lastFirmwarePath);
                        string firmName = lastFirmwareFileInfo.Name;
                        string destPath = data.drive + ":\\" + firmName;
                        // File.Copy without overwrite throws if the target exists, so an existing
                        // file of the same name is kept, and the success message is still shown.
                        // A copy that fails (device full, write-protected or removed) shows the
                        // failure message instead.
                        if (File.Exists(destPath) == false)
                        {
                            try
                            {
                                File.Copy(lastFirmwarePath, destPath);
                            }
                            catch
                            {
                                MainFrm.GetInstance().MessageBoxShow(Str.DLG_RECO_FirmFailed, MessageBoxButtons.OK, MessageBoxIcon.None);
                                return;
                            }
                        }
                        
                        MainFrm.GetInstance().MessageBoxShow(Str.DLG_RECO_FirmSuccess, MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                    
                    // Writes the path to the console, including the empty result.
                    System.Console.WriteLine(lastFirmwarePath);
                }
            }
        }
        /// <summary>
        /// Draws a 1 px border in colour l2 around the notice panel's client area, then re-runs the
        /// full layout.
        /// </summary>
        private void noticePanel_Paint(object sender, PaintEventArgs e)
        {
            int borderSize = 1;
            Color borderColor = MainFrm.GetInstance().l2;
            ControlPaint.DrawBorder(e.Graphics, panelNotice.ClientRectangle, //defines a bounding rectangle for styling borders
                                    borderColor, borderSize, ButtonBorderStyle.Solid, //left
                                    borderColor, borderSize, ButtonBorderStyle.Solid, //top
                                    borderColor, borderSize, ButtonBorderStyle.Solid, //right
                                    borderColor, borderSize, ButtonBorderStyle.Solid); //bottom    
            RefreshPanels();
        }

        /// <summary>
        /// Every repaint of the panel re-applies state through RefreshPanels.
        /// </summary>
        private void RightR100Panel_Paint(object sender, PaintEventArgs e)
        {
            RefreshPanels();
        }

        /// <summary>
        /// Returns true only when both PEN_DATA and REC on the device drive are missing or have no
        /// files per Util.GetDirecotoryFiles. It reads data.drive, so it is called only after data
        /// has been set.
        /// </summary>
        public bool CheckIsEmpty()
        {
            string penDataPath = data.drive + ":\\PEN_DATA";
            string recDataPath = data.drive + ":\\REC";

            int penDataFilesCnt = 0;
            int recDataFilesCnt = 0;

            if (Directory.Exists(penDataPath) == false)
            {
                penDataFilesCnt = 0;
            }
            else
            {
                penDataFilesCnt = Util.GetDirecotoryFiles(penDataPath).Length;
            }

            if (Directory.Exists(recDataPath) == false)
            {
                recDataFilesCnt = 0;
            }
            else
            {
                recDataFilesCnt = Util.GetDirecotoryFiles(recDataPath).Length;
            }
            if (penDataFilesCnt != 0) return false;
            if (recDataFilesCnt != 0) return false;

            return true;
        }
        /// <summary>
        /// Takes the new size and re-lays everything out at once. RefreshPanels itself reads
        /// MainFrm.sizeRightPanel, not this.Size.
        /// </summary>
        public void SetSize(Size newSize)
        {
            this.Size = new Size(newSize.Width, newSize.Height);
            RefreshPanels();
        }

        /// <summary>
        /// Disposes components when it was created, then lets the base control release its child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the designer controls, their nesting inside the three panels and the starting
        /// geometry. It wires the Load, Paint and click handlers. The texts set here are replaced
        /// from Str by RefreshPanels, and fonts and colours are replaced in Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelNotice = new Panel();
            this.labelPlay3 = new Label();
            this.labelPlay4 = new Label();
            this.labelPlay2 = new Label();
            this.labelPlay1 = new Label();
            this.labelDataTransfer3 = new Label();
            this.labelDataTransfer2 = new Label();
            this.labelDataTransfer1 = new Label();
            this.panelFirmware = new Panel();
            this.labelFirmVersion = new Label();
            this.labelFirmUpdate = new Label();
            this.panelSpace = new Panel();
            this.labelFreePercent = new Label();
            this.labelMaxSpace = new Label();
            this.labelUsingSpace = new Label();
            this.labelStorageSpace = new Label();
            this.btnFormat = new Button();
            this.btnDisconnect = new Button();
            this.btnDataTransfer = new Button();
            this.panelNotice.SuspendLayout();
            this.panelFirmware.SuspendLayout();
            this.panelSpace.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelNotice
            // 
            this.panelNotice.Controls.Add(this.labelPlay3);
            this.panelNotice.Controls.Add(this.labelPlay4);
            this.panelNotice.Controls.Add(this.labelPlay2);
            this.panelNotice.Controls.Add(this.labelPlay1);
            this.panelNotice.Controls.Add(this.labelDataTransfer3);
            this.panelNotice.Controls.Add(this.labelDataTransfer2);
            this.panelNotice.Controls.Add(this.labelDataTransfer1);
            this.panelNotice.Location = new Point(40, 295);
            this.panelNotice.Name = "panelNotice";
            this.panelNotice.Size = new Size(820, 246);
            this.panelNotice.TabIndex = 3;
            this.panelNotice.Paint += new PaintEventHandler(this.noticePanel_Paint);
            // 
            // labelPlay3
            // 
            this.labelPlay3.AutoSize = true;
            this.labelPlay3.Location = new Point(45, 178);
            this.labelPlay3.Name = "labelPlay3";
            this.labelPlay3.Size = new Size(69, 12);
            this.labelPlay3.TabIndex = 10;
            this.labelPlay3.Text = "데이터 이동";
            // 
            // labelPlay4
            // 
            this.labelPlay4.AutoSize = true;
            this.labelPlay4.Location = new Point(45, 198);
            this.labelPlay4.Name = "labelPlay4";
            this.labelPlay4.Size = new Size(69, 12);
            this.labelPlay4.TabIndex = 9;
            this.labelPlay4.Text = "데이터 이동";
            // 
            // labelPlay2
            // 
            this.labelPlay2.AutoSize = true;
            this.labelPlay2.Location = new Point(45, 158);
            this.labelPlay2.Name = "labelPlay2";
            this.labelPlay2.Size = new Size(69, 12);
            this.labelPlay2.TabIndex = 8;
            this.labelPlay2.Text = "데이터 이동";
            // 
            // labelPlay1
            // 
            this.labelPlay1.AutoSize = true;
            this.labelPlay1.Location = new Point(30, 128);
            this.labelPlay1.Name = "labelPlay1";
            this.labelPlay1.Size = new Size(69, 12);
            this.labelPlay1.TabIndex = 7;
            this.labelPlay1.Text = "데이터 이동";
            // 
            // labelDataTransfer3
            // 
            this.labelDataTransfer3.AutoSize = true;
            this.labelDataTransfer3.Location = new Point(45, 80);
            this.labelDataTransfer3.Name = "labelDataTransfer3";
            this.labelDataTransfer3.Size = new Size(69, 12);
            this.labelDataTransfer3.TabIndex = 6;
            this.labelDataTransfer3.Text = "데이터 이동";
            // 
            // labelDataTransfer2
            // 
            this.labelDataTransfer2.AutoSize = true;
            this.labelDataTransfer2.Location = new Point(45, 60);
            this.labelDataTransfer2.Name = "labelDataTransfer2";
            this.labelDataTransfer2.Size = new Size(69, 12);
            this.labelDataTransfer2.TabIndex = 5;
            this.labelDataTransfer2.Text = "데이터 이동";
            // 
            // labelDataTransfer1
            // 
            this.labelDataTransfer1.AutoSize = true;
            this.labelDataTransfer1.Location = new Point(30, 30);
            this.labelDataTransfer1.Name = "labelDataTransfer1";
            this.labelDataTransfer1.Size = new Size(69, 12);
            this.labelDataTransfer1.TabIndex = 4;
            this.labelDataTransfer1.Text = "데이터 이동";
            // 
            // panelFirmware
            // 
            this.panelFirmware.BackColor = Color.White;
            this.panelFirmware.Controls.Add(this.labelFirmVersion);
            this.panelFirmware.Controls.Add(this.labelFirmUpdate);
            this.panelFirmware.Location = new Point(40, 195);
            this.panelFirmware.Name = "panelFirmware";
            this.panelFirmware.Size = new Size(820, 80);
            this.panelFirmware.TabIndex = 4;
            // 
            // labelFirmVersion
            // 
            this.labelFirmVersion.AutoSize = true;
            this.labelFirmVersion.Location = new Point(78, 46);
            this.labelFirmVersion.Name = "labelFirmVersion";
            this.labelFirmVersion.Size = new Size(41, 12);
            this.labelFirmVersion.TabIndex = 7;
            this.labelFirmVersion.Text = "v 1.0.5";
            // 
            // labelFirmUpdate
            // 
            this.labelFirmUpdate.AutoSize = true;
            this.labelFirmUpdate.Location = new Point(76, 15);
            this.labelFirmUpdate.Name = "labelFirmUpdate";
            this.labelFirmUpdate.Size = new Size(103, 12);
            this.labelFirmUpdate.TabIndex = 6;
            this.labelFirmUpdate.Text = "Firmware version";
            // 
            // panelSpace
            // 
            this.panelSpace.BackColor = Color.White;
            this.panelSpace.Controls.Add(this.labelFreePercent);
            this.panelSpace.Controls.Add(this.labelMaxSpace);
            this.panelSpace.Controls.Add(this.labelUsingSpace);
            this.panelSpace.Controls.Add(this.labelStorageSpace);
            this.panelSpace.Location = new Point(40, 105);
            this.panelSpace.Name = "panelSpace";
            this.panelSpace.Size = new Size(820, 80);
            this.panelSpace.TabIndex = 5;
            // 
            // labelFreePercent
            // 
            this.labelFreePercent.AutoSize = true;
            this.labelFreePercent.Location = new Point(770, 40);
            this.labelFreePercent.Name = "labelFreePercent";
            this.labelFreePercent.Size = new Size(27, 12);
            this.labelFreePercent.TabIndex = 8;
            this.labelFreePercent.Text = "63%";
            // 
            // labelMaxSpace
            // 
            this.labelMaxSpace.AutoSize = true;
            this.labelMaxSpace.Location = new Point(113, 46);
            this.labelMaxSpace.Name = "labelMaxSpace";
            this.labelMaxSpace.Size = new Size(65, 12);
            this.labelMaxSpace.TabIndex = 7;
            this.labelMaxSpace.Text = "GB / 16GB";
            // 
            // labelUsingSpace
            // 
            this.labelUsingSpace.AutoSize = true;
            this.labelUsingSpace.Location = new Point(78, 46);
            this.labelUsingSpace.Name = "labelUsingSpace";
            this.labelUsingSpace.Size = new Size(27, 12);
            this.labelUsingSpace.TabIndex = 6;
            this.labelUsingSpace.Text = "7.44";
            // 
            // labelStorageSpace
            // 
            this.labelStorageSpace.AutoSize = true;
            this.labelStorageSpace.Location = new Point(76, 15);
            this.labelStorageSpace.Name = "labelStorageSpace";
            this.labelStorageSpace.Size = new Size(73, 12);
            this.labelStorageSpace.TabIndex = 5;
            this.labelStorageSpace.Text = "Used space";
            // 
            // btnFormat
            // 
            this.btnFormat.Location = new Point(630, 35);
            this.btnFormat.Name = "btnFormat";
            this.btnFormat.Size = new Size(110, 30);
            this.btnFormat.TabIndex = 6;
            this.btnFormat.Text = "데이터 초기화";
            this.btnFormat.UseVisualStyleBackColor = true;
            this.btnFormat.Click += new EventHandler(this.btnFormat_Click);
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Location = new Point(750, 35);
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Size = new Size(110, 30);
            this.btnDisconnect.TabIndex = 7;
            this.btnDisconnect.Text = "연결해제";
            this.btnDisconnect.UseVisualStyleBackColor = true;
            this.btnDisconnect.Click += new EventHandler(this.btnDisconnect_Click);
            // 
            // btnDataTransfer
            // 
            this.btnDataTransfer.Location = new Point(660, 715);
            this.btnDataTransfer.Name = "btnDataTransfer";
            this.btnDataTransfer.Size = new Size(199, 66);
            this.btnDataTransfer.TabIndex = 8;
            this.btnDataTransfer.Text = "데이터 이동";
            this.btnDataTransfer.UseVisualStyleBackColor = true;
            this.btnDataTransfer.Click += new EventHandler(this.btnDataTransfer_Click);
            // 
            // RightR100Panel
            // 
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnDataTransfer);
            this.Controls.Add(this.btnDisconnect);
            this.Controls.Add(this.btnFormat);
            this.Controls.Add(this.panelSpace);
            this.Controls.Add(this.panelFirmware);
            this.Controls.Add(this.panelNotice);
            this.Name = "RightR100Panel";
            this.Size = new Size(900, 800);
            this.UseCustomBackColor = true;
            this.Load += new EventHandler(this.RightR100Panel_Load);
            this.Paint += new PaintEventHandler(this.RightR100Panel_Paint);
            this.panelNotice.ResumeLayout(false);
            this.panelNotice.PerformLayout();
            this.panelFirmware.ResumeLayout(false);
            this.panelFirmware.PerformLayout();
            this.panelSpace.ResumeLayout(false);
            this.panelSpace.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
