using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
    /// <summary>
    /// Encodes an IccProfile as its underlying value in a 4-byte integer. Decode casts any integer
    /// it reads, so an undefined number becomes an unnamed IccProfile.
    /// </summary>
    public static class IccProfileMarshaller
    {
        public static int SizeOf(IccProfile value)
        {
            return 4;
        }

        public static void Encode(BinaryWriter toSend, IccProfile value, ConnectionHandler ch)
        {
            toSend.Write((int) value);
        }

        public static IccProfile Decode(BinaryReader data, ConnectionHandler ch)
        {
            return (IccProfile) data.ReadInt32();
        }
    }
}
