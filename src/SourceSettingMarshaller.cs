using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
  /// <summary>
  /// Wire layout for SourceSetting; SizeOf, Encode and Decode must agree on the order and on which
  /// lists carry a presence byte.
  /// </summary>
  public static class SourceSettingMarshaller
  {
    public static int SizeOf(SourceSetting value)
    {
      // Each 1 is the presence byte of an optional back-side list; a null list adds only that
      // byte.
      return 0
      + PageSizeMarshaller.SizeOf(value.PageSize)
      + RegionOfInterestListMarshaller.SizeOf(value.FrontSideRegions)
      + 1 + (value.BackSideRegions == null ? 0 : RegionOfInterestListMarshaller.SizeOf(value.BackSideRegions))
      + BitmapOperationsListMarshaller.SizeOf(value.FrontSideBitmapOperations)
      + 1 + (value.BackSideBitmapOperations == null ? 0 : BitmapOperationsListMarshaller.SizeOf(value.BackSideBitmapOperations))
      ;
    }

    /// <summary>
    /// Required front-side members are asserted non-null; back-side lists are optional and each is
    /// preceded by a one-byte flag.
    /// </summary>
    public static void Encode(System.IO.BinaryWriter toSend, SourceSetting item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      PageSize pageSize__ = item.PageSize;
      Dus.Assert(pageSize__ != null, "Marshalling error: Non-optional element 'item.PageSize' in struct 'SourceSetting' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\scani.ifcodegen\\generated\\cs2\\scani\\csharp2\\src\\SourceSettingMarshaller.cs", 36, "Encode");
      PageSizeMarshaller.Encode(toSend, pageSize__, ch, brokers);
      List<RegionOfInterest> frontSideRegions__ = item.FrontSideRegions;
      Dus.Assert(frontSideRegions__ != null, "Marshalling error: Non-optional element 'item.FrontSideRegions' in struct 'SourceSetting' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\scani.ifcodegen\\generated\\cs2\\scani\\csharp2\\src\\SourceSettingMarshaller.cs", 39, "Encode");
      RegionOfInterestListMarshaller.Encode(toSend, frontSideRegions__, ch, brokers);
      List<RegionOfInterest> backSideRegions__ = item.BackSideRegions;
      // The flag distinguishes a missing list from an empty one, so the receiver can restore null
      // rather than an empty list.
      toSend.Write(backSideRegions__ != null);
      if (backSideRegions__ != null)
      {
        RegionOfInterestListMarshaller.Encode(toSend, backSideRegions__, ch, brokers);
      }
      List<BitmapOperations> frontSideBitmapOperations__ = item.FrontSideBitmapOperations;
      Dus.Assert(frontSideBitmapOperations__ != null, "Marshalling error: Non-optional element 'item.FrontSideBitmapOperations' in struct 'SourceSetting' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\scani.ifcodegen\\generated\\cs2\\scani\\csharp2\\src\\SourceSettingMarshaller.cs", 48, "Encode");
      BitmapOperationsListMarshaller.Encode(toSend, frontSideBitmapOperations__, ch, brokers);
      List<BitmapOperations> backSideBitmapOperations__ = item.BackSideBitmapOperations;
      toSend.Write(backSideBitmapOperations__ != null);
      if (backSideBitmapOperations__ != null)
      {
        BitmapOperationsListMarshaller.Encode(toSend, backSideBitmapOperations__, ch, brokers);
      }
    }

    public static SourceSetting Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      SourceSetting result = new SourceSetting();
      result.PageSize = PageSizeMarshaller.Decode(data, ch, brokers);
      result.FrontSideRegions = RegionOfInterestListMarshaller.Decode(data, ch, brokers);
      // A cleared flag leaves BackSideRegions null, as the default constructor sets no initializer
      // for it.
      if (data.ReadBoolean())
      {
        result.BackSideRegions = RegionOfInterestListMarshaller.Decode(data, ch, brokers);
      }
      result.FrontSideBitmapOperations = BitmapOperationsListMarshaller.Decode(data, ch, brokers);
      if (data.ReadBoolean())
      {
        result.BackSideBitmapOperations = BitmapOperationsListMarshaller.Decode(data, ch, brokers);
      }
      return result;
    }
  }
}
