/*
 * Writes a list of ProcessInstruction as a 32-bit count followed by each instruction in list
 * order, with each instruction encoded by ProcessInstructionMarshaller. Decode reads that layout
 * back in the same order, and SizeOf predicts the encoded length.
 */
using Ixvera.Proglibs.Ipc2;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class ProcessInstructionsMarshaller
    {
        public static int SizeOf(List<ProcessInstruction> value)
        {
            // 4 bytes for the count, even when the list is empty, plus each instruction's own
            // size.
            int res = 4;
            foreach (var item in value)
            {
                res += ProcessInstructionMarshaller.SizeOf(item);
            }
            return res;
        }

        public static void Encode(BinaryWriter toSend, List<ProcessInstruction> processInstructions, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // The count and the loop use the same copy, so the count written always matches the
            // instructions that follow.
            List<ProcessInstruction> items = new List<ProcessInstruction>(processInstructions);
            int count = items.Count;
            toSend.Write(count);
            foreach (var item in items)
            {
                ProcessInstructionMarshaller.Encode(toSend, item, ch, brokers);
            }
        }

        public static List<ProcessInstruction> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            int count = data.ReadInt32();
            // Rejects a negative count, which the loop would otherwise treat as zero; a count of
            // zero returns an empty list.
            if (count < 0)
            {
                throw new InvalidDataException("Negative element count in list.");
            }

            List<ProcessInstruction> items = new List<ProcessInstruction>();
            for (int i = 0; i < count; ++i)
            {
                items.Add(ProcessInstructionMarshaller.Decode(data, ch, brokers));
            }
            return items;
        }
    }
}
