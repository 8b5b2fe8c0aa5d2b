/*
 * Runs a modal dialog that imports handwriting and audio recordings from the device drive named in
 * the R100 data. When the form loads, DataTransfer reads the stroke and coordinate tables under
 * PEN_DATA and keys them by section, owner, book and MAC. It then transcodes each recording under
 * REC into a mono M4A file in a per-account folder under the save location. Last, it inserts every
 * stroke inside one database transaction, linking strokes to any recording whose time span covers
 * them. A cancel only sets workState, which the async method checks after each transcode. Error
 * and cancel paths delete the M4A files already made, then close the dialog with
 * DialogResult.Cancel; success shows the completion view and enables OK.
 */
using Agent.Models;
using Agent.Panels;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using Newtonsoft.Json.Linq;
using BrareNor.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Windows.Foundation;
using Windows.Media.MediaProperties;
using Windows.Media.Transcoding;
using Windows.Storage;
using Windows.Storage.FileProperties;

namespace Agent.Dialogs
{
    public class DlgR100DataTransfer : MetroForm
    {

        /// <summary>
        /// state becomes WORKING when DataTransfer starts and COMPLETE in Finish; the close and
        /// cancel buttons ignore clicks once it is COMPLETE.
        /// </summary>
        enum SCENE { NONE, WORKING, COMPLETE };

        /// <summary>
        /// DataTransfer checks workState for CANCEL and ERROR after each recording is transcoded;
        /// in this class only WORKING and CANCEL are assigned.
        /// </summary>
        enum WORK_STATE { NONE, WORKING, COMPLETE, CANCEL, ERROR};

        SCENE               state;
        WORK_STATE          workState;

        /// <summary>
        /// Number of recordings plus two, one step for parsing and one for the database import,
        /// shown in labelFileCount as "current / total".
        /// </summary>
        int                 totalCount = 0;

        /// <summary>
        /// Only the drive letter of this record is read, to build the PEN_DATA and REC paths.
        /// </summary>
        R100                data = null;

        /// <summary>
        /// Set by any parse or transcode failure; DataTransfer returns at its next check, after the
        /// dialog has been closed.
        /// </summary>
        bool                isError = false;

        /// <summary>
        /// Files in PEN_DATA whose names end in t are stroke tables, and those ending in c are
        /// coordinate tables; any other file is skipped but still counts toward progress.
        /// </summary>
        FileInfo[]          offlineFiles;
        FileInfo[]          recordFiles;

        /// <summary>
        /// Output folder saveLocation\account\, with a trailing backslash; CleanM4a builds the same
        /// path on its own, so the two must stay in step.
        /// </summary>
        string              sourceDirectory = "";

        string              offlineDataPath;
        string              recordDataPath;

        System.ComponentModel.IContainer components = null;

        PictureBox          btnClose;
        Label               labelTitle;
        Panel               panelMain;
        Label               labelNotice1;
        Label               labelPercent;
        Label               labelNotice2;
        MetroProgressBar    progressBar;
        Button              btnOK;
        Button              btnCancel;
        PictureBox          imgComplete;
        Label               labelLocation2;
        Label               labelLocation;
        Label               labelComplete;
        Label               labelFileCount;
        Label               labelNotice0;

        /// <summary>
        /// One entry per recording that finished transcoding; used to link strokes to audio and as
        /// the deletion list for CleanM4a.
        /// </summary>
        List<RecordInfo>    recordInfoList = new List<RecordInfo>();


        public DlgR100DataTransfer(R100 data)
        {
            InitializeComponent();
            // Called before Load reads any Str text for the labels and buttons.
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);

            this.data = data;

            this.Icon = Properties.Resources.logo;
        }

        /// <summary>
        /// The parsing phase of DataTransfer has no await, so it runs synchronously inside this
        /// handler on the UI thread; the handler returns only at the first await in the audio
        /// phase.
        /// </summary>
        private void DlgR100DataTransfer_Load(object sender, EventArgs e)
        {
            /*************************************************************************************************
             *  [STEP 1] 초기화
             *************************************************************************************************/
            //  타이틀바
            labelTitle.Text         = Str.RECO_RecoDataTransferTitle;
            labelTitle.Font         = MainFrm.GetInstance().title;
            labelTitle.ForeColor    = MainFrm.GetInstance().f1;
            labelTitle.Location     = new Point(40, 40);

            btnCancel.Text          = Str.Cancel;
            // These positions replace the ones set in InitializeComponent; the last argument of
            // SetBtnOption differs between the two buttons.
            btnCancel.Location      = new Point(470, 420);
            Util.SetBtnOption(ref btnCancel, Util.BUTTON_SIZE.MEDIUM, 1);

            btnOK.Text              = Str.OK;
            btnOK.Location          = new Point(620, 420);
            Util.SetBtnOption(ref btnOK, Util.BUTTON_SIZE.MEDIUM, 0);

            //  중앙 배경판
            labelPercent.Font       = MainFrm.GetInstance().largeTitle;
            labelPercent.ForeColor  = MainFrm.GetInstance().f2;

            labelFileCount.Font         = MainFrm.GetInstance().c1;
            labelFileCount.ForeColor    = MainFrm.GetInstance().f3;

            // Custom fore color must be enabled for the ForeColor assignment to take effect on the
            // Metro bar.
            progressBar.UseCustomForeColor  = true;
            progressBar.ForeColor           = MainFrm.GetInstance().btn3;
            progressBar.Value               = 0;
            progressBar.Maximum             = 100;

            labelNotice0.Text       = Str.RECO_TransStroke;
            labelNotice0.Font       = MainFrm.GetInstance().c3;
            labelNotice0.ForeColor  = MainFrm.GetInstance().f3;

            labelNotice1.Text       = Str.RECO_RecoNotice1;
            labelNotice1.Font       = MainFrm.GetInstance().c3;
            labelNotice1.ForeColor  = MainFrm.GetInstance().f3;
            
            labelNotice2.Text       = Str.RECO_RecoNotice2;
            labelNotice2.Font       = MainFrm.GetInstance().c3;
            labelNotice2.ForeColor  = MainFrm.GetInstance().f3;

            // Places labelNotice2 6 px below the measured height of the first notice, so a taller
            // translated text does not overlap it.
            Size ts = TextRenderer.MeasureText(labelNotice1.Text, labelNotice1.Font);
            labelNotice2.Location   = new Point(labelNotice1.Location.X, labelNotice1.Location.Y + ts.Height + 6);

            labelComplete.Font          = MainFrm.GetInstance().title;
            labelComplete.ForeColor     = MainFrm.GetInstance().f2;

            labelLocation.Font          = MainFrm.GetInstance().h3;
            labelLocation.ForeColor     = MainFrm.GetInstance().f2;

            labelLocation2.Font         = MainFrm.GetInstance().c2;
            labelLocation2.ForeColor    = MainFrm.GetInstance().f3;

            labelComplete.Text          = Str.DLG_RecoDataComplete;
            labelLocation.Text          = Str.RECO_RecoLocation;
            labelLocation2.Text         = Settings.GetInstance().saveLocation;

            ts = TextRenderer.MeasureText(labelComplete.Text, labelComplete.Font);
            // Centers the completion text in panelMain: with panel width 720 and text width 200
            // the label goes to x = 260.
            labelComplete.Location  = new Point((panelMain.Size.Width - ts.Width) / 2, 160);

            ts = TextRenderer.MeasureText(labelLocation.Text, labelLocation.Font);
            Size ts1 = TextRenderer.MeasureText(labelLocation2.Text, labelLocation2.Font);
            // The caption and the path are centered as one pair; the path starts right after the
            // caption's measured width and sits 2 px lower.
            labelLocation.Location  = new Point((panelMain.Size.Width - (ts.Width + ts1.Width)) / 2, 202);
            labelLocation2.Location = new Point((panelMain.Size.Width - (ts.Width + ts1.Width)) / 2 + ts.Width, 204);
            //  완료시
            imgComplete.Visible     = false;
            labelComplete.Visible   = false;
            labelLocation.Visible   = false;
            labelLocation2.Visible  = false;

            // OK stays disabled until Finish, so the dialog can only leave the working view
            // through cancel, close or an error.
            btnOK.Enabled           = false;

            this.DataTransfer();
        }

        /// <summary>
        /// These clicks can only be processed while the UI thread is free, which is during the
        /// awaits of the audio phase.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (this.state == SCENE.COMPLETE) return;

            this.CancelProcess();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (this.state == SCENE.COMPLETE) return;

            CancelProcess();
        }

        /// <summary>
        /// Closes first, then polls every 500 ms on the calling thread until syncState leaves -1,
        /// and only then starts DataSync(true) on the thread pool.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Refresh();

            this.DialogResult = DialogResult.OK;
            this.Close();

            while (Settings.GetInstance().syncState == -1)
            {
                Thread.Sleep(500);
            }

            Task.Run(() => 
            { 
                MainFrm.GetInstance().DataSync(true); 
            });
        }

        /// <summary>
        /// Writes the bar value as a percentage, e.g. 42 becomes "42%", and recenters it. The
        /// forced Refresh paints right away, because much of the work runs on the UI thread without
        /// returning to the message loop.
        /// </summary>
        private void RefreshPercent()
        {
            this.labelPercent.Text = string.Format("{0}%", this.progressBar.Value);

            Size ts                 = TextRenderer.MeasureText(this.labelPercent.Text, this.labelPercent.Font);
            this.labelPercent.Location  = new Point((panelMain.Size.Width - ts.Width) / 2, this.labelPercent.Location.Y);
            this.labelPercent.Refresh();

            this.Refresh();
        }

        /// <summary>
        /// Three phases run in order: parse offline tables, transcode recordings, then insert
        /// strokes. Each phase ends by resetting the bar to 0, and a failure in any phase closes
        /// the dialog before the next one starts.
        /// </summary>
        private async void DataTransfer()
        {
            try
            {
                //=========================================================
                //  변환용 파일 리스트 생성
                //---------------------------------------------------------
                state                           = SCENE.WORKING;

                this.progressBar.Maximum        = 100;
                this.progressBar.Value          = 0;
                this.RefreshPercent();

                // Both folders sit at the root of the drive given by the R100 record, for example
                // E:\PEN_DATA.
                this.offlineDataPath            = data.drive + ":\\PEN_DATA";
                this.recordDataPath             = data.drive + ":\\REC";

                this.offlineFiles               = Util.GetDirecotoryFiles(this.offlineDataPath);
                this.recordFiles                = Util.GetDirecotoryFiles(this.recordDataPath);

                // With 3 recordings the total is 5: the label shows "1 / 5" now, "2 / 5" after
                // parsing, then 3, 4 and 5 after each recording, and "5 / 5" at the end.
                this.totalCount                 = this.recordFiles.Length + 2;
                var cnt                         = 1;
                this.labelFileCount.Text        = string.Format("{0} / {1}", cnt++, this.totalCount);
                /*************************************************************************************************
                 *  [STEP 2] 저장 경로 확인
                 *************************************************************************************************/
                var email = BrareNor.Util.Encryption.EncryptAccount(Settings.GetInstance().account.email, MainFrm.GetInstance().encryptKey); ;
                if (Settings.GetInstance().account.email == "GUEST")
                {
                    email                       = "GUEST";
                }
                this.sourceDirectory            = string.Format("{0}\\{1}\\", Settings.GetInstance().saveLocation, email);

                if(!Directory.Exists(this.sourceDirectory))
                {
                    Directory.CreateDirectory(this.sourceDirectory);
                }

                var offlineFileCount            = this.offlineFiles.Length;
                var recordFileCount             = this.recordFiles.Length;
                /*************************************************************************************************
                 *  [STEP 3] 전체 파일 개수만큼 루프하여 stroke, coordinate 파일을 분리해서 dictionary 만들기
                 *************************************************************************************************/ 
                var offlineStrokeDictionary     = new Dictionary<string, List<OfflineStrokeInfo>>();
                var offlineCoordinateDictionary = new Dictionary<string, List<CDot>>();

                // Counts files already handled, for the progress percentage.
                var i                           = 0;

                /*************************************************************************************************
                 *  필기/좌표 파일을 파싱하여 dictionary에 담음
                 *************************************************************************************************/ 
                foreach(var file in this.offlineFiles)
                {
                    // The type comes from the last character of the file name, in any case, so
                    // names ending in "T" or "t" are both stroke tables.
                    var isStroke                = file.Name.Substring(file.Name.Length - 1, 1).ToLower().Equals("t");
                    var isCoordinate            = file.Name.Substring(file.Name.Length - 1, 1).ToLower().Equals("c");

                    if (isStroke)
                    {
                        // Layout is a 32-byte header followed by 32-byte records; a partial
                        // trailing record is dropped by the integer division, e.g. 170 bytes gives
                        // 4 records.
                        var buffer              = File.ReadAllBytes(file.FullName);
                        var count               = (buffer.Length - 32) / 32;

                        // The first header byte must match the stroke marker; otherwise error 205
                        // is reported and the file is not read further.
                        if(buffer[0] != 0x54)
                        {
                            MainFrm.GetInstance().ErrorProcess(205, "");
                            this.isError        = true;
                        }
                        else
                        {
                            // Header fields: section in byte 10, owner as 24-bit little-endian in
                            // bytes 7–9, book as 32-bit little-endian in bytes 3–6. For example,
                            // bytes 7, 8, 9 = 0x01, 0x02, 0x03 give owner 0x030201 = 197121.
                            var section         = (int)(buffer[10]);
                            var owner           = (int)(buffer[9] << 16) + (int)(buffer[8] << 8) + (int)buffer[7];
                            var book            = (int)(buffer[6] << 24) + (int)(buffer[5] << 16) + (int)(buffer[4] << 8) + (int)buffer[3];
                            // The six MAC bytes at 11–16 become "AA:BB:CC:DD:EE:FF" once
                            // BitConverter's dashes are replaced.
                            var mac             = BitConverter.ToString(new byte[] { buffer[11], buffer[12], buffer[13], buffer[14], buffer[15], buffer[16] }).Replace("-", ":");
                            var ownerKey        = string.Format("{0}.{1}.{2}.{3}", section, owner, book, mac);

                            // The header checksum covers bytes 0–30 and must equal byte 31; a
                            // mismatch is error 201.
                            if (!Checksum(ref buffer, 0, 31))
                            {
                                MainFrm.GetInstance().ErrorProcess(201, "");
                                this.isError    = true;
                            }
                            else
                            {
                                // Each record holds ctime as int64 at 0, wtime at 8, page at 12,
                                // color at 18, fileNumber as int16 at 22, the coordinate byte
                                // offset at 24 and dotCount as int16 at 28, with its checksum at
                                // byte 31.
                                var start       = 32;
                                var data        = new List<OfflineStrokeInfo>();

                                for(var n = 0; n < count; n++)
                                {
                                    var info            = new OfflineStrokeInfo();
                                    info.section        = section;
                                    info.owner          = owner;
                                    info.book           = book;

                                    info.ctime          = BitConverter.ToInt64(buffer, start);
                                    info.wtime          = BitConverter.ToInt32(buffer, start + 8);
                                    info.page           = BitConverter.ToInt32(buffer, start + 12);
                                    info.color          = BitConverter.ToInt32(buffer, start + 18);

                                    info.fileNumber     = BitConverter.ToInt16(buffer, start + 22);
                                    // Turns a byte offset into the coordinate file into a dot
                                    // index: divide by the 16-byte dot size and subtract 2 for the
                                    // 32-byte header. For example, 48 / 16 − 2 = 1, the second
                                    // dot.
                                    info.fileOffset     = BitConverter.ToInt32(buffer, start + 24) / 16 - 2;
                                    info.dotCount       = BitConverter.ToInt16(buffer, start + 28);

                                    info.mac            = mac;

                                    // On a bad record the loop breaks and the partial list still
                                    // enters the dictionary, but isError makes the method return
                                    // before the list is used.
                                    data.Add(info);

                                    if(!Checksum(ref buffer, start, 31))
                                    {
                                        MainFrm.GetInstance().ErrorProcess(201, "");
                                        this.isError    = true;
                                        break;
                                    }
                                    start               += 32;

                                }

                                offlineStrokeDictionary.Add(ownerKey, data);
                            }
                        }
                    }
                    //  좌표
                    else if(isCoordinate)
                    {
                        var buffer          = File.ReadAllBytes(file.FullName);
                        // Layout is a 32-byte header followed by 16-byte dots, e.g. 96 bytes gives
                        // 4 dots.
                        var count           = (buffer.Length - 32) / 16;

                        // The first byte must match the coordinate marker; otherwise error 206 is
                        // reported.
                        if (buffer[0] != 0x43)
                        {
                            MainFrm.GetInstance().ErrorProcess(206, "");
                            this.isError    = true;
                        }
                        else
                        {
                            // Same fields as the stroke header, shifted by two bytes: section at
                            // 12, owner in 9–11, book in 5–8, MAC in 13–18.
                            var section     = (int)(buffer[12]);
                            var owner       = (int)(buffer[11] << 16) + (int)(buffer[10] << 8) + (int)buffer[9];
                            var book        = (int)(buffer[8] << 24) + (int)(buffer[7] << 16) + (int)(buffer[6] << 8) + (int)buffer[5];
                            var mac         = BitConverter.ToString(new byte[] { buffer[13], buffer[14], buffer[15], buffer[16], buffer[17], buffer[18] }).Replace("-", ":");
                            var ownerKey     = string.Format("{0}.{1}.{2}.{3}", section, owner, book, mac);

                            if (!Checksum(ref buffer, 0, 31))
                            {
                                MainFrm.GetInstance().ErrorProcess(207, "");
                                this.isError    = true;
                            }
                            else
                            {
                                var start       = 32;
                                var data        = new List<CDot>();

                                for (var n = 0; n < count; n++)
                                {
                                    // Dot layout: delta time in byte 0, force int16 at 1, X and Y
                                    // int16 at 3 and 5, their hundredths in bytes 7 and 8, tilt X
                                    // and Y in bytes 9 and 10, twist int16 at 11, checksum in byte
                                    // 15.
                                    var dot         = new CDot();

                                    //  timestamp
                                    dot.deltaTime   = (short)buffer[start];

                                    //  Force
                                    dot.Force       = BitConverter.ToInt16(buffer, start + 1);

                                    //  X
                                    dot.X           = BitConverter.ToInt16(buffer, start + 3);
                                    // The hundredths byte adds the fraction: X = 120 with byte 45
                                    // becomes 120.45.
                                    var x           = (int)buffer[start + 7];
                                    dot.X           += (x / 100f);

                                    //  Y
                                    dot.Y           = BitConverter.ToInt16(buffer, start + 5);
                                    var y           = (int)buffer[start + 8];
                                    dot.Y           += (y / 100f);

                                    //  필압각(기울기), framecode는 없다.
                                    dot.TiltX       = (int)buffer[start + 9];
                                    dot.TiltY       = (int)buffer[start + 10];
                                    dot.Twist       = BitConverter.ToInt16(buffer, start + 11);

                                    data.Add(dot);

                                    if(!Checksum(ref buffer, start, 15))
                                    {
                                        MainFrm.GetInstance().ErrorProcess(207, "");
                                        this.isError    = true;
                                        break;
                                    }

                                    start           += 16;
                                }

                                offlineCoordinateDictionary.Add(ownerKey, data);

                            }
                        }
                    }

                    // Parse errors stop here before anything has been written, so closing the
                    // dialog is the only cleanup needed.
                    if (this.isError)
                    {
                        ErrorProcess();
                        return;
                    }

                    // Computed before i increments, so 4 files show 0, 25, 50 and 75 percent; the
                    // bar then resets to 0 for the next phase.
                    this.progressBar.Value = (100 * i / this.offlineFiles.Length);

                    this.RefreshPercent();

                    i++;
                }

                Thread.Sleep(50);

                this.labelFileCount.Text    = string.Format("{0} / {1}", cnt++, this.totalCount);

                this.progressBar.Value      = 0;
                this.RefreshPercent();

                /*************************************************************************************************
                 *  [STEP 4] 저장 경로 폴더의 경로 문자열 및 파일명의 경로 문자열 생성
                 *************************************************************************************************/
                var targetFolder            = await StorageFolder.GetFolderFromPathAsync(this.sourceDirectory);

                this.labelNotice0.Text      = Str.RECO_TransAudio;

                /*************************************************************************************************
                 *  [STEP 5] 오리지널 음성파일을 저장 경로에 m4a로 변환(.amr 확장자 때문에)
                 *************************************************************************************************/
                foreach (var file in this.recordFiles)
                {
                    // The source recording is opened through the Windows Storage API, because
                    // MediaTranscoder works on StorageFile objects.
                    var folder                  = await StorageFolder.GetFolderFromPathAsync(file.DirectoryName);

                    var item                    = await folder.GetFileAsync(file.Name);

                    var targetFile              = item as StorageFile;

                    var fileName                = Util.ChangeAudioiName_PeldevioStudio(Path.GetFileNameWithoutExtension(file.Name));

                    // ReplaceExisting overwrites an output from an earlier import that has the
                    // same derived name.
                    var amrCopyFile             = await targetFolder.CreateFileAsync(string.Format("{0}.m4a", fileName), CreationCollisionOption.ReplaceExisting);

                    // Output is low-quality M4A, forced to one audio channel.
                    var profile                 = MediaEncodingProfile.CreateM4a(AudioEncodingQuality.Low);
                    profile.Audio.ChannelCount  = 1;

                    var transcoder              = new MediaTranscoder();

                    var prepareTranscodeResult  = await transcoder.PrepareFileTranscodeAsync(targetFile, amrCopyFile, profile);

                    if (prepareTranscodeResult.CanTranscode)
                    {
                        // A cancel that came while awaiting the steps above is kept for the check
                        // after the transcode.
                        if (this.workState != WORK_STATE.CANCEL) this.workState = WORK_STATE.WORKING;
                        var task = prepareTranscodeResult.TranscodeAsync();
                        // Progress reports are passed to TranscodeProgress, which posts them to
                        // the UI thread.
                        task.Progress += new AsyncActionProgressHandler<double>(TranscodeProgress);
                        await task;

                        // Forces 100 once the transcode completes, since the last reported
                        // progress may be below it.
                        this.progressBar.Value = 100;
                        this.RefreshPercent();

                        Thread.Sleep(50);
                    }
                    else
                    {
                        // Failure reasons map to error codes: CodecNotFound gives 202,
                        // InvalidProfile gives 203, and any other reason gives 204. Each one
                        // removes the outputs finished so far and closes the dialog.
                        var reason = prepareTranscodeResult.FailureReason;

                        // The file created for the current recording is not in recordInfoList yet,
                        // so CleanM4a below does not delete it.
                        File.Delete(amrCopyFile.Path);

                        if (reason == TranscodeFailureReason.CodecNotFound)
                        {
                            this.isError = true;

                            CleanM4a(recordInfoList);

                            MainFrm.GetInstance().ErrorProcess(202, "");
                            this.ErrorProcess();
                        }
                        else if (reason == TranscodeFailureReason.InvalidProfile)
                        {
                            this.isError = true;

                            CleanM4a(recordInfoList);

                            MainFrm.GetInstance().ErrorProcess(203, "");
                            this.ErrorProcess();
                        }
                        else
                        {
                            this.isError = true;

                            CleanM4a(recordInfoList);

                            MainFrm.GetInstance().ErrorProcess(204, "");
                            this.ErrorProcess();
                        }
                    }

                    // The dialog is already closed by ErrorProcess, so the method just stops.
                    if (this.isError)
                    {
                        return;
                    }

                    // CancelProcess sets CANCEL; the ERROR branch relies on it being changed
                    // elsewhere.
                    switch (this.workState)
                    {
                        // Removes the finished outputs and the file just written, which is not yet
                        // in the list; CancelProcess then closes without asking again, because
                        // workState is already CANCEL.
                        case (WORK_STATE.CANCEL):

                            CleanM4a(recordInfoList);
                            File.Delete(amrCopyFile.Path);

                            CancelProcess();
                            return;

                        case (WORK_STATE.ERROR):

                            CleanM4a(recordInfoList);

                            ErrorProcess();
                            return;

                        default:
                            break;
                    }

                    // The duration is read from the source recording, not from the M4A output.
                    MusicProperties prop        = await targetFile.Properties.GetMusicPropertiesAsync();

                    // The duration is truncated to whole milliseconds; it sets how long after the
                    // recording's start a stroke can still link to it.
                    long duration               = (long)prop.Duration.TotalMilliseconds;

                    Console.WriteLine(string.Format("Music Properties Duration: {0}_{1}", file.Name, prop.Duration.TotalMilliseconds));

                    // The recording's start time comes from its file name, and step 6 compares it
                    // directly with each stroke's ctime.
                    var startTime               = Util.GetMusicTime(file.Name);

                    var info                    = new RecordInfo()
                    {
                        filename                = fileName + ".m4a",
                        downtime                = startTime,
                        runningTime             = duration
                    };

                    Console.WriteLine("Audio Info ****");
                    Console.WriteLine("filename = " + info.filename);
                    Console.WriteLine("startTime = " + info.downtime);
                    Console.WriteLine("runningTime = " + info.runningTime);

                    // Added only after a transcode succeeds, so CleanM4a's list holds finished
                    // outputs only.
                    this.recordInfoList.Add(info);

                    // Resets the bar for the next recording and advances the file counter.
                    this.progressBar.Value      = 0;
                    this.labelFileCount.Text    = string.Format("{0} / {1}", cnt++, this.totalCount);
                    this.RefreshPercent();
                    targetFile  = null;
                    fileName    = null;
                }

                
                // Catches a cancel that arrived during the later awaits of the last recording,
                // such as reading its properties; CancelProcess has already closed the dialog.
                if (this.isError || this.workState == WORK_STATE.CANCEL)
                {
                    CleanM4a(this.recordInfoList);
                    return;
                }

                this.progressBar.Value      = 0;
                this.RefreshPercent();

                /*************************************************************************************************
                 *  [STEP 6] Dictionary 기반으로 필기 파일 가져오기
                 *************************************************************************************************/
                var dbCount                     = 0;

                // All stroke inserts share one transaction, so a failure on any file rolls back
                // the whole import.
                MainFrm.GetInstance().BeginTransaction(null);

                this.labelNotice0.Text          = Str.RECO_TransSync;

                try
                {
                    foreach (var item in offlineStrokeDictionary)
                    {
                        var strokeList          = item.Value;
                        // If a stroke table has no coordinate table with the same key, the indexer
                        // throws and the catch below rolls back with error 200.
                        var coordinateList      = offlineCoordinateDictionary[item.Key];

                        foreach (var stroke in strokeList)
                        {
                            var info            = new Stroke(1023);
                            info.section        = stroke.section;
                            info.owner          = stroke.owner;
                            info.book           = stroke.book;
                            info.page           = stroke.page;
                            info.color          = stroke.color;
                            info.downtime       = stroke.ctime;
                            // Up time is the start time plus the writing time, e.g. ctime 1000 and
                            // wtime 250 give 1250.
                            info.uptime         = stroke.ctime + stroke.wtime;

                            // Copies dotCount dots starting at fileOffset, e.g. offset 1 with 3
                            // dots takes indices 1–3; an index past the list throws into the catch
                            // below.
                            for (var m = 0; m < stroke.dotCount; m++)
                            {
                                info.dots.Add(coordinateList[stroke.fileOffset + m]);
                            }

                            //  audio link 지정
                            foreach (var audio in this.recordInfoList)
                            {
                                // A stroke links to a recording if it starts inside [start, start
                                // + duration). For audio starting at 10000 with a duration of
                                // 5000, a stroke at 12500 gets timems 2500, and one at 15000 gets
                                // no link. When several recordings match, the last one in the list
                                // wins.
                                if (info.downtime >= audio.downtime && info.downtime < (audio.downtime + audio.runningTime))
                                {
                                    JObject json            = new JObject();
                                    json.Add("type",        "audio");
                                    json.Add("timems",      (int)(info.downtime - audio.downtime));
                                    json.Add("filename",    audio.filename);

                                    info.inklink    = json.ToString();
                                    info.linkType   = "audio";
                                    info.linkUri    = audio.filename;
                                    info.linkTime   = (int)(info.downtime - audio.downtime);
                                }
                            }
                            
                            // Each stroke is inserted under the MAC address read from its table
                            // header.
                            MainFrm.GetInstance().InsertStroke(stroke.mac, info);
                        }

                        // Progress advances once per dictionary key, computed before dbCount
                        // increments, as in the parsing phase.
                        this.progressBar.Value  = 100 * dbCount / offlineStrokeDictionary.Count;
                        this.RefreshPercent();

                        dbCount++;
                    }
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    
                    CleanM4a(this.recordInfoList);

                    MainFrm.GetInstance().RollbackTransaction(null);

                    MainFrm.GetInstance().ErrorProcess(200, "");
                    this.DialogResult   = DialogResult.Cancel;
                    this.Close();
                    return;
                }
                
                MainFrm.GetInstance().CommitTransaction(null);

                this.progressBar.Value      = 100;

                this.labelFileCount.Text    = string.Format("{0} / {1}", this.totalCount, this.totalCount);

                this.RefreshPercent();

                offlineCoordinateDictionary = null;

                offlineStrokeDictionary     = null;

                targetFolder                = null;
            }
            catch(Exception e)
            {
                if (this.DialogResult.Equals(DialogResult.Cancel)) return;

                Console.WriteLine(e.Message);

                CleanM4a(this.recordInfoList);

                MainFrm.GetInstance().ErrorProcess(250, "");
                this.DialogResult       = DialogResult.Cancel;
                this.Close();

                return;
            }

            /*************************************************************************************************
             *  [STEP 7] 마무리 작업
             *************************************************************************************************/
            Finish();
        }

        /// <summary>
        /// Posts each update to the UI thread with BeginInvoke and truncates the value, e.g. 42.7
        /// shows as 42. Any exception from posting, such as after the form has closed, is
        /// swallowed.
        /// </summary>
        void TranscodeProgress(IAsyncActionWithProgress<double> asyncInfo, double percent)
        {
            try
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.progressBar.Value = (int)percent;
                    this.RefreshPercent();
                }));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Does nothing if a cancel or error already closed the dialog; otherwise it reloads the
        /// R100 panel data and swaps the progress controls for the completion view.
        /// </summary>
        private void Finish()
        {
            if (this.DialogResult == DialogResult.Cancel) return;

            this.state                  = SCENE.COMPLETE;

            RightR100Panel.GetInstance().InitializeData(true);

            this.btnCancel.Visible      = false;
            this.btnClose.Visible       = false;

            this.labelPercent.Visible   = false;
            this.progressBar.Visible    = false;

            this.labelFileCount.Visible = false;

            this.labelNotice0.Visible   = false;
            this.labelNotice1.Visible   = false;
            this.labelNotice2.Visible   = false;

            this.imgComplete.Visible    = true;

            this.labelComplete.Visible  = true;

            this.labelLocation.Visible  = true;
            this.labelLocation2.Visible = true;

            this.btnOK.Enabled          = true;

            this.Refresh();
        }

        /// <summary>
        /// Rebuilds the output folder path the same way DataTransfer does, then deletes each listed
        /// file that exists; files already gone are skipped.
        /// </summary>
        private void CleanM4a(List<RecordInfo> fileList)
        {
            var email   = BrareNor.Util.Encryption.EncryptAccount(Settings.GetInstance().account.email, MainFrm.GetInstance().encryptKey);
            if (Settings.GetInstance().account.email == "GUEST")
            {
                email   = "GUEST";
            }

            var dir     = Settings.GetInstance().saveLocation + "\\" + email + "\\";

            foreach (var item in fileList)
            {
                var path    = dir + "" + item.filename;

                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Used by every error path; the Cancel result it sets is what Finish and the outer catch
        /// in DataTransfer check later.
        /// </summary>
        private void ErrorProcess()
        {
            this.Refresh();

            this.DialogResult = DialogResult.Cancel;

            this.Close();
        }

        private void CancelProcess()
        {
            // Only a Yes answer cancels; once cancelled, the running method's own call closes without
            // asking again. Transcoding or parsing already in progress is not stopped here; the
            // running method later finds workState set to CANCEL and stops before the import.
            if (this.workState == WORK_STATE.CANCEL || MessageBox.Show(Str.DLG_RecoDataTransferCancel, "Pen Manager", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // workState is set before closing, so the running DataTransfer sees CANCEL at its
                // next check and removes what it made.
                this.workState = WORK_STATE.CANCEL;
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        //  데이터 무결성 체크
        private bool Checksum(ref byte[] bin, int start, int len)
        {
            byte chksum = 0;
            for (var n = 0; n < len; n++)
            {
                chksum += bin[start + n];
            }

            if (chksum != bin[start + len]) return false;

            return true;
        }

        /// <summary>
        /// Recenters the percentage and right-aligns the file counter to the bar's right edge: bar
        /// x 60 plus width 600 is 660, so a 40 px text goes to x 620.
        /// </summary>
        private void DlgR100DataTransfer_Paint(object sender, PaintEventArgs e)
        {
            Size ts                     = TextRenderer.MeasureText(this.labelPercent.Text, this.labelPercent.Font);
            this.labelPercent.Location  = new Point((panelMain.Size.Width - ts.Width) / 2, this.labelPercent.Location.Y);

            ts                          = TextRenderer.MeasureText(this.labelFileCount.Text, this.labelFileCount.Font);
            this.labelFileCount.Location    = new Point(this.progressBar.Location.X + this.progressBar.Width - ts.Width, this.labelFileCount.Location.Y);
        }

        /// <summary>
        /// Draws a one-pixel border in the l2 color on all four sides of the main panel.
        /// </summary>
        private void panelMain_Paint(object sender, PaintEventArgs e)
        {
            var size       = 1;
            var color      = MainFrm.GetInstance().l2;

            ControlPaint.DrawBorder(e.Graphics, panelMain.ClientRectangle,
                                color, size, ButtonBorderStyle.Solid,   // left
                                color, size, ButtonBorderStyle.Solid,   // top
                                color, size, ButtonBorderStyle.Solid,   // right
                                color, size, ButtonBorderStyle.Solid);  // bottom
        }

        /// <summary>
        /// components is never assigned here, so only the base disposal does work.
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
        /// Builds the controls and wires their events; Load later replaces the texts, fonts and
        /// several positions set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnClose           = new PictureBox();
            this.labelTitle         = new Label();
            this.panelMain          = new Panel();
            this.imgComplete        = new PictureBox();
            this.labelLocation2     = new Label();
            this.labelLocation      = new Label();
            this.labelComplete      = new Label();
            this.labelNotice1       = new Label();
            this.labelFileCount     = new Label();
            this.labelPercent       = new Label();
            this.labelNotice2       = new Label();
            this.progressBar        = new MetroProgressBar();
            this.btnOK              = new Button();
            this.btnCancel          = new Button();
            this.labelNotice0       = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgComplete)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Image     = Properties.Resources.ic_close;
            this.btnClose.Location  = new Point(730, 10);
            this.btnClose.Name      = "btnClose";
            this.btnClose.Size      = new Size(60, 60);
            this.btnClose.SizeMode  = PictureBoxSizeMode.AutoSize;
            this.btnClose.TabIndex  = 0;
            this.btnClose.TabStop   = false;
            this.btnClose.Click     += new EventHandler(this.btnClose_Click);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize    = true;
            this.labelTitle.Location    = new Point(40, 40);
            this.labelTitle.Name        = "labelTitle";
            this.labelTitle.Size        = new Size(107, 12);
            this.labelTitle.TabIndex    = 1;
            this.labelTitle.Text        = "RECO 데이터 이동";
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.labelNotice0);
            this.panelMain.Controls.Add(this.imgComplete);
            this.panelMain.Controls.Add(this.labelLocation2);
            this.panelMain.Controls.Add(this.labelLocation);
            this.panelMain.Controls.Add(this.labelComplete);
            this.panelMain.Controls.Add(this.labelNotice1);
            this.panelMain.Controls.Add(this.labelFileCount);
            this.panelMain.Controls.Add(this.labelPercent);
            this.panelMain.Controls.Add(this.labelNotice2);
            this.panelMain.Controls.Add(this.progressBar);
            this.panelMain.Location     = new Point(40, 117);
            this.panelMain.Name         = "panelMain";
            this.panelMain.Size         = new Size(720, 283);
            this.panelMain.TabIndex     = 2;
            this.panelMain.Paint        += new PaintEventHandler(this.panelMain_Paint);
            // 
            // imgComplete
            // 
            this.imgComplete.Image      = Properties.Resources.ic_checkmark;
            this.imgComplete.Location   = new Point(322, 47);
            this.imgComplete.Name       = "imgComplete";
            this.imgComplete.Size       = new Size(79, 84);
            this.imgComplete.SizeMode   = PictureBoxSizeMode.AutoSize;
            this.imgComplete.TabIndex   = 5;
            this.imgComplete.TabStop    = false;
            // 
            // labelLocation2
            // 
            this.labelLocation2.AutoSize    = true;
            this.labelLocation2.Location    = new Point(479, 211);
            this.labelLocation2.Name        = "labelLocation2";
            this.labelLocation2.Size        = new Size(191, 12);
            this.labelLocation2.TabIndex    = 5;
            this.labelLocation2.Text        = "C:\\USER\\sampleuser\\Documents";
            // 
            // labelLocation
            // 
            this.labelLocation.AutoSize     = true;
            this.labelLocation.Location     = new Point(411, 211);
            this.labelLocation.Name         = "labelLocation";
            this.labelLocation.Size         = new Size(65, 12);
            this.labelLocation.TabIndex     = 5;
            this.labelLocation.Text         = "저장 위치 :";
            // 
            // labelComplete
            // 
            this.labelComplete.AutoSize     = true;
            this.labelComplete.Location     = new Point(210, 147);
            this.labelComplete.Name         = "labelComplete";
            this.labelComplete.Size         = new Size(121, 12);
            this.labelComplete.TabIndex     = 5;
            this.labelComplete.Text         = "데이터 가져오기 완료";
            // 
            // labelNotice1
            // 
            this.labelNotice1.AutoSize      = true;
            this.labelNotice1.Location      = new Point(58, 199);
            this.labelNotice1.Name          = "labelNotice1";
            this.labelNotice1.Size          = new Size(311, 12);
            this.labelNotice1.TabIndex      = 5;
            this.labelNotice1.Text          = "* 데이터 백업 도중 USB 연결 해제시 작업이 중단됩니다.";
            // 
            // labelFileCount
            // 
            this.labelFileCount.AutoSize    = true;
            this.labelFileCount.Location    = new Point(620, 169);
            this.labelFileCount.Name        = "labelFileCount";
            this.labelFileCount.Size        = new Size(37, 12);
            this.labelFileCount.TabIndex    = 4;
            this.labelFileCount.Text        = "1 / 60";
            this.labelFileCount.TextAlign   = ContentAlignment.TopRight;
            // 
            // labelPercent
            // 
            this.labelPercent.AutoSize      = true;
            this.labelPercent.Location      = new Point(340, 87);
            this.labelPercent.Name          = "labelPercent";
            this.labelPercent.Size          = new Size(27, 12);
            this.labelPercent.TabIndex      = 4;
            this.labelPercent.Text          = "94%";
            // 
            // labelNotice2
            // 
            this.labelNotice2.AutoSize      = true;
            this.labelNotice2.Location      = new Point(58, 227);
            this.labelNotice2.Name          = "labelNotice2";
            this.labelNotice2.Size          = new Size(211, 12);
            this.labelNotice2.TabIndex      = 3;
            this.labelNotice2.Text          = "* 완료될 때까지 잠시만 기다려주세요.";
            // 
            // progressBar
            // 
            this.progressBar.Location       = new Point(60, 152);
            this.progressBar.Name           = "progressBar";
            this.progressBar.Size           = new Size(600, 5);
            this.progressBar.TabIndex       = 2;
            // 
            // btnOK
            // 
            this.btnOK.Location                 = new Point(656, 434);
            this.btnOK.Name                     = "btnOK";
            this.btnOK.Size                     = new Size(104, 30);
            this.btnOK.TabIndex                 = 3;
            this.btnOK.Text                     = "확인";
            this.btnOK.UseVisualStyleBackColor  = true;
            this.btnOK.Click                    += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location                 = new Point(499, 434);
            this.btnCancel.Name                     = "btnCancel";
            this.btnCancel.Size                     = new Size(104, 30);
            this.btnCancel.TabIndex                 = 4;
            this.btnCancel.Text                     = "취소";
            this.btnCancel.UseVisualStyleBackColor  = true;
            this.btnCancel.Click                    += new EventHandler(this.btnCancel_Click);
            // 
            // labelNotice0
            // 
            this.labelNotice0.AutoSize      = true;
            this.labelNotice0.Location      = new Point(58, 172);
            this.labelNotice0.Name          = "labelNotice0";
            this.labelNotice0.Size          = new Size(199, 12);
            this.labelNotice0.TabIndex      = 6;
            this.labelNotice0.Text          = "* 필기 데이터를 변환하는 중입니다.";
            // 
            // DlgR100DataTransfer
            // 
            this.AutoScaleDimensions    = new SizeF(7F, 12F);
            this.AutoScaleMode          = AutoScaleMode.Font;
            this.ClientSize             = new Size(800, 500);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox            = false;
            this.MinimizeBox            = false;
            this.Name                   = "DlgR100DataTransfer";
            this.Resizable              = false;
            this.Style                  = MetroColorStyle.White;
            this.Load                   += new EventHandler(this.DlgR100DataTransfer_Load);
            this.Paint                  += new PaintEventHandler(this.DlgR100DataTransfer_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgComplete)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
