/*
 * Serializes Bitmap for IPC. SizeOf predicts the byte count used to size the buffer, and Encode
 * and Decode must handle Id, RipUnitId, EngineData and DataSize in the same order, or every later
 * field is misread.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class BitmapMarshaller
    {
        /// <summary>
        /// Dereferences value without a check, so a null Bitmap throws a NullReferenceException
        /// here.
        /// </summary>
        public static int SizeOf(Bitmap value)
        {
            int len = 0;
            len += IntMarshaller.SizeOf(value.Id);
            len += StringMarshaller.SizeOf(value.RipUnitId);
            len += DataMarshaller.SizeOf(value.EngineData);
            len += IntMarshaller.SizeOf(value.DataSize);
            return len;
        }

        public static void Encode(BinaryWriter toSend, Bitmap item, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            IntMarshaller.Encode(toSend, item.Id, ch);
            StringMarshaller.Encode(toSend, item.RipUnitId, ch);
            List <int> engineData = item.EngineData;
            // EngineData is required on the wire; the check runs after Id and RipUnitId are
            // already encoded but before any engine data is written.
            Dus.Assert(engineData != null, "Marshalling error: Non-optional element 'item.EngineData' in struct 'Bitmap' is null!");
            DataMarshaller.Encode(toSend, engineData, ch, brokers);
            IntMarshaller.Encode(toSend, item.DataSize, ch);
        }

        public static Bitmap Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            Bitmap retval = new Bitmap();
            retval.Id = IntMarshaller.Decode(data, ch);
            retval.RipUnitId = StringMarshaller.Decode(data, ch);
            retval.EngineData = DataMarshaller.Decode(data, ch, brokers);
            retval.DataSize = IntMarshaller.Decode(data, ch);
            return retval;
        }
    }
}
