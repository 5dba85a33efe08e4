/*
 * Serializes a ProcessInstruction by delegating to each member's marshaller in the fixed order
 * Bitmap, PageSize, RegionOfInterest, BitmapOperations. SizeOf sums the member sizes for buffer
 * allocation, Encode checks each member for null before writing it, and Decode rebuilds the
 * members in the same order. All three methods must therefore change together.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class ProcessInstructionMarshaller
    {
        /// <summary>
        /// Passes the members straight to the nested SizeOf calls; a null Bitmap is dereferenced in
        /// BitmapMarshaller.SizeOf and throws before Encode's checks ever run.
        /// </summary>
        public static int SizeOf(ProcessInstruction value)
        {
            int len = 0;
            len += BitmapMarshaller.SizeOf(value.Bitmap);
            len += PageSizeMarshaller.SizeOf(value.PageSize);
            len += RegionOfInterestMarshaller.SizeOf(value.RegionOfInterest);
            len += BitmapOperationsMarshaller.SizeOf(value.BitmapOperations);
            return len;
        }

        /// <summary>
        /// Each member is checked just before its own bytes are written, so a null later member is
        /// reported only after earlier members are already in the stream.
        /// </summary>
        public static void Encode(BinaryWriter toSend, ProcessInstruction item, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            Bitmap bitmap = item.Bitmap;
            Dus.Assert(bitmap != null, "Marshalling error: Non-optional element 'item.Bitmap' in struct 'ProcessInstruction' is null!");
            BitmapMarshaller.Encode(toSend, bitmap, ch, brokers);
            PageSize pageSize = item.PageSize;
            Dus.Assert(pageSize != null, "Marshalling error: Non-optional element 'item.PageSize' in struct 'ProcessInstruction' is null!");
            PageSizeMarshaller.Encode(toSend, pageSize, ch, brokers);
            RegionOfInterest regionOfInterest = item.RegionOfInterest;
            Dus.Assert(regionOfInterest != null, "Marshalling error: Non-optional element 'item.RegionOfInterest' in struct 'ProcessInstruction' is null!");
            RegionOfInterestMarshaller.Encode(toSend, regionOfInterest, ch, brokers);
            BitmapOperations bitmapOperations = item.BitmapOperations;
            Dus.Assert(bitmapOperations != null, "Marshalling error: Non-optional element 'item.BitmapOperations' in struct 'ProcessInstruction' is null!");
            BitmapOperationsMarshaller.Encode(toSend, bitmapOperations, ch, brokers);
        }

        public static ProcessInstruction Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            // The default instances created by the constructor are replaced by the decoded ones.
            ProcessInstruction retval = new ProcessInstruction();
            retval.Bitmap = BitmapMarshaller.Decode(data, ch, brokers);
            retval.PageSize = PageSizeMarshaller.Decode(data, ch, brokers);
            retval.RegionOfInterest = RegionOfInterestMarshaller.Decode(data, ch, brokers);
            retval.BitmapOperations = BitmapOperationsMarshaller.Decode(data, ch, brokers);
            return retval;
        }
    }
}
