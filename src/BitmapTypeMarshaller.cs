/*
 * Encodes a BitmapType as its underlying value in a 4-byte integer. Decode casts whatever integer
 * it reads, so an undefined number comes back as an unnamed BitmapType value.
 */
using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class BitmapTypeMarshaller
    {
        public static int SizeOf(BitmapType value)
        {
            return 4;
        }

        public static void Encode(BinaryWriter toSend, BitmapType value, ConnectionHandler ch)
        {
            toSend.Write((int) value);
        }

        public static BitmapType Decode(BinaryReader data, ConnectionHandler ch)
        {
            return (BitmapType) data.ReadInt32();
        }
    }
}
