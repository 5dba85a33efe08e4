/*
 * Writes a ScanSettings to a binary stream member by member and reads it back, handing each member
 * to the marshaller for its type and passing the connection handler along. Encode and Decode walk
 * the members in one fixed order, and SizeOf adds up the same parts. A member that is added,
 * removed or moved must therefore change in all three methods together. IccProfile is the one
 * member here preceded by a one-byte presence flag. Resolution, ColorBalance and SourceSettings
 * are required and are checked for null with Dus.Assert before they are written.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
  public static class ScanSettingsMarshaller
  {
    public static int SizeOf(ScanSettings value)
    {
      // The result is the sum of each member's encoded size. The lone 1 is the byte
      // BinaryWriter.Write(bool) emits for the ICC profile presence flag, and it is counted even
      // when no profile follows, so with no profile that term is 1 + 0. The value and its
      // Resolution are dereferenced here, so neither may be null.
      return 0
      + SourceMarshaller.SizeOf(value.Source)
      + BitmapTypeMarshaller.SizeOf(value.BitmapType)
      + ResolutionMarshaller.SizeOf(value.Resolution)
      + IntMarshaller.SizeOf(value.Brightness)
      + IntMarshaller.SizeOf(value.Contrast)
      + ColorBalanceMarshaller.SizeOf(value.ColorBalance)
      + IntMarshaller.SizeOf(value.BackgroundSuppression)
      + 1 + (!value.IccProfile.HasValue ? 0 : IccProfileMarshaller.SizeOf(value.IccProfile.Value))
      + BoolMarshaller.SizeOf(value.Duplex)
      + BoolMarshaller.SizeOf(value.Tab)
      + BoolMarshaller.SizeOf(value.MixedFormat)
      + SourceSettingListMarshaller.SizeOf(value.SourceSettings)
      + ExposureModeMarshaller.SizeOf(value.ExposureMode)
      + IntMarshaller.SizeOf(value.ExposureLight)
      + IntMarshaller.SizeOf(value.ExposureDark)
      + BoolMarshaller.SizeOf(value.FilterBitmap)
      + DestinationMarshaller.SizeOf(value.Destination)
      ;
    }

    public static void Encode(System.IO.BinaryWriter toSend, ScanSettings item, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      SourceMarshaller.Encode(toSend, item.Source, ch);
      BitmapTypeMarshaller.Encode(toSend, item.BitmapType, ch);
      Resolution resolution = item.Resolution;
      // Resolution has no presence flag on the wire, so a null value is checked with Dus.Assert
      // before its marshaller is called.
      Dus.Assert(resolution != null, "Marshalling error: Non-optional element 'item.Resolution' in struct 'ScanSettings' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\scani.ifcodegen\\generated\\cs2\\scani\\csharp2\\src\\ScanSettingsMarshaller.cs", 50, "Encode");
      ResolutionMarshaller.Encode(toSend, resolution, ch, brokers);
      IntMarshaller.Encode(toSend, item.Brightness, ch);
      IntMarshaller.Encode(toSend, item.Contrast, ch);
      ColorBalance colorBalance = item.ColorBalance;
      // ColorBalance is likewise required and is checked the same way before it is encoded.
      Dus.Assert(colorBalance != null, "Marshalling error: Non-optional element 'item.ColorBalance' in struct 'ScanSettings' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\scani.ifcodegen\\generated\\cs2\\scani\\csharp2\\src\\ScanSettingsMarshaller.cs", 55, "Encode");
      ColorBalanceMarshaller.Encode(toSend, colorBalance, ch, brokers);
      IntMarshaller.Encode(toSend, item.BackgroundSuppression, ch);
      IccProfile? iccProfile = item.IccProfile;
      // This one-byte flag comes first so Decode knows whether a profile body follows; when the
      // profile is absent, nothing else is written for it.
      toSend.Write(iccProfile.HasValue);
      if (iccProfile.HasValue)
      {
        IccProfileMarshaller.Encode(toSend, iccProfile.Value, ch);
      }
      BoolMarshaller.Encode(toSend, item.Duplex, ch);
      BoolMarshaller.Encode(toSend, item.Tab, ch);
      BoolMarshaller.Encode(toSend, item.MixedFormat, ch);
      List<SourceSetting> sourceSettings = item.SourceSettings;
      // The list itself must be present, although an empty list passes this check; how its
      // elements are laid out is left to SourceSettingListMarshaller.
      Dus.Assert(sourceSettings != null, "Marshalling error: Non-optional element 'item.SourceSettings' in struct 'ScanSettings' is null!", "DUS", "C:\\agent01\\_work\\5\\b\\Release_Win32\\interfaces\\InterMediates\\scani.ifcodegen\\generated\\cs2\\scani\\csharp2\\src\\ScanSettingsMarshaller.cs", 68, "Encode");
      SourceSettingListMarshaller.Encode(toSend, sourceSettings, ch, brokers);
      ExposureModeMarshaller.Encode(toSend, item.ExposureMode, ch);
      IntMarshaller.Encode(toSend, item.ExposureLight, ch);
      IntMarshaller.Encode(toSend, item.ExposureDark, ch);
      BoolMarshaller.Encode(toSend, item.FilterBitmap, ch);
      DestinationMarshaller.Encode(toSend, item.Destination, ch);
    }

    /// <summary>
    /// The members are read in exactly the order Encode writes them. The stream carries no field
    /// names, so a mismatch would shift every later value.
    /// </summary>
    public static ScanSettings Decode(BinaryReader data, ConnectionHandler ch, IInterfaceBrokers brokers)
    {
      // The new object starts with a default Resolution, a default ColorBalance and an empty
      // SourceSettings list, which the decoded values below replace.
      ScanSettings result = new ScanSettings();
      result.Source = SourceMarshaller.Decode(data, ch);
      result.BitmapType = BitmapTypeMarshaller.Decode(data, ch);
      result.Resolution = ResolutionMarshaller.Decode(data, ch, brokers);
      result.Brightness = IntMarshaller.Decode(data, ch);
      result.Contrast = IntMarshaller.Decode(data, ch);
      result.ColorBalance = ColorBalanceMarshaller.Decode(data, ch, brokers);
      result.BackgroundSuppression = IntMarshaller.Decode(data, ch);
      // A false flag leaves IccProfile null, so HasIccProfile reads false after decoding, just as
      // it did on the sending side.
      if (data.ReadBoolean())
      {
        result.IccProfile = IccProfileMarshaller.Decode(data, ch);
      }
      result.Duplex = BoolMarshaller.Decode(data, ch);
      result.Tab = BoolMarshaller.Decode(data, ch);
      result.MixedFormat = BoolMarshaller.Decode(data, ch);
      result.SourceSettings = SourceSettingListMarshaller.Decode(data, ch, brokers);
      result.ExposureMode = ExposureModeMarshaller.Decode(data, ch);
      result.ExposureLight = IntMarshaller.Decode(data, ch);
      result.ExposureDark = IntMarshaller.Decode(data, ch);
      result.FilterBitmap = BoolMarshaller.Decode(data, ch);
      // Destination is the last member read, mirroring the last write in Encode.
      result.Destination = DestinationMarshaller.Decode(data, ch);
      return result;
    }
  }
}
