/*
 * Parser contract that reads a byte buffer up to a given size, parses single packets and exposes
 * its pen client.
 */
namespace Melrirel.Net
{
    interface IPenClientParser
	{
        void ProtocolParse(byte[] buff, int size);
        void ParsePacket(Packet packet);
        IPenClient PenClient { get; }
	}
}
