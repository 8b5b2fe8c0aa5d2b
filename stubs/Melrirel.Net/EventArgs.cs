// Stands in for the pen SDK's event arguments (only the members the program reads).
namespace Melrirel.Net
{
    public class ConnectedEventArgs
    {
        public string MacAddress { get; internal set; }
        public string SubName { get; internal set; }
        public string FirmwareVersion { get; internal set; }
        public int MaxForce { get; internal set; }
    }

    public class PasswordRequestedEventArgs
    {
        public int RetryCount { get; internal set; }
        public int ResetCount { get; internal set; }
    }

    public class PenStatusReceivedEventArgs
    {
        public int Battery { get; internal set; }
        public int UsedMem { get; internal set; }
    }

    public class DotReceivedEventArgs
    {
        public Dot Dot { get; internal set; }
    }

    public class OfflineDataListReceivedEventArgs
    {
        public OfflineDataInfo[] OfflineNotes { get; internal set; }
    }

    public class SimpleResultEventArgs
    {
    }

    public class BatteryAlarmReceivedEventArgs
    {
    }

    public class OfflineStrokeReceivedEventArgs
    {
    }

    public class ProgressChangeEventArgs
    {
    }
}

namespace Melrirel.Net.Protocol.V2.Model.Response
{
    public class PenProfileReceivedEventArgs
    {
        public enum ResultType
        {
            Success,
            Failed
        }

        public enum PenProfileType
        {
            Create,
            ReadValue,
            WriteValue
        }

        public ResultType Result { get; internal set; }
        public PenProfileType Type { get; internal set; }
        public string ProfileName { get; internal set; }
        public int Status { get; internal set; }
    }

    public class PenProfileReadValueEventArgs : PenProfileReceivedEventArgs
    {
        public ProfileValueResult[] Data { get; internal set; }
    }

    public class PenProfileWriteValueEventArgs : PenProfileReceivedEventArgs
    {
        public ProfileValueResult[] Data { get; internal set; }
    }

    /// <summary>
    /// One key of a profile read or write: Status 0 ok, 1 failed, 0x11 no such profile,
    /// 0x21 no such key, 0x30 wrong profile password.
    /// </summary>
    public class ProfileValueResult
    {
        public string Key { get; internal set; }
        public int Status { get; internal set; }
        public byte[] Data { get; internal set; }
    }
}
