/*
 * Writes a list of BitmapOperations as a 32-bit element count followed by each element in list
 * order, with each element encoded by BitmapOperationsMarshaller. Decode reads that same layout
 * back, and SizeOf predicts its byte length, so all three must change together if the layout
 * changes.
 */
using Ixvera.Proglibs.Ipc2;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class BitmapOperationsListMarshaller
    {
        public static int SizeOf(List<BitmapOperations> value)
        {
            // Starts at 4 for the count that Encode writes with BinaryWriter.Write(int); an empty
            // list therefore still takes 4 bytes.
            int res = 4;
            foreach (var item in value)
            {
                res += BitmapOperationsMarshaller.SizeOf(item);
            }
            return res;
        }

        public static void Encode(BinaryWriter toSend, List<BitmapOperations> bitmapOperationsList, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // The count and the loop both use this copy, so the count written always matches the
            // number of elements that follow it.
            List<BitmapOperations> items = new List<BitmapOperations>(bitmapOperationsList);
            int count = items.Count;
            toSend.Write(count);
            foreach (var item in items)
            {
                BitmapOperationsMarshaller.Encode(toSend, item, ch, brokers);
            }
        }

        public static List<BitmapOperations> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            int count = data.ReadInt32();
            // Without this check a negative count would silently yield an empty list; a count of
            // zero returns an empty list.
            if (count < 0)
            {
                throw new InvalidDataException("Negative element count in list.");
            }

            List<BitmapOperations> items = new List<BitmapOperations>();
            for (int i = 0; i < count; ++i)
            {
                items.Add(BitmapOperationsMarshaller.Decode(data, ch, brokers));
            }
            return items;
        }
    }
}
