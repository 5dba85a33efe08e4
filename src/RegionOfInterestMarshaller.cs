using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
    /// <summary>
    /// Serializes one RegionOfInterest as four ints in a fixed order, OffsetX, OffsetY, Width and
    /// Height, with no header. SizeOf, Encode and Decode all list the fields in that order, so a
    /// field added or moved in one of them must be matched in the other two.
    /// </summary>
    public static class RegionOfInterestMarshaller
    {
        public static int SizeOf(RegionOfInterest value)
        {
            // The sum of IntMarshaller's size for each of the four fields.
            return 0 +
                IntMarshaller.SizeOf(value.OffsetX) +
                IntMarshaller.SizeOf(value.OffsetY) +
                IntMarshaller.SizeOf(value.Width) +
                IntMarshaller.SizeOf(value.Height);
        }

        public static void Encode(BinaryWriter toSend, RegionOfInterest item, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            IntMarshaller.Encode(toSend, item.OffsetX, ch);
            IntMarshaller.Encode(toSend, item.OffsetY, ch);
            IntMarshaller.Encode(toSend, item.Width, ch);
            IntMarshaller.Encode(toSend, item.Height, ch);
        }

        public static RegionOfInterest Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Object initializers run top to bottom, so the fields are read in the same order
            // Encode wrote them.
            return new RegionOfInterest() {
                OffsetX = IntMarshaller.Decode(data, ch),
                OffsetY = IntMarshaller.Decode(data, ch),
                Width = IntMarshaller.Decode(data, ch),
                Height = IntMarshaller.Decode(data, ch),
                };
        }
    }
}
