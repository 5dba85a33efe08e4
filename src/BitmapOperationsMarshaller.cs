/*
 * Serializes one BitmapOperations as its rotation followed by its scale, with no header. Decode
 * reads the fields in the same order Encode writes them, and SizeOf adds up the sizes of the same
 * two fields.
 */
using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class BitmapOperationsMarshaller
    {
        public static int SizeOf(BitmapOperations value)
        {
            return 0 +
                RotationMarshaller.SizeOf(value.Rotation) +
                IntMarshaller.SizeOf(value.Scale);
        }

        public static void Encode(BinaryWriter toSend, BitmapOperations item, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            RotationMarshaller.Encode(toSend, item.Rotation, ch);
            IntMarshaller.Encode(toSend, item.Scale, ch);
        }

        public static BitmapOperations Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Object initializers run in textual order, so Rotation is read before Scale, matching
            // Encode.
            return new BitmapOperations() {
                Rotation = RotationMarshaller.Decode(data, ch),
                Scale = IntMarshaller.Decode(data, ch),
                };
        }
    }
}
