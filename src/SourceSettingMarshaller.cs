/*
 * Serialises a SourceSetting to a binary stream and rebuilds it in a fixed order: page size, front
 * regions, back regions, front bitmap operations, then back bitmap operations. The two back-side
 * lists are optional, and each is preceded by a one-byte presence flag. The page size and the two
 * front-side lists are required and are checked with Dus.Assert before they are written. SizeOf
 * counts the same parts, both flag bytes included, so all three methods must change together.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
  public static class SourceSettingMarshaller
  {
    public static int SizeOf(SourceSetting value)
    {
      // Each optional list adds 1 for its flag, plus its list size only when the list is present.
      // For example, with both back-side lists null, the result is the page size plus the front
      // region list plus the front operations list plus 2.
      return 0
      + PageSizeMarshaller.SizeOf(value.PageSize)
      + RegionOfInterestListMarshaller.SizeOf(value.FrontSideRegions)
      + 1 + (value.BackSideRegions == null ? 0 : RegionOfInterestListMarshaller.SizeOf(value.BackSideRegions))
      + BitmapOperationsListMarshaller.SizeOf(value.FrontSideBitmapOperations)
      + 1 + (value.BackSideBitmapOperations == null ? 0 : BitmapOperationsListMarshaller.SizeOf(value.BackSideBitmapOperations))
      ;
    }

    public static void Encode(System.IO.BinaryWriter toSend, SourceSetting item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      PageSize pageSize = item.PageSize;
      Dus.Assert(pageSize != null, "Marshalling error: Non-optional element 'item.PageSize' in struct 'SourceSetting' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\scani.ifcodegen\\generated\\cs2\\scani\\csharp2\\src\\SourceSettingMarshaller.cs", 36, "Encode");
      PageSizeMarshaller.Encode(toSend, pageSize, ch, brokers);
      List<RegionOfInterest> frontSideRegions = item.FrontSideRegions;
      Dus.Assert(frontSideRegions != null, "Marshalling error: Non-optional element 'item.FrontSideRegions' in struct 'SourceSetting' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\scani.ifcodegen\\generated\\cs2\\scani\\csharp2\\src\\SourceSettingMarshaller.cs", 39, "Encode");
      RegionOfInterestListMarshaller.Encode(toSend, frontSideRegions, ch, brokers);
      List<RegionOfInterest> backSideRegions = item.BackSideRegions;
      // The flag keeps a missing list apart from an empty one. Null sends only false, while an
      // empty list sends true followed by the encoded empty list.
      toSend.Write(backSideRegions != null);
      if (backSideRegions != null)
      {
        RegionOfInterestListMarshaller.Encode(toSend, backSideRegions, ch, brokers);
      }
      List<BitmapOperations> frontSideBitmapOperations = item.FrontSideBitmapOperations;
      Dus.Assert(frontSideBitmapOperations != null, "Marshalling error: Non-optional element 'item.FrontSideBitmapOperations' in struct 'SourceSetting' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\scani.ifcodegen\\generated\\cs2\\scani\\csharp2\\src\\SourceSettingMarshaller.cs", 48, "Encode");
      BitmapOperationsListMarshaller.Encode(toSend, frontSideBitmapOperations, ch, brokers);
      List<BitmapOperations> backSideBitmapOperations = item.BackSideBitmapOperations;
      // Same flag-then-list pattern for the optional back-side bitmap operations.
      toSend.Write(backSideBitmapOperations != null);
      if (backSideBitmapOperations != null)
      {
        BitmapOperationsListMarshaller.Encode(toSend, backSideBitmapOperations, ch, brokers);
      }
    }

    public static SourceSetting Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      SourceSetting result = new SourceSetting();
      result.PageSize = PageSizeMarshaller.Decode(data, ch, brokers);
      result.FrontSideRegions = RegionOfInterestListMarshaller.Decode(data, ch, brokers);
      // Each flag is read before its list, mirroring Encode. When it is false, the property keeps
      // its null default, so HasBackSideRegions stays false.
      if (data.ReadBoolean())
      {
        result.BackSideRegions = RegionOfInterestListMarshaller.Decode(data, ch, brokers);
      }
      result.FrontSideBitmapOperations = BitmapOperationsListMarshaller.Decode(data, ch, brokers);
      // Back-side bitmap operations follow the same rule and stay null when the flag is false.
      if (data.ReadBoolean())
      {
        result.BackSideBitmapOperations = BitmapOperationsListMarshaller.Decode(data, ch, brokers);
      }
      return result;
    }
  }
}
