/*
 * Moves an Offset through a binary stream as two integers, X first and then Y, each handled by
 * IntMarshaller. Encode, Decode and SizeOf all follow that same field set and order.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
  public static class OffsetMarshaller
  {
    public static int SizeOf(Offset value)
    {
      return 0
      + IntMarshaller.SizeOf(value.X)
      + IntMarshaller.SizeOf(value.Y)
      ;
    }

    public static void Encode(System.IO.BinaryWriter toSend, Offset item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      IntMarshaller.Encode(toSend, item.X, ch);
      IntMarshaller.Encode(toSend, item.Y, ch);
    }

    public static Offset Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      Offset result = new Offset();
      // X is read before Y to match Encode; swapping these lines would exchange the two values.
      result.X = IntMarshaller.Decode(data, ch);
      result.Y = IntMarshaller.Decode(data, ch);
      return result;
    }
  }
}
