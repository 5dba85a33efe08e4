/*
 * Writes a list of ints as a 32-bit count followed by each value in order, using IntMarshaller for
 * every value. Decode reads the same layout back and SizeOf predicts its length.
 */
using Ixvera.Proglibs.Ipc2;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class DataMarshaller
    {
        public static int SizeOf(List<int> value)
        {
            // 4 bytes for the count, plus whatever IntMarshaller reports for each value.
            int res = 4;
            foreach (var item in value)
            {
                res += IntMarshaller.SizeOf(item);
            }
            return res;
        }

        public static void Encode(BinaryWriter toSend, List<int> data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Counting and encoding the same copy keeps the written count equal to the number of
            // values that follow.
            List<int> items = new List<int>(data);
            int count = items.Count;
            toSend.Write(count);
            foreach (var item in items)
            {
                IntMarshaller.Encode(toSend, item, ch);
            }
        }

        public static List<int> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            int count = data.ReadInt32();
            // A negative count throws instead of producing an empty list.
            if (count < 0)
            {
                throw new InvalidDataException("Negative element count in list.");
            }

            List<int> items = new List<int>();
            for (int i = 0; i < count; ++i)
            {
                items.Add(IntMarshaller.Decode(data, ch));
            }
            return items;
        }
    }
}
