/*
 * Pairs a header with its payload bytes; nothing checks that they match.
 */
namespace Sellelor.PacketSource
{
    public class Packet
    {
        public Header PacketHeader { get; set; }

        public byte[] PacketData { get; set; }
    }
}
