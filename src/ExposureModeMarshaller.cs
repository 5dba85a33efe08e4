using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
    /// <summary>
    /// Encodes an ExposureMode as its underlying value in a 4-byte integer. Decode casts any
    /// integer it reads, so an undefined number becomes an unnamed ExposureMode.
    /// </summary>
    public static class ExposureModeMarshaller
    {
        public static int SizeOf(ExposureMode value)
        {
            return 4;
        }

        public static void Encode(BinaryWriter toSend, ExposureMode value, ConnectionHandler ch)
        {
            toSend.Write((int) value);
        }

        public static ExposureMode Decode(BinaryReader data, ConnectionHandler ch)
        {
            return (ExposureMode) data.ReadInt32();
        }
    }
}
