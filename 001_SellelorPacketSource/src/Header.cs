/*
 * Holds a header's raw bytes together with a numeric id, both freely settable.
 */
namespace Sellelor.PacketSource
{
    public class Header
    {
        public byte[] HeaderContent { get; set; }

        public uint HeaderId { get; set; }
    }
}
