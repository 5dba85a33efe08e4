// A small replacement of the maker's Ixvera.Proglibs.Ipc2 library: the marshallers of the
// primitive types. SizeOf is exactly what Encode writes.
using System.IO;
using System.Text;

namespace Ixvera.Proglibs.Ipc2
{
    public static class IntMarshaller
    {
        public static int SizeOf(int value) => 4;
        public static void Encode(BinaryWriter toSend, int value, ConnectionHandler ch) => toSend.Write(value);
        public static int Decode(BinaryReader data, ConnectionHandler ch) => data.ReadInt32();
    }

    public static class ByteMarshaller
    {
        public static int SizeOf(byte value) => 1;
        public static void Encode(BinaryWriter toSend, byte value, ConnectionHandler ch) => toSend.Write(value);
        public static byte Decode(BinaryReader data, ConnectionHandler ch) => data.ReadByte();
    }

    public static class BoolMarshaller
    {
        public static int SizeOf(bool value) => 1;
        public static void Encode(BinaryWriter toSend, bool value, ConnectionHandler ch) => toSend.Write(value);
        public static bool Decode(BinaryReader data, ConnectionHandler ch) => data.ReadBoolean();
    }

    public static class DoubleMarshaller
    {
        public static int SizeOf(double value) => 8;
        public static void Encode(BinaryWriter toSend, double value, ConnectionHandler ch) => toSend.Write(value);
        public static double Decode(BinaryReader data, ConnectionHandler ch) => data.ReadDouble();
    }

    /// <summary>
    /// A 4-byte byte count, then the UTF-8 bytes.
    /// </summary>
    public static class StringMarshaller
    {
        public static int SizeOf(string value) => 4 + Encoding.UTF8.GetByteCount(value);

        public static void Encode(BinaryWriter toSend, string value, ConnectionHandler ch)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            toSend.Write(bytes.Length);
            toSend.Write(bytes);
        }

        public static string Decode(BinaryReader data, ConnectionHandler ch)
        {
            int length = data.ReadInt32();
            return Encoding.UTF8.GetString(data.ReadBytes(length));
        }
    }
}
