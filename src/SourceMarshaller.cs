using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
    /// <summary>
    /// Encodes a Source as its underlying value in a 4-byte integer. Decode casts any integer it
    /// reads, so an undefined number becomes an unnamed Source.
    /// </summary>
    public static class SourceMarshaller
    {
        public static int SizeOf(Source value)
        {
            return 4;
        }

        public static void Encode(BinaryWriter toSend, Source value, ConnectionHandler ch)
        {
            toSend.Write((int) value);
        }

        public static Source Decode(BinaryReader data, ConnectionHandler ch)
        {
            return (Source) data.ReadInt32();
        }
    }
}
