/*
 * Writes and reads a ColorBalance as Value1 then Value2 through DoubleMarshaller; SizeOf adds the
 * two doubles' sizes so callers can size the buffer before Encode.
 */
using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class ColorBalanceMarshaller
    {
        public static int SizeOf(ColorBalance value)
        {
            int len = 0;
            len += DoubleMarshaller.SizeOf(value.Value1);
            len += DoubleMarshaller.SizeOf(value.Value2);
            return len;
        }

        /// <summary>
        /// The write order here must match the read order in Decode, because the values are read
        /// back purely by position.
        /// </summary>
        public static void Encode(BinaryWriter toSend, ColorBalance item, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            DoubleMarshaller.Encode(toSend, item.Value1, ch);
            DoubleMarshaller.Encode(toSend, item.Value2, ch);
        }

        public static ColorBalance Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
        {
            ColorBalance retval = new ColorBalance();
            retval.Value1 = DoubleMarshaller.Decode(data, ch);
            retval.Value2 = DoubleMarshaller.Decode(data, ch);
            return retval;
        }
    }
}
