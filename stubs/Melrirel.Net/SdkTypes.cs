// Stands in for the pen SDK's small types: the client interface, the protocol version, the packet
// type IPenClientParser (src/Melrirel) names, and the offline note description.
namespace Melrirel.Net
{
    public interface IPenClient
    {
        PenController PenController { get; }
    }

    public enum Protocols
    {
        V1,
        V2
    }

    /// <summary>
    /// A protocol packet; only named by IPenClientParser, nothing builds one here.
    /// </summary>
    public class Packet
    {
    }

    public class OfflineDataInfo
    {
        public int Section { get; set; }
        public int Owner { get; set; }
        public int Note { get; set; }
    }
}
