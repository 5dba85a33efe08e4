using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
    /// <summary>
    /// Encodes a Destination as its underlying value in a 4-byte integer. Decode casts any integer
    /// it reads, so an undefined number becomes an unnamed Destination.
    /// </summary>
    public static class DestinationMarshaller
    {
        public static int SizeOf(Destination value)
        {
            return 4;
        }

        public static void Encode(BinaryWriter toSend, Destination value, ConnectionHandler ch)
        {
            toSend.Write((int) value);
        }

        public static Destination Decode(BinaryReader data, ConnectionHandler ch)
        {
            return (Destination) data.ReadInt32();
        }
    }
}
