using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
    /// <summary>
    /// Encodes a Rotation as its underlying value in a 4-byte integer. Decode casts any integer it
    /// reads, so an undefined number becomes an unnamed Rotation.
    /// </summary>
    public static class RotationMarshaller
    {
        public static int SizeOf(Rotation value)
        {
            return 4;
        }

        public static void Encode(BinaryWriter toSend, Rotation value, ConnectionHandler ch)
        {
            toSend.Write((int) value);
        }

        public static Rotation Decode(BinaryReader data, ConnectionHandler ch)
        {
            return (Rotation) data.ReadInt32();
        }
    }
}
