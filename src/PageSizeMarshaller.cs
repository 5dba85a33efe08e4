/*
 * Moves a PageSize through a binary stream as two integers, Width first and then Height, each
 * handled by IntMarshaller. Encode, Decode and SizeOf all follow that same field set and order.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System.IO;

namespace Ixvera.IFace.Scani
{
  public static class PageSizeMarshaller
  {
    public static int SizeOf(PageSize value)
    {
      return 0
      + IntMarshaller.SizeOf(value.Width)
      + IntMarshaller.SizeOf(value.Height)
      ;
    }

    public static void Encode(System.IO.BinaryWriter toSend, PageSize item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      IntMarshaller.Encode(toSend, item.Width, ch);
      IntMarshaller.Encode(toSend, item.Height, ch);
    }

    public static PageSize Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      PageSize result = new PageSize();
      // Width is read before Height to match Encode; swapping these lines would exchange the page
      // dimensions.
      result.Width = IntMarshaller.Decode(data, ch);
      result.Height = IntMarshaller.Decode(data, ch);
      return result;
    }
  }
}
