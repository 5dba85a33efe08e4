/*
 * Writes a list of SourceSetting as a 32-bit count followed by each setting in list order, with
 * each setting encoded by SourceSettingMarshaller. Decode reads that layout back and SizeOf
 * predicts its length.
 */
using Ixvera.Proglibs.Ipc2;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class SourceSettingListMarshaller
    {
        public static int SizeOf(List<SourceSetting> value)
        {
            // Starts at 4 for the count, so an empty list still takes 4 bytes.
            int res = 4;
            foreach (var item in value)
            {
                res += SourceSettingMarshaller.SizeOf(item);
            }
            return res;
        }

        public static void Encode(BinaryWriter toSend, List<SourceSetting> sourceSettings, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // The count and the loop share this copy, so the written count matches the settings
            // that follow.
            List<SourceSetting> items = new List<SourceSetting>(sourceSettings);
            int count = items.Count;
            toSend.Write(count);
            foreach (var item in items)
            {
                SourceSettingMarshaller.Encode(toSend, item, ch, brokers);
            }
        }

        public static List<SourceSetting> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            int count = data.ReadInt32();
            // A negative count throws, where the loop alone would return an empty list; zero
            // yields an empty list.
            if (count < 0)
            {
                throw new InvalidDataException("Negative element count in list.");
            }

            List<SourceSetting> items = new List<SourceSetting>();
            for (int i = 0; i < count; ++i)
            {
                items.Add(SourceSettingMarshaller.Decode(data, ch, brokers));
            }
            return items;
        }
    }
}
