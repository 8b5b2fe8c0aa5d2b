// Stands in for the pen SDK's PenController. Its requests are answered by the virtual pen
// (VirtualPen.cs) the client is linked to, and the answers come back as events, one after another
// on a background thread as from the real device.
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Melrirel.Net.Protocol.V2.Model.Response;

namespace Melrirel.Net
{
    public class PenController
    {
        // Wrong passwords after which a real pen resets itself.
        private const int RESET_COUNT = 10;
        private const int ANSWER_DELAY = 100;

        private readonly object eventLock = new object();
        private Task lastEvent = Task.FromResult(0);
        private int retryCount;

        internal IPenClient client;
        internal volatile VirtualPen pen;

        public Protocols Protocol { get; private set; }

        public event Action<IPenClient, ConnectedEventArgs> Connected;
        public event Action<IPenClient, object> Disconnected;
        public event Action<IPenClient, object> Authenticated;
        public event Action<IPenClient, PasswordRequestedEventArgs> PasswordRequested;
        public event Action<IPenClient, PenStatusReceivedEventArgs> PenStatusReceived;
        public event Action<IPenClient, DotReceivedEventArgs> DotReceived;
        public event Action<IPenClient, PenProfileReceivedEventArgs> PenProfileReceived;
        public event Action<IPenClient, BatteryAlarmReceivedEventArgs> BatteryAlarmReceived;
        public event Action<IPenClient, OfflineDataListReceivedEventArgs> OfflineDataListReceived;
        public event Action<IPenClient, object> OfflineDataDownloadStarted;
        public event Action<IPenClient, OfflineStrokeReceivedEventArgs> OfflineStrokeReceived;
        public event Action<IPenClient, SimpleResultEventArgs> OfflineDownloadFinished;
        public event Action<IPenClient, object> FirmwareInstallationStarted;
        public event Action<IPenClient, ProgressChangeEventArgs> FirmwareInstallationStatusUpdated;
        public event Action<IPenClient, SimpleResultEventArgs> FirmwareInstallationFinished;

        /// <summary>
        /// The link is up: the pen tells who it is, then asks for its password or lets the user in.
        /// </summary>
        internal void Open(VirtualPen pen)
        {
            this.pen = pen;
            retryCount = 0;
            Protocol = Protocols.V2;
            var args = new ConnectedEventArgs { MacAddress = pen.mac.Replace(":", ""), SubName = pen.subName, FirmwareVersion = pen.firmwareVersion, MaxForce = pen.maxForce };
            // As from the device, the answer comes about one Bluetooth round trip after the link is
            // up, when Connect has returned.
            Raise(() => { Thread.Sleep(ANSWER_DELAY); Connected?.Invoke(client, args); });
            if (pen.password == "")
            {
                Authenticate(pen);
            }
            else
            {
                RequestPassword();
            }
        }

        internal void Close()
        {
            pen = null;
            Raise(() => Disconnected?.Invoke(client, EventArgs.Empty));
        }

        public void InputPassword(string password)
        {
            VirtualPen pen = this.pen;
            if (pen == null)
            {
                return;
            }
            // The pen answers one Bluetooth round trip after the password is sent.
            Raise(() => Thread.Sleep(ANSWER_DELAY));
            if (password == pen.password)
            {
                Authenticate(pen);
            }
            else
            {
                retryCount++;
                RequestPassword();
            }
        }

        public bool SetPassword(string oldPassword, string newPassword)
        {
            VirtualPen pen = this.pen;
            if (pen == null || oldPassword != pen.password)
            {
                return false;
            }
            pen.password = newPassword;
            pen.Save();
            return true;
        }

        public void RequestPenStatus()
        {
            VirtualPen pen = this.pen;
            if (pen != null)
            {
                var args = new PenStatusReceivedEventArgs { Battery = pen.battery, UsedMem = pen.usedMem };
                Raise(() => PenStatusReceived?.Invoke(client, args));
            }
        }

        /// <summary>
        /// Reading needs no profile password.
        /// </summary>
        public void ReadProfileValues(string profileName, string[] keys)
        {
            VirtualPen pen = this.pen;
            if (pen == null)
            {
                return;
            }
            VirtualPen.Profile profile = pen.profiles.Find(p => p.name == profileName);
            var data = new ProfileValueResult[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                string value = null;
                data[i] = new ProfileValueResult { Key = keys[i], Status = 0x11 };
                if (profile != null)
                {
                    data[i].Status = profile.values.TryGetValue(keys[i], out value) ? 0 : 0x21;
                    data[i].Data = value == null ? null : Encoding.UTF8.GetBytes(value);
                }
            }
            Answer(new PenProfileReadValueEventArgs { Type = PenProfileReceivedEventArgs.PenProfileType.ReadValue, ProfileName = profileName, Data = data });
        }

        public void WriteProfileValues(string profileName, byte[] password, string[] keys, byte[][] data)
        {
            VirtualPen pen = this.pen;
            if (pen == null)
            {
                return;
            }
            VirtualPen.Profile profile = pen.profiles.Find(p => p.name == profileName);
            int status = profile == null ? 0x11 : profile.password != Encoding.UTF8.GetString(password) ? 0x30 : 0;
            var results = new ProfileValueResult[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                results[i] = new ProfileValueResult { Key = keys[i], Status = status };
                if (status == 0)
                {
                    profile.values[keys[i]] = Encoding.UTF8.GetString(data[i]);
                }
            }
            if (status == 0)
            {
                pen.Save();
            }
            Answer(new PenProfileWriteValueEventArgs { Type = PenProfileReceivedEventArgs.PenProfileType.WriteValue, ProfileName = profileName, Data = results });
        }

        /// <summary>
        /// Creating a profile that already exists fails (status 1).
        /// </summary>
        public void CreateProfile(string profileName, byte[] password)
        {
            VirtualPen pen = this.pen;
            if (pen == null)
            {
                return;
            }
            int status = 1;
            if (pen.profiles.Find(p => p.name == profileName) == null)
            {
                pen.profiles.Add(new VirtualPen.Profile { name = profileName, password = Encoding.UTF8.GetString(password) });
                pen.Save();
                status = 0;
            }
            Answer(new PenProfileReceivedEventArgs { Type = PenProfileReceivedEventArgs.PenProfileType.Create, ProfileName = profileName, Status = status });
        }

        /// <summary>
        /// The virtual pen writes dots of every note, so any note list is accepted as it is.
        /// </summary>
        public void AddAvailableNote()
        {
        }

        public void RequestOfflineDataList()
        {
            VirtualPen pen = this.pen;
            if (pen != null)
            {
                var args = new OfflineDataListReceivedEventArgs { OfflineNotes = pen.offlineNotes.ToArray() };
                Raise(() => OfflineDataListReceived?.Invoke(client, args));
            }
        }

        /// <summary>
        /// The virtual pens list offline notes but keep no offline strokes, so nothing is sent.
        /// </summary>
        public void RequestOfflineData(int section, int owner, int note, bool deleteOnFinished)
        {
        }

        private void RequestPassword()
        {
            var args = new PasswordRequestedEventArgs { RetryCount = retryCount, ResetCount = RESET_COUNT };
            Raise(() => PasswordRequested?.Invoke(client, args));
        }

        /// <summary>
        /// Once the user is in, the pen writes the strokes of its file.
        /// </summary>
        private void Authenticate(VirtualPen pen)
        {
            Raise(() =>
            {
                Authenticated?.Invoke(client, EventArgs.Empty);
                new Thread(() => WriteStrokes(pen)) { IsBackground = true }.Start();
            });
        }

        /// <summary>
        /// Each dot is sent at its time (ms after authentication) and carries that time as its
        /// timestamp. The first dot of a stroke is PEN_DOWN, the last PEN_UP (a one-dot stroke gives
        /// both), the others PEN_MOVE. Writing stops when the link goes down.
        /// </summary>
        private void WriteStrokes(VirtualPen pen)
        {
            long start = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            foreach (VirtualPen.Stroke stroke in pen.strokes)
            {
                int last = stroke.dots.Count - 1;
                for (int i = 0; i <= last; i++)
                {
                    long wait = start + stroke.dots[i].time - DateTimeOffset.Now.ToUnixTimeMilliseconds();
                    if (wait > 0)
                    {
                        Thread.Sleep((int)wait);
                    }
                    if (this.pen != pen)
                    {
                        return;
                    }
                    if (i == 0)
                    {
                        SendDot(stroke, i, start, DotTypes.PEN_DOWN);
                    }
                    if (i == last)
                    {
                        SendDot(stroke, i, start, DotTypes.PEN_UP);
                    }
                    else if (i > 0)
                    {
                        SendDot(stroke, i, start, DotTypes.PEN_MOVE);
                    }
                }
            }
        }

        private void SendDot(VirtualPen.Stroke stroke, int index, long start, DotTypes type)
        {
            VirtualPen.StrokeDot d = stroke.dots[index];
            var args = new DotReceivedEventArgs
            {
                Dot = new Dot { X = d.x, Y = d.y, Force = d.force, Timestamp = start + d.time, Section = stroke.section, Owner = stroke.owner, Note = stroke.note, Page = stroke.page, DotType = type }
            };
            Raise(() => DotReceived?.Invoke(client, args));
        }

        private void Answer(PenProfileReceivedEventArgs args)
        {
            args.Result = args.Status == 0 ? PenProfileReceivedEventArgs.ResultType.Success : PenProfileReceivedEventArgs.ResultType.Failed;
            Raise(() => PenProfileReceived?.Invoke(client, args));
        }

        /// <summary>
        /// Events are raised in the order the pen sends them, each on a pool thread.
        /// </summary>
        private void Raise(Action raise)
        {
            lock (eventLock)
            {
                lastEvent = lastEvent.ContinueWith(t => raise(), TaskScheduler.Default);
            }
        }
    }
}
