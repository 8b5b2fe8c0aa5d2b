/*
 * Manages one Bluetooth smart pen. It scans through a dialog, connects with a ten-second timeout,
 * counts failures, handles the password and authentication steps, and turns live dots into strokes
 * that are either played or recorded and stored. The constructor wires every client and controller
 * event to a handler, and most handlers post their UI work to the main form with BeginInvoke. The
 * connection moves through STATE: Connect sets CONNECTING, MController_Connected sets CONNECTED
 * for an allowed V2 pen, MController_Authenticated sets AUTHORIZED and sends the follow-up
 * requests, and a disconnect or timeout returns to WAITING. Renaming writes the name to the studio
 * profile, then on success to the notes profile, and keeps the SQLite pens row in step.
 */
using Agent.Dialogs;
using Agent.Panels;
using log4net;
using Melrirel.Net;
using Melrirel.Net.Bluetooth;
using Melrirel.Net.Protocol.V2.Model.Response;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Agent.Models
{
    /// <summary>
    /// Inherits from Device the fields profileName, mac, devName, subName, battery, memory and
    /// firmware versions, which this class fills from pen events.
    /// </summary>
    public class PeldevioPen : Device
    {
        /// <summary>
        /// Taken from ConnectedEventArgs.MaxForce and copied into the stroke at every pen-down.
        /// </summary>
        public int maxForce;
        /// <summary>
        /// Set true only when the pen's sub-name starts, case-insensitively, with an entry of
        /// Settings.allowedPenList. MController_Connected resets it before checking, and
        /// MController_Authenticated disconnects unless it is true.
        /// </summary>
        bool isOK;
        public bool isConnected;

        /// <summary>
        /// Holds the last name passed to ChangePenName. Once the studio profile write succeeds, it
        /// becomes profileName and the stored database value.
        /// </summary>
        public string penProfileNameBefore;

        /// <summary>
        /// True when the name was filled in automatically from subName after an empty profile read.
        /// It suppresses the "name changed" notification for that write.
        /// </summary>
        bool isInitialSetName;
        /// <summary>
        /// Tells the write-result handler which profile a result belongs to. ChangePenName sets it
        /// true for the studio profile, and ChangePenNamePeldevioNote sets it false for the notes
        /// profile.
        /// </summary>
        bool isPeldevioStudioProfileChange;

        /// <summary>
        /// These commands are shared with the main form, so every use here clears Parameters before
        /// and after running.
        /// </summary>
        SQLiteCommand command = MainFrm.GetInstance().command;
        SQLiteCommand notesCommand = MainFrm.GetInstance().notesCommand;

        /// <summary>
        /// One stroke buffer reused for every live stroke. It is cleared at each pen-down and
        /// pen-up.
        /// </summary>
        Stroke stroke = new Stroke(1023);

        /// <summary>
        /// Held true while Disconnect(true) awaits the client, so the disconnect handler skips its
        /// message box during that window.
        /// </summary>
        bool doNotNoti;
        /// <summary>
        /// Wall-clock milliseconds. lastPenUpTime moves only when a stroke is recorded,
        /// lastPenDownTime at every pen-down, and GetPlayState compares the two.
        /// </summary>
        long lastPenUpTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        long lastPenDownTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();

        private GenericBluetoothPenClient _client;
        PenController _controller;

        /// <summary>
        /// Created on the first Scan and kept afterwards. Scan results are added to it from
        /// _client_onAddPenController.
        /// </summary>
        DlgScan dlgScan;
        DlgPassword dlgPassword;
        /// <summary>
        /// Set once EnterPassword has sent a password. A later password request then means that
        /// attempt was refused, so the open dialog is switched to error mode. Cleared on
        /// authentication or on Cancel.
        /// </summary>
        bool isPasswordEntered = false;
        /// <summary>
        /// Lets only one of the two failure paths, the awaited connect in Connect or OnTimer, show
        /// a failure message per attempt. Each Connect resets it.
        /// </summary>
        bool isErrorShown = false;

        /// <summary>
        /// Public flag. When authentication succeeds while it is set and dlgScan exists, DialogOK
        /// is called on the scan dialog and the flag is cleared.
        /// </summary>
        public bool isScanning = false;
        public string password = "";
        public STATE state;
        /// <summary>
        /// Counts failed connection attempts. For example, failures one and two show
        /// DLG_ConnectionFailed, and the third shows DLG_ConnectionFailed3 and resets the count to
        /// 0.
        /// </summary>
        int failCount;
        /// <summary>
        /// Filled by MController_OfflineDataListReceived and cleared at each authentication before
        /// the list is requested again.
        /// </summary>
        public List<OfflineDataInfo> offList = new List<OfflineDataInfo>();
        bool isOnStroke;

        /// <summary>
        /// Ten-second connection timeout. Connect creates it, and Connect, MController_Connected or
        /// OnTimer stops and discards it.
        /// </summary>
        System.Timers.Timer timer;

        /// <summary>
        /// Every instance gets its own controller and client, including the placeholder pens
        /// created for each scan result.
        /// </summary>
        public PeldevioPen()
        {
            profileName = "";
            mac = "";
            devName = "";
            subName = "";
            battery = 0;
            memoryTotal = 0;
            memoryFree = 0;
            firmVersion = "";
            lastFirmVersion = "";
            maxForce = 0;
            isConnected = false;
            state = STATE.WAITING;
            failCount = 0;

            // The client is built around this controller, and the handlers below receive events
            // from both.
            _controller = new PenController();
            _client = new GenericBluetoothPenClient(_controller);
            _client.onStopSearch += _client_onStopSearch;
            _client.onUpdatePenController += _client_onUpdatePenController;
            _client.onAddPenController += _client_onAddPenController;

            _controller.PenStatusReceived += MController_PenStatusReceived;
            _controller.Connected += MController_Connected;
            _controller.Disconnected += MController_Disconnected;
            _controller.Authenticated += MController_Authenticated;
            _controller.DotReceived += MController_DotReceived;
            _controller.PasswordRequested += MController_PasswordRequested;
            _controller.PenProfileReceived += Mcontroller_PenProfileReceived;
            _controller.BatteryAlarmReceived += MController_BatteryAlarmReceived;
            _controller.OfflineDataListReceived += MController_OfflineDataListReceived;
            _controller.OfflineDataDownloadStarted += MController_OfflineDataDownloadStarted;
            _controller.OfflineStrokeReceived += MController_OfflineStrokeReceived;
            _controller.OfflineDownloadFinished += MController_OfflineDownloadFinished;
            _controller.FirmwareInstallationStarted += MController_FirmwareInstallationStarted;
            _controller.FirmwareInstallationStatusUpdated += MController_FirmwareInstallationStatusUpdated;
            _controller.FirmwareInstallationFinished += MController_FirmwareInstallationFinished;
        }

        /// <summary>
        /// This instance only hosts the scan. On OK, the selected pen, a separate PeldevioPen made
        /// in _client_onAddPenController, is added to the main form's list and told to connect. The
        /// watcher is stopped however the dialog closes.
        /// </summary>
        public void Scan()
        {
            if (dlgScan == null)
            {
                dlgScan = new DlgScan();
                dlgScan.SetParent(this);
                // Stopping first means a watcher left running restarts as a fresh scan.
                _client.StopLEAdvertisementWatcher();
                _client.StartLEAdvertisementWatcher();
                int x = MainFrm.GetInstance().Location.X;
                int y = MainFrm.GetInstance().Location.Y;
                int w = MainFrm.GetInstance().Size.Width;
                int h = MainFrm.GetInstance().Size.Height;

                int dlgWidth = dlgScan.Size.Width;
                int dlgHeight = dlgScan.Size.Height;
                dlgScan.StartPosition = FormStartPosition.Manual;
                // Centres the dialog on the main form. For example, a form at x=100 and 800 wide
                // with a 400-wide dialog gives 100 + 400 - 200 = 300.
                dlgScan.Location = new System.Drawing.Point(x + w / 2 - dlgWidth / 2, y + h / 2 - dlgHeight / 2);

                // ShowDialog blocks until the dialog closes, while scan results keep arriving
                // through _client_onAddPenController.
                switch (dlgScan.ShowDialog())
                {
                    case DialogResult.OK:   // dlgScan에서 Connection 버튼을 눌렀을 때
                        _client.StopLEAdvertisementWatcher();
                        MainFrm.GetInstance().AddPen(dlgScan.GetSelected());
                        dlgScan.GetSelected().Connect();
                        break;
                    default:
                        _client.StopLEAdvertisementWatcher(); // 이 스캔에 대한 작업이 완료되면 스캔을 중지해야 한다.
                        break;
                }
            }
            else
            {
                Rescan();
            }
        }

        /// <summary>
        /// Runs only once dlgScan exists. It empties the list and restarts the watcher without
        /// showing the dialog again, which is all later Scan calls do.
        /// </summary>
        public void Rescan()
        {
            if (dlgScan != null)
            {
                dlgScan.Clear();
                _client.StopLEAdvertisementWatcher();
                _client.StartLEAdvertisementWatcher();
            }
        }

        #region Controller Event

        /// <summary>
        /// Runs for each advertised pen. MAC addresses already in the main form's penList are
        /// skipped, and any other pen becomes a new PeldevioPen carrying only its name and MAC.
        /// </summary>
        private async void _client_onAddPenController(IPenClient sender, Melrirel.Net.Bluetooth.PenInformation args) // 펜이 스캔되었을 때
        {
            Console.WriteLine(args.Name + ", " + args.MacAddress);
            for (int i = 0; i < MainFrm.GetInstance().penList.Count; i++) // 이미 추가된 펜이라면 패스
            {
                if (MainFrm.GetInstance().penList[i].mac == args.MacAddress)
                {
                    return;
                }
            }
            PeldevioPen pen = new PeldevioPen()
            {
                profileName = args.Name,
                mac = args.MacAddress
            };
                        
            // Posted to the UI thread so the dialog is changed only by the thread that owns it.
            MainFrm.GetInstance().BeginInvoke((MethodInvoker)(() => // dropdown에 스캔된 펜 추가
            {
                dlgScan.Add(pen);
            }));
        }

        private async void _client_onUpdatePenController(IPenClient sender, Melrirel.Net.Bluetooth.PenUpdateInformation args)
        {
        }

        private async void _client_onStopSearch(IPenClient sender, Windows.Devices.Bluetooth.BluetoothError args)
        {
        }

        /// <summary>
        /// UsedMem is treated as a percentage because memoryTotal is fixed at 100. For example,
        /// UsedMem 75 gives memoryFree 25, which triggers the storage alert. The alerts repeat on
        /// every status that is still low.
        /// </summary>
        private async void MController_PenStatusReceived(IPenClient sender, PenStatusReceivedEventArgs args) // pen status를 계속 받는 역할
        {
            MainFrm.GetInstance().BeginInvoke((MethodInvoker)(() =>
            {
                memoryTotal = 100;
                memoryFree = memoryTotal - args.UsedMem;
                if (memoryFree <= 30)
                {
                    // Sets the current thread's language from Settings before reading Str text, as
                    // every message in this class does.
                    MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                    // The '#' in the template is replaced by the number, for example "#" becomes
                    // "25".
                    string str = Str.DLG_StorageAlert.Replace("#", memoryFree.ToString());
                    MainFrm.GetInstance().ShowNotification(str, 3000);
                }
                battery = args.Battery;
                // Values above 100 are clamped. The battery alert also requires
                // Settings.isAlertBattery, while the storage alert does not.
                if (battery > 100) { battery = 100; }
                if (battery <= 30 && Settings.GetInstance().isAlertBattery)
                {
                    MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                    string str = Str.DLG_BatteryAlert.Replace("#", battery.ToString());
                    MainFrm.GetInstance().ShowNotification(str, 3000);
                }
                MainFrm.GetInstance().RefreshPenList();
            }));
        }

        /// <summary>
        /// Checks the allowed prefix again, this time against subName set in MController_Connected.
        /// This method only ever sets isOK to true. An unsupported pen gets a message and no
        /// dialog.
        /// </summary>
        private async void MController_PasswordRequested(IPenClient sender, PasswordRequestedEventArgs args)
        {
            // 패스워드 요청
            MainFrm.GetInstance().BeginInvoke((MethodInvoker)(() =>
            {
                string[] allowedPenList = Settings.GetInstance().allowedPenList;
                foreach (var penString in allowedPenList)
                {
                    if (subName.ToLower().StartsWith(penString.ToLower()))
                    {
                        isOK = true;
                        break;
                    }
                }
                if (isOK)
                {
                    // Reuses the dialog only after a password was sent. Otherwise it starts fresh.
                    if (dlgPassword == null || !isPasswordEntered)
                    {
                        dlgPassword = new DlgPassword(this, DlgPassword.MODE.INPUT);
                    }
                    // Each request refreshes the reset and retry counts the pen reports.
                    dlgPassword.Clear();
                    dlgPassword.SetResetCount(args.ResetCount);
                    dlgPassword.SetRetryCount(args.RetryCount);
                    // A repeat request after a sent password only switches the existing dialog to
                    // error mode and does not show it again.
                    if (isPasswordEntered)
                    {
                        dlgPassword.SetErrorMode(true);
                    }
                    else
                    {
                        int x = MainFrm.GetInstance().Location.X;
                        int y = MainFrm.GetInstance().Location.Y;
                        int w = MainFrm.GetInstance().Size.Width;
                        int h = MainFrm.GetInstance().Size.Height;

                        int dlgWidth = dlgPassword.Size.Width;
                        int dlgHeight = dlgPassword.Size.Height;
                        dlgPassword.StartPosition = FormStartPosition.Manual;
                        dlgPassword.Location = new System.Drawing.Point(x + w / 2 - dlgWidth / 2, y + h / 2 - dlgHeight / 2);

                        // The modal dialog blocks this UI callback. Only Cancel disconnects and
                        // discards it. Any other close leaves it for MController_Authenticated to
                        // close and dispose.
                        switch (dlgPassword.ShowDialog())
                        {
                            case DialogResult.Cancel:
                                Disconnect();
                                dlgPassword.Dispose();
                                dlgPassword = null;
                                isPasswordEntered = false;
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                    MainFrm.GetInstance().MessageBoxShow(Str.DLG_NotSupportedPen, MessageBoxButtons.OK, MessageBoxIcon.None);
                }
            }));
        }

        /// <summary>
        /// Called with the typed password. When the client is not alive it returns false, and
        /// isPasswordEntered stays unchanged, though the password is still stored.
        /// </summary>
        public bool EnterPassword(string password)
        {
            this.password = password;
            if (_client.Alive)
            {
                _controller.InputPassword(this.password);
                isPasswordEntered = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds live strokes. PEN_DOWN starts a fresh stroke with its page address and
        /// timestamps, PEN_MOVE appends, and PEN_UP decides between symbol, play and record. The
        /// page key is "section.owner.note.page", and the note key is the same without the page.
        /// </summary>
        private async void MController_DotReceived(IPenClient sender, DotReceivedEventArgs args) // 점 찍기 이벤트
        {
            string pageSimpleInfo = string.Format("{0}.{1}.{2}.{3}", args.Dot.Section, args.Dot.Owner, args.Dot.Note, args.Dot.Page);
            string noteSimpleInfo = string.Format("{0}.{1}.{2}", args.Dot.Section, args.Dot.Owner, args.Dot.Note);
            switch (args.Dot.DotType)
            {
                case DotTypes.PEN_DOWN:
                    Console.WriteLine("Controller: " + args.Dot.ToString());
                    if (isOnStroke)
                    {
                        Console.WriteLine("Already on Stroke!!!");
                    }
                    isOnStroke = true;
                    // If a stroke still holds dots at pen-down because no PEN_UP cleared it, it is
                    // stored first so its dots are kept.
                    if (stroke.dots.Count > 0)
                    {
                        Console.WriteLine("Something wrong!");
                        MainFrm.GetInstance().InsertStroke(mac, stroke);
                    }
                    stroke.Clear();
                    stroke.maxForce = maxForce;
                    stroke.section = args.Dot.Section;
                    stroke.owner = args.Dot.Owner;
                    stroke.book = args.Dot.Note;
                    stroke.page = args.Dot.Page;
                    // Both times start at the first dot's pen timestamp, and uptime advances with
                    // every later dot.
                    stroke.downtime = args.Dot.Timestamp;
                    stroke.uptime = args.Dot.Timestamp;
                    stroke.dots.Add(new CDot(args.Dot));
                    // Wall-clock time, not the pen timestamp, so it can be compared with
                    // lastPenUpTime in GetPlayState.
                    lastPenDownTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                    break;
                case DotTypes.PEN_MOVE:
                    stroke.dots.Add(new CDot(args.Dot));
                    stroke.uptime = args.Dot.Timestamp;
                    break;
                case DotTypes.PEN_UP:
                    Console.WriteLine("Controller: " + args.Dot.ToString());
                    // A stroke that WriteNoteInfo and CheckSymbol both accept is taken as a
                    // symbol.
                    if (MainFrm.GetInstance().WriteNoteInfo(noteSimpleInfo) && MainFrm.GetInstance().CheckSymbol(stroke))
                    {
                        // A symbol stroke is neither played nor stored, and the buffer is still
                        // cleared below.
                        Console.WriteLine("SYMBOL");
                    }
                    else
                    {
                        // The up dot is added before classification so GetPlayState sees the full
                        // duration and path.
                        stroke.uptime = args.Dot.Timestamp;
                        stroke.dots.Add(new CDot(args.Dot));
                        PlayState playState = GetPlayState(stroke);
                        if (playState == PlayState.PLAY)
                        {
                            // Play receives the page key and the pen-up position.
                            MainFrm.GetInstance().Play(pageSimpleInfo, args.Dot.X, args.Dot.Y);
                        }
                        else if (playState == PlayState.RECORD)
                        {
                            Console.WriteLine("RECORD");
                            MainFrm.GetInstance().Record(stroke);
                            // Only strokes with more than two dots are stored. For example, a
                            // down-then-up stroke of two dots is passed to Record but not
                            // inserted.
                            if (stroke.dots.Count > 2)
                            {
                                Console.WriteLine("INSERT");
                                MainFrm.GetInstance().InsertStroke(mac, stroke);
                            }
                            // Only recorded strokes move this time, so played taps never open the
                            // 700 ms window in GetPlayState.
                            lastPenUpTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                        }
                    }
                    // Cleared in every branch, including symbols, so the next pen-down starts
                    // empty.
                    stroke.Clear();
                    isOnStroke = false;
                    break;
            }
        }
        
        /// <summary>
        /// Proceeds only for an allowed pen in CONNECTED. Anything else is disconnected. On success
        /// it finishes the UI side, then sends requests whose answers arrive in
        /// MController_PenStatusReceived, Mcontroller_PenProfileReceived and
        /// MController_OfflineDataListReceived.
        /// </summary>
        private async void MController_Authenticated(IPenClient sender, object args)
        {
            Console.WriteLine("Controller: Authorized");
            if (isOK && state == STATE.CONNECTED)
            {
                if (isScanning && dlgScan != null)
                {
                    dlgScan.DialogOK();
                    isScanning = false;
                }
                isPasswordEntered = false;
                state = STATE.AUTHORIZED;
                isConnected = true;
                // Cleared before RequestOfflineDataList, so the list holds only this connection's
                // entries.
                offList.Clear();
                MainFrm.GetInstance().BeginInvoke((MethodInvoker)(() =>
                {
                    if(dlgPassword != null)
                    {
                        dlgPassword.CloseForm();
                        dlgPassword.Dispose();
                        dlgPassword = null;
                    }
                    Util.PlaySound(MainFrm.SOUND.CONNECT);
                    if (!Settings.GetInstance().isMinimizeNoti)
                    {
                        MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                        MainFrm.GetInstance().ShowNotification(Str.DLG_Connected, 3000);
                    }
                    MainFrm.GetInstance().RefreshPenList();
                }));
                _controller.RequestPenStatus();
                // Reads the key from the studio profile. The result comes back as a ReadValue
                // profile event.
                _controller.ReadProfileValues(Settings.GetInstance().peldevioStudioProfileName, new[] { Settings.GetInstance().keyName });
                _client.StopLEAdvertisementWatcher();
                _controller.AddAvailableNote();

                _controller.RequestOfflineDataList(); // 펜 인식했을 때 offline 데이터 조회

                // devName is never assigned in this class, so the lookup uses whatever Device
                // holds.
                lastFirmVersion = Util.GetLastFirmVersion(devName);
                Console.WriteLine(devName + " lastVersion: " + lastFirmVersion);
            }
            else
            {
                await _client.Disconnect();
            }
        }

        /// <summary>
        /// Any Failed result returns here. ReadValue syncs the name with the database, and
        /// WriteValue drives the two-step rename.
        /// </summary>
        void Mcontroller_PenProfileReceived(IPenClient sender, PenProfileReceivedEventArgs args)
        {
            if (args.Result == PenProfileReceivedEventArgs.ResultType.Failed)
            {
                Console.WriteLine("PenProfile Failed");
                return;
            }

            switch (args.Type)
            {
                case PenProfileReceivedEventArgs.PenProfileType.ReadValue: // read profile value 명령을 보냈을 때
                    {
                        // Empty when the profile or key is missing, access is denied or no entry
                        // succeeded.
                        profileName = ReadProfileValue(args);
                        MainFrm.GetInstance().BeginInvoke((MethodInvoker)(() =>
                        {
                            command.CommandText = "SELECT profilename FROM pens WHERE mac = @mac";
                            command.Parameters.Clear();
                            command.Parameters.AddWithValue("@mac", mac);
                            // Looks up the stored name for this MAC so the database is written
                            // only when the name differs.
                            string dbpen = (string)command.ExecuteScalar();
                            command.Parameters.Clear();
                            // An empty profile value, which ReadProfileValue also returns on any
                            // failure, makes the pen name fall back to the sub-name, and that name
                            // is written to the pen. ChangePenName writes only a name that differs
                            // from profileName and clears isInitialSetName, so both are set after it.
                            if (profileName == "") // 기본 프로파일의 프로파일네임이 비어 있을 때
                            {
                                ChangePenName(subName);
                                isInitialSetName = true;
                                profileName = subName;
                            }
                            if (profileName != dbpen)
                            {
                                command.CommandText = "UPDATE pens SET profilename = @profilename WHERE mac = @mac";
                                command.Parameters.Clear();
                                command.Parameters.AddWithValue("@profilename", profileName);
                                command.Parameters.AddWithValue("@mac", mac);
                                command.ExecuteNonQuery();
                                command.Parameters.Clear();
                                MainFrm.GetInstance().RefreshPenList();
                            }
                        }));
                        break;
                    }
                case PenProfileReceivedEventArgs.PenProfileType.WriteValue:
                    {
                        MainFrm.GetInstance().BeginInvoke((MethodInvoker)(() =>
                        {
                            // Write results carry one status per key, and only the first is
                            // checked.
                            PenProfileWriteValueEventArgs cast = args as PenProfileWriteValueEventArgs;
                            if (args.Result == PenProfileReceivedEventArgs.ResultType.Failed)
                            {
                                MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                                MessageBoxEx.Show(MainFrm.GetInstance(), Str.DLG_ChangeNameFailed, "Pen Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }

                            // 17 is 0x11, which ReadProfileValue logs as a missing profile. The
                            // profile named by the flag is created and the write repeated, and
                            // that write's result returns here. For example, on a pen without the
                            // studio profile: status 17, then create and write, then status 0,
                            // then the notes write.
                            if (cast.Data[0].Status == 17) // status가 17이라면 존재하지 않는 프로파일 이므로 생성해준다.
                            {
                                byte[][] data = new byte[1][];
                                data[0] = Encoding.UTF8.GetBytes(profileName);
                                if (isPeldevioStudioProfileChange)
                                {
                                    _controller.CreateProfile(Settings.GetInstance().peldevioStudioProfileName, Settings.GetInstance().profilePasswordStudio);
                                    _controller.WriteProfileValues(Settings.GetInstance().peldevioStudioProfileName, Settings.GetInstance().profilePasswordStudio, new[] { Settings.GetInstance().keyName }, data);
                                }
                                else
                                {
                                    _controller.CreateProfile(Settings.GetInstance().brareNorProfileName, Settings.GetInstance().profilePasswordNotes);
                                    _controller.WriteProfileValues(Settings.GetInstance().brareNorProfileName, Settings.GetInstance().profilePasswordNotes, new[] { Settings.GetInstance().keyName }, data);
                                }
                                return;
                            }
                            // Any other nonzero status is shown together with its code.
                            if (cast.Data[0].Status != 0)
                            {
                                MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                                MessageBoxEx.Show(MainFrm.GetInstance(), Str.DLG_ChangeNameFailed + "\nResult: " + cast.Data[0].Status, "Pen Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                            // After the studio profile write succeeds, the same name is saved and
                            // then written to the notes profile. That second write sets
                            // isPeldevioStudioProfileChange to false, so this chain runs only once.
                            if (isPeldevioStudioProfileChange)
                            {
                                if (!isInitialSetName)
                                {
                                    MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                                    MainFrm.GetInstance().ShowNotification(Str.DLG_ChangeNameComplete, 3000);
                                }
                                command.CommandText = "UPDATE pens SET profilename = @profilename WHERE mac = @mac";
                                command.Parameters.Clear();
                                // Stores penProfileNameBefore, the name requested in
                                // ChangePenName.
                                command.Parameters.AddWithValue("@profilename", penProfileNameBefore);
                                command.Parameters.AddWithValue("@mac", mac);
                                command.ExecuteNonQuery();
                                command.Parameters.Clear();
                                this.profileName = penProfileNameBefore;
                                MainFrm.GetInstance().RefreshPenList();
                                ChangePenNamePeldevioNote(profileName);
                            }
                        }));
                        break;
                    }
            }
        }
        
        /// <summary>
        /// Returns the first entry with status 0, decoded as UTF-8, and logs the reason for each
        /// other entry. Returns an empty string if none succeeded. It casts to
        /// PenProfileReadValueEventArgs, so it only suits ReadValue events.
        /// </summary>
        private string ReadProfileValue(PenProfileReceivedEventArgs penProfileReceivedEventArgs)
        {
            var data = ((PenProfileReadValueEventArgs)penProfileReceivedEventArgs).Data;
            foreach (var results in data)
            {
                switch (results.Status)
                {
                    case 0:
                        Console.WriteLine("key : " + results.Key + ", Value : " + Encoding.UTF8.GetString(results.Data));
                        return Encoding.UTF8.GetString(results.Data);
                    case 1:
                        Console.WriteLine("Read value Failure:key[" + results.Key + "]");
                        break;
                    case 0x11:
                        Console.WriteLine("Do not exist profile:" + penProfileReceivedEventArgs.ProfileName);
                        break;
                    case 0x21:
                        Console.WriteLine("Do not exist key:[" + results.Key + "]");
                        break;
                    case 0x30:
                        Console.WriteLine("Permission Denied. Check your password");
                        break;
                    default:
                        Console.WriteLine("Read value Error " + penProfileReceivedEventArgs.Status);
                        break;
                }
            }
            return "";
        }

        /// <summary>
        /// The sound and message follow only when isConnected is still true. Disconnect clears that
        /// flag before asking the client to disconnect.
        /// </summary>
        private async void MController_Disconnected(IPenClient sender, object args)
        {
            Console.WriteLine("Controller: Disconnected");
            MainFrm.GetInstance().BeginInvoke((MethodInvoker)(() =>
            {
                if (isConnected)
                {
                    Util.PlaySound(MainFrm.SOUND.DISCONNECT);
                    if (!Settings.GetInstance().isMinimizeNoti && !doNotNoti)
                    {
                        MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                        MainFrm.GetInstance().MessageBoxShow(Str.DLG_Disconnected, MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                }
                isConnected = false;
                // If the right panel is showing the pen view, the main form is switched with
                // SetState(0).
                if(RightPanel.GetInstance().GetState() == RightPanel.STATE.PEN)
                {
                    MainFrm.GetInstance().SetState(0);
                }
                MainFrm.GetInstance().RefreshPenList();
            }));
            // Set on the event thread, ahead of the queued UI work, so Connect can start a new
            // attempt right away.
            state = STATE.WAITING;
        }
        

        /// <summary>
        /// Accepts only V2-protocol pens whose sub-name starts, case-insensitively, with an allowed
        /// prefix. For example, prefix "abc" matches sub-name "ABC-1". Accepted pens record their
        /// details and reach CONNECTED. Others are disconnected with a message.
        /// </summary>
        private async void MController_Connected(IPenClient sender, ConnectedEventArgs args)
        {
            Console.WriteLine("Controller: Connected");
            isOK = false;
            // The link is up, so the timeout is dropped. Authentication after this point is not
            // timed.
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }

            // When PenController is null, the comparison is false and the pen is rejected.
            if (sender.PenController?.Protocol == Protocols.V2)
            {
                string[] allowedPenList = Settings.GetInstance().allowedPenList;
                foreach (var penString in allowedPenList)
                {
                    if (args.SubName.ToLower().StartsWith(penString.ToLower()))
                    {
                        isOK = true;
                        break;
                    }
                }
            }
            else
            {
                isOK = false;
            }

            if (isOK)
            {
                string macString = Util.ToMacForm(args.MacAddress);
                // The MAC is rewritten with Util.ToMacForm, the form used for database lookups and
                // penList comparisons.
                mac = macString;
                maxForce = args.MaxForce;
                firmVersion = args.FirmwareVersion;
                subName = args.SubName;
                state = STATE.CONNECTED;
                _client.StopLEAdvertisementWatcher();
            }
            else
            {
                Disconnect();
                MainFrm.GetInstance().BeginInvoke((MethodInvoker)(() =>
                {
                    MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
                    MainFrm.GetInstance().MessageBoxShow(Str.DLG_NotSupportedPen, MessageBoxButtons.OK, MessageBoxIcon.None);
                }));
            }
        }

        /// <summary>
        /// Only appends to the list. Clearing happens in MController_Authenticated before the list
        /// is requested.
        /// </summary>
        private async void MController_OfflineDataListReceived(
          IPenClient sender,
          OfflineDataListReceivedEventArgs args
        )
        {
            foreach (OfflineDataInfo offNote in args.OfflineNotes)
            {
                offList.Add(offNote);
            }
        }

        /// <summary>
        /// The alarm only triggers a status request. Battery value and alert come from
        /// MController_PenStatusReceived.
        /// </summary>
        private void MController_BatteryAlarmReceived(IPenClient sender, BatteryAlarmReceivedEventArgs args)
        {
            _controller?.RequestPenStatus();
        }

        private async void MController_OfflineDataDownloadStarted(IPenClient sender, object args)
        {
        }

        private async void MController_OfflineStrokeReceived(IPenClient sender, OfflineStrokeReceivedEventArgs args)
        {
        }

        private async void MController_OfflineDownloadFinished(IPenClient sender, SimpleResultEventArgs args)
        {
        }

        private async void MController_FirmwareInstallationStarted(IPenClient sender, object args)
        {
        }

        private async void MController_FirmwareInstallationFinished(IPenClient sender, SimpleResultEventArgs args)
        {
        }

        private async void MController_FirmwareInstallationStatusUpdated(IPenClient sender, ProgressChangeEventArgs args)
        {
        }

        #endregion

        /// <summary>
        /// Clears isConnected before the await so the disconnect handler plays no sound and shows
        /// no message. Passing true also suppresses the message while the await runs. As an async
        /// void method, callers cannot wait for it.
        /// </summary>
        public async void Disconnect(bool isNoticeOff = false)
        {
            if (isNoticeOff)
            {
                doNotNoti = true;
            }
            isConnected = false;
            await _client.Disconnect();
            if (isNoticeOff)
            {
                doNotNoti = false;
            }
        }

        /// <summary>
        /// Checks the adapter, then acts only from WAITING. It drops any old link, sets CONNECTING,
        /// clears the password and starts the ten-second timer before awaiting the client connect.
        /// panel.Ready runs after every attempt made from WAITING, but not after adapter errors or
        /// calls made in other states.
        /// </summary>
        public async void Connect(PenLightPanel panel = null)
        {
            MainFrm.GetInstance().SetLanguage(Settings.GetInstance().language, Thread.CurrentThread);
            // Results 1 and 2 end the call with their messages. Any other value lets the
            // connection go ahead.
            int enabled = Util.CheckBluetoothAdapter();
            isErrorShown = false;
            if (enabled == 1)
            {
                MainFrm.GetInstance().MessageBoxShow(Str.DLG_BluetoothOff, MessageBoxButtons.OK, MessageBoxIcon.None);
                return;
            }
            else if (enabled == 2)
            {
                MainFrm.GetInstance().MessageBoxShow(Str.DLG_BluetoothNotSupportLE, MessageBoxButtons.OK, MessageBoxIcon.None);
                return;
            }
            if (state == STATE.WAITING)
            {
                Console.WriteLine("Try Connecting...");
                await _client.Disconnect();
                state = STATE.CONNECTING;
                password = "";

                if (timer != null)
                {
                    timer.Stop();
                    timer.Close();
                    timer = null;
                }
                // Fires after 10,000 ms. Setting Enabled starts it, and Elapsed runs off the UI
                // thread, so OnTimer posts its UI work.
                timer = new System.Timers.Timer();
                timer.Interval = 10000;
                timer.Stop();
                timer.Enabled = true;
                timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
                bool result = await _client.Connect(mac);
                // Discarded whether or not the connect succeeded, so the timer covers only the
                // connect call itself.
                if (timer != null)
                {
                    timer.Stop();
                    timer.Close();
                    timer = null;
                }

                // Counts a failure only if the timeout has not already reset state to WAITING and
                // no message was shown. For example, the third counted failure shows
                // DLG_ConnectionFailed3 and sets failCount back to 0.
                if (state != STATE.WAITING && !result && !isConnected && !isErrorShown)
                {
                    failCount++;
                    isErrorShown = true;
                    if (failCount >= 3)
                    {
                        failCount = 0;
                        MainFrm.GetInstance().MessageBoxShow(Str.DLG_ConnectionFailed3, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        MainFrm.GetInstance().RefreshPenList();
                        MainFrm.GetInstance().ShowMainForm();
                        state = STATE.WAITING;
                    }
                    else
                    {
                        MainFrm.GetInstance().MessageBoxShow(Str.DLG_ConnectionFailed, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        MainFrm.GetInstance().RefreshPenList();
                        MainFrm.GetInstance().ShowMainForm();
                        state = STATE.WAITING;
                    }
                }
                if(panel != null)
                {
                    panel.Ready();
                }
            }
        }

        /// <summary>
        /// Unless the pen has reached AUTHORIZED, it returns to WAITING and discards the timer. It
        /// then posts a single failure message, counted like the one in Connect.
        /// </summary>
        private void OnTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (state != STATE.AUTHORIZED)
            {
                state = STATE.WAITING;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Close();
                    timer = null;
                }
                MainFrm.GetInstance().BeginInvoke((MethodInvoker)(() =>
                {
                    if (!isErrorShown)
                    {
                        failCount++;
                        isErrorShown = true;
                        if (failCount >= 3)
                        {
                            failCount = 0;
                            MainFrm.GetInstance().MessageBoxShow(Str.DLG_ConnectionFailed3, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            MainFrm.GetInstance().RefreshPenList();
                            MainFrm.GetInstance().ShowMainForm();
                            state = STATE.WAITING;
                        }
                        else
                        {
                            MainFrm.GetInstance().MessageBoxShow(Str.DLG_ConnectionFailed, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            MainFrm.GetInstance().RefreshPenList();
                            MainFrm.GetInstance().ShowMainForm();
                            state = STATE.WAITING;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Checks in order: no dots or equal pen-down and pen-up times give PLAY. A pen-down within
        /// 700 ms of the last recorded pen-up gives RECORD. A stroke longer than 500 ms by pen
        /// timestamps gives RECORD. A path length of at least 0.7 gives RECORD. Anything else is
        /// PLAY.
        /// </summary>
        public PlayState GetPlayState(Stroke stroke)
        {
            if (stroke.dots.Count == 0)
            {
                Console.WriteLine("PenUp.Dotcount = 0 > PLAY");
                return PlayState.PLAY;
            }
            if (lastPenDownTime == lastPenUpTime)
            {
                Console.WriteLine("first touch > PLAY");
                return PlayState.PLAY;
            }
            // For example, the last recorded up at 10,000 and this down at 10,400 gives 400, which
            // is under 700, so RECORD.
            if (lastPenDownTime - lastPenUpTime < 700)
            {
                return PlayState.RECORD;
            }
            else
            {
                long stTime = stroke.dots[0].Timestamp;
                // Uses the pen's own timestamps. For example, first dot 0 and last dot 620 gives
                // 620, which is over 500, so RECORD.
                if (stroke.dots.Last().Timestamp - stTime > 500)
                {
                    return PlayState.RECORD;
                }
                else
                {
                    float distance = 0;
                    // Sums the segment lengths in getDistance's units. For example, three segments
                    // of 0.2 give 0.6, so PLAY.
                    for (int i = 0; i < stroke.dots.Count - 1; i++)
                    {
                        distance += stroke.dots[i].getDistance(stroke.dots[i + 1]);
                    }
                    if (distance >= 0.7)
                    {
                        return PlayState.RECORD;
                    }
                    return PlayState.PLAY;
                }
            }
        }

        /// <summary>
        /// penProfileNameBefore is set even when the name is unchanged, in which case the method
        /// returns true without writing. true means the write was sent, not that it succeeded. The
        /// result arrives in Mcontroller_PenProfileReceived.
        /// </summary>
        public bool ChangePenName(string newName)
        {
            penProfileNameBefore = newName;
            if (profileName == newName)
            {
                return true;
            }
            byte[][] data = new byte[1][];
            data[0] = Encoding.UTF8.GetBytes(newName);
            if (_client.Alive)
            {
                isInitialSetName = false;
                isPeldevioStudioProfileChange = true;
                _controller.WriteProfileValues(Settings.GetInstance().peldevioStudioProfileName, Settings.GetInstance().profilePasswordStudio, new[] { Settings.GetInstance().keyName }, data);
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Second step of a rename. Clearing the flag makes its result stop after the status
        /// checks, and nothing is sent when the client is not alive.
        /// </summary>
        void ChangePenNamePeldevioNote(string newName)
        {
            byte[][] data = new byte[1][];
            data[0] = Encoding.UTF8.GetBytes(newName);
            if (_client.Alive)
            {
                isPeldevioStudioProfileChange = false;
                _controller.WriteProfileValues(Settings.GetInstance().brareNorProfileName, Settings.GetInstance().profilePasswordNotes, new[] { Settings.GetInstance().keyName }, data);
            }
        }

        /// <summary>
        /// A null old password is sent as an empty string. The new one is stored only when
        /// SetPassword returns true, and a dead client gives false.
        /// </summary>
        public bool ChangePassword(string oldPassword, string newPassword)
        {
            if (oldPassword == null)
            {
                oldPassword = "";
            }
            if (_client.Alive)
            {
                bool isTrue = _controller.SetPassword(oldPassword, newPassword);
                if (isTrue)
                {
                    password = newPassword;
                }
                return isTrue;
            }
            return false;
        }

        /// <summary>
        /// The answer arrives in MController_PenStatusReceived, which updates battery and memory.
        /// </summary>
        public void RefreshBattery()
        {
            if (_client.Alive)
            {
                _controller.RequestPenStatus();
            }
        }

        /// <summary>
        /// GetPlayState returns only RECORD or PLAY.
        /// </summary>
        public enum PlayState
        {
            NONE = 0,
            RECORD = 1,
            PLAY = 2
        }

        /// <summary>
        /// WAITING becomes CONNECTING in Connect, CONNECTED in MController_Connected and AUTHORIZED
        /// in MController_Authenticated. A disconnect or the timeout returns it to WAITING.
        /// </summary>
        public enum STATE
        {
            WAITING = 0,
            CONNECTING = 1,
            CONNECTED = 2,
            AUTHORIZED = 3
        }

        /// <summary>
        /// Both overloads request one note's offline data by section, owner and note, and do
        /// nothing if the controller is null.
        /// </summary>
        public void DownloadOfflineData(OfflineDataInfo offDataInfo)
        {
            _controller?.RequestOfflineData(offDataInfo.Section, offDataInfo.Owner, offDataInfo.Note, true);
        }

        public void DownloadOfflineData(int section, int owner, int book)
        {
            _controller?.RequestOfflineData(section, owner, book, true);
        }
    }
}
