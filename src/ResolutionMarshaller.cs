/*
 * Moves a Resolution through a binary stream as two integers, Width first and then Height, each
 * handled by IntMarshaller. Encode, Decode and SizeOf all follow that same field set and order.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
  public static class ResolutionMarshaller
  {
    public static int SizeOf(Resolution value)
    {
      return 0
      + IntMarshaller.SizeOf(value.Width)
      + IntMarshaller.SizeOf(value.Height)
      ;
    }

    public static void Encode(System.IO.BinaryWriter toSend, Resolution item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      IntMarshaller.Encode(toSend, item.Width, ch);
      IntMarshaller.Encode(toSend, item.Height, ch);
    }

    public static Resolution Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      Resolution result = new Resolution();
      // Width is read before Height to match Encode; swapping these lines would exchange the
      // horizontal and vertical resolution.
      result.Width = IntMarshaller.Decode(data, ch);
      result.Height = IntMarshaller.Decode(data, ch);
      return result;
    }
  }
}
