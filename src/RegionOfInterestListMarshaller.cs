/*
 * Writes a list of RegionOfInterest as a 32-bit count followed by each region in list order, with
 * each region encoded by RegionOfInterestMarshaller. Decode reads back the same layout, and SizeOf
 * predicts its byte length, so the three must change together.
 */
using Ixvera.Proglibs.Ipc2;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class RegionOfInterestListMarshaller
    {
        public static int SizeOf(List<RegionOfInterest> value)
        {
            // 4 bytes for the count, plus RegionOfInterestMarshaller.SizeOf for each region; an
            // empty list takes just 4 bytes.
            int res = 4;
            foreach (var item in value)
            {
                res += RegionOfInterestMarshaller.SizeOf(item);
            }
            return res;
        }

        public static void Encode(BinaryWriter toSend, List<RegionOfInterest> regionOfInterestList, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // Encoding from one copy keeps the written count equal to the number of regions that
            // follow.
            List<RegionOfInterest> items = new List<RegionOfInterest>(regionOfInterestList);
            int count = items.Count;
            toSend.Write(count);
            foreach (var item in items)
            {
                RegionOfInterestMarshaller.Encode(toSend, item, ch, brokers);
            }
        }

        public static List<RegionOfInterest> Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            int count = data.ReadInt32();
            // A negative count throws instead of quietly returning an empty list.
            if (count < 0)
            {
                throw new InvalidDataException("Negative element count in list.");
            }

            List<RegionOfInterest> items = new List<RegionOfInterest>();
            for (int i = 0; i < count; ++i)
            {
                items.Add(RegionOfInterestMarshaller.Decode(data, ch, brokers));
            }
            return items;
        }
    }
}
