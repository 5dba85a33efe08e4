using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System;
using System.Collections.Generic;
using System.Text;

namespace Ixvera.IFace.Scani
{
  /// <summary>
  /// Settings for document scan via either the document scan agent or iDC directly
  /// </summary>
  /// <summary xml:lang="de">
  /// Einstellungen für den Dokumentenscan, entweder über den Document Scan Agenten oder iDC direkt
  /// </summary>
  public class ScanSettings
  {
    /// <summary>
    /// Document source
    /// </summary>
    public Source Source { get; set; }

    /// <summary>
    /// Document bitmap type/mode
    /// </summary>
    public BitmapType BitmapType { get; set; }

    /// <summary>
    /// Resolution of the scan operation, width and height
    /// </summary>
    public Resolution Resolution { get; set; } = new Resolution();

    /// <summary>
    /// Brightness of the scanned document
    /// </summary>
    public int Brightness { get; set; } = 0;

    /// <summary>
    /// Contrast of the scanned document
    /// </summary>
    public int Contrast { get; set; } = 0;

    /// <summary>
    /// Color Balance (also known as TCAP) settings for the scanned document
    /// </summary>
    public ColorBalance ColorBalance { get; set; } = new ColorBalance();

    /// <summary>
    /// Background suppression (also known as ARS) value for the scanned document
    /// </summary>
    public int BackgroundSuppression { get; set; } = 0;

    /// <summary>
    /// Indicator if this object has the IccProfile variable
    /// </summary>
    public bool HasIccProfile
    {
      get
      {
        return IccProfile.HasValue;
      }
    }

    /// <summary>
    /// Optional ICC profile for the scanned document
    /// </summary>
    public IccProfile? IccProfile { get; set; }

    /// <summary>
    /// Indicate duplex or simplex scanning mode
    /// </summary>
    public bool Duplex { get; set; } = false;

    /// <summary>
    /// Indicate if the scanner should print 'T' directly onto the output, Optional name of tab instead of the
    /// letter, ${sessionID} for session-ID date/time formatted using strftime syntax, ${docID} for document-ID
    /// with 8 digits (including leading zeros), ${pageID} for per-session page-ID with 8 digits
    /// (including leading zeros), ${time} for date/time formatted using strftime syntax
    /// </summary>
    public bool Tab { get; set; } = false;

    /// <summary>
    /// Mixed Format, front and back sides are read as black/white, the bitmaps stay independent (BW&amp;BW).
    /// One of the sides may be color mode, the second colors/bitonal mode (BW&amp;Col).
    /// The Bitmaps are not independent (BW&amp;Col)
    /// </summary>
    public bool MixedFormat { get; set; } = false;

    /// <summary>
    /// Source settings to use with this scan
    /// </summary>
    public List<SourceSetting> SourceSettings { get; set; } = new List<SourceSetting>();

    /// <summary>
    /// Exposure mode to use while scanning
    /// </summary>
    public ExposureMode ExposureMode { get; set; }

    /// <summary>
    /// Exposure value in lux/100 used for lighter sections of the document
    /// </summary>
    public int ExposureLight { get; set; } = 0;

    /// <summary>
    /// Exposure value in lux/100 used for darker sections of the document
    /// </summary>
    public int ExposureDark { get; set; } = 0;

    /// <summary>
    /// Filter the scanning result with an interpolation algorithm
    /// </summary>
    public bool FilterBitmap { get; set; } = false;

    /// <summary>
    /// The resulting image (jpeg/tiff/xml) can be saved to a storage or directly to the backend.
    /// In case of jpeg/tiff/xml a specified job-ticket can be executed.
    /// </summary>
    public Destination Destination { get; set; }

    /// <summary>
    /// Copy Constructor, does a deep copy of the original object.
    /// </summary>
    /// <param name="orig">Original object</param>
    public ScanSettings(ScanSettings orig)
    {
      // Enum-like and struct-like fields are assigned directly; only the reference-typed members
      // below get their own copies, so editing the copy's Resolution, ColorBalance or
      // SourceSettings leaves the original untouched.
      Source = orig.Source;
      BitmapType = orig.BitmapType;

      Resolution resolution = orig.Resolution;
      // A null Resolution stays null in the copy instead of being replaced by a fresh default, so
      // the copy matches the original under ==.
      Resolution = resolution == null ? null : new Resolution(resolution);
      Brightness = orig.Brightness;
      Contrast = orig.Contrast;

      ColorBalance colorBalance = orig.ColorBalance;
      ColorBalance = colorBalance == null ? null : new ColorBalance(colorBalance);
      BackgroundSuppression = orig.BackgroundSuppression;
      // IccProfile is a nullable value type, so assignment carries over both its presence and its
      // value.
      IccProfile = orig.IccProfile;
      Duplex = orig.Duplex;
      Tab = orig.Tab;
      MixedFormat = orig.MixedFormat;
      // When the original list is null the copy keeps the empty list from the property
      // initializer, so a copy of an object with null SourceSettings does not compare equal to it.
      if (orig.SourceSettings != null)
      {
        // Pre-sizing to the original count avoids regrowth; each element is cloned so the two
        // lists share no SourceSetting instances.
        SourceSettings = new List<SourceSetting>(orig.SourceSettings.Count);
        foreach (var val in orig.SourceSettings)
        {
          SourceSettings.Add(new SourceSetting(val));
        }
      }
      ExposureMode = orig.ExposureMode;
      ExposureLight = orig.ExposureLight;
      ExposureDark = orig.ExposureDark;
      FilterBitmap = orig.FilterBitmap;
      Destination = orig.Destination;
    }

    /// <summary>
    /// Simple constructor without implicit value initialization
    /// </summary>
    public ScanSettings()
    {
    }

    /// <summary>
    /// Generates a hashcode for this struct
    /// </summary>
    /// <returns>The hashcode</returns>
    public override int GetHashCode()
    {
      int hash = 0;
      // Members are combined with XOR, so two fields holding the same hash cancel each other out;
      // this is acceptable only because equal objects still hash equally.
      hash ^= Source.GetHashCode();
      hash ^= BitmapType.GetHashCode();

      if (Resolution != null)
      {
        hash ^= Resolution.GetHashCode();
      }
      hash ^= Brightness.GetHashCode();
      hash ^= Contrast.GetHashCode();

      if (ColorBalance != null)
      {
        hash ^= ColorBalance.GetHashCode();
      }
      hash ^= BackgroundSuppression.GetHashCode();

      // An absent profile contributes nothing, which keeps the hash stable for objects without a
      // profile.
      if (IccProfile.HasValue)
      {
        hash ^= IccProfile.GetHashCode();
      }
      hash ^= Duplex.GetHashCode();
      hash ^= Tab.GetHashCode();
      hash ^= MixedFormat.GetHashCode();

      if (SourceSettings != null)
      {
        // Hashed by its elements in order, so equal lists hash alike.
        foreach (var elem in SourceSettings)
        {
          hash = (hash * 31) ^ (elem?.GetHashCode() ?? 0);
        }
      }
      hash ^= ExposureMode.GetHashCode();
      hash ^= ExposureLight.GetHashCode();
      hash ^= ExposureDark.GetHashCode();
      hash ^= FilterBitmap.GetHashCode();
      hash ^= Destination.GetHashCode();
      return hash;
    }

    /// <summary>
    /// Checks for equality among this object and another
    /// </summary>
    /// <param name="obj">The other object</param>
    /// <returns>true if the objects are equal</returns>
    public override bool Equals(System.Object obj)
    {
      // Delegates to operator == so Equals and == share one definition of equality.
      return obj is ScanSettings && this == (ScanSettings)obj;
    }

    /// <summary>
    /// Compares this object to another
    /// </summary>
    /// <param name="lhs">Left hand side data object</param>
    /// <param name="rhs">Right hand side data object</param>
    /// <returns>Equality of the objects</returns>
    public static bool operator ==(ScanSettings lhs, ScanSettings rhs)
    {
      // Covers both the same instance and both sides null.
      if (System.Object.ReferenceEquals(lhs, rhs))
      {
        return true;
      }

      if ((lhs is null) || (rhs is null))
      {
        return false;
      }

      // Return true if the objects match:
      bool result = true;
      result &= lhs.Source == rhs.Source;
      result &= lhs.BitmapType == rhs.BitmapType;
      // Resolution and ColorBalance use their own == overloads, so these compare by value and
      // treat null on only one side as unequal.
      result &= lhs.Resolution == rhs.Resolution;
      result &= lhs.Brightness == rhs.Brightness;
      result &= lhs.Contrast == rhs.Contrast;
      result &= lhs.ColorBalance == rhs.ColorBalance;
      result &= lhs.BackgroundSuppression == rhs.BackgroundSuppression;
      result &= lhs.IccProfile == rhs.IccProfile;
      result &= lhs.Duplex == rhs.Duplex;
      result &= lhs.Tab == rhs.Tab;
      result &= lhs.MixedFormat == rhs.MixedFormat;
      // Lists match only if both are null or both are non-null; an empty list and a null list are
      // not equal.
      result &= (lhs.SourceSettings == null && rhs.SourceSettings == null) || (lhs.SourceSettings != null && rhs.SourceSettings != null);
      if (result && lhs.SourceSettings != null)
      {
        result &= lhs.SourceSettings.Count == rhs.SourceSettings.Count;
        // The loop stops at the first mismatch; elements are compared in order, so the same
        // settings in a different order are unequal.
        for (int i = 0; result && i < lhs.SourceSettings.Count; i++)
        {
          result &= lhs.SourceSettings[i] == rhs.SourceSettings[i];
        }
      }
      result &= lhs.ExposureMode == rhs.ExposureMode;
      result &= lhs.ExposureLight == rhs.ExposureLight;
      result &= lhs.ExposureDark == rhs.ExposureDark;
      result &= lhs.FilterBitmap == rhs.FilterBitmap;
      result &= lhs.Destination == rhs.Destination;
      return result;
    }

    /// <summary>
    /// Compares this object to another
    /// </summary>
    /// <param name="lhs">Left hand side data object</param>
    /// <param name="rhs">Right hand side data object</param>
    /// <returns>Inequality of both objects</returns>
    public static bool operator !=(ScanSettings lhs, ScanSettings rhs)
    {
      return !(lhs == rhs);
    }

    /// <summary>
    /// String representation for this struct
    /// </summary>
    /// <returns>The string, never null</returns>
    public override string ToString()
    {
      StringBuilder s = new StringBuilder();
      s.Append("ScanSettings");
      s.Append("; source=");
      s.Append(Source.ToString());

      s.Append("; bitmap_type=");
      s.Append(BitmapType.ToString());

      if (Resolution != null)
      {
        s.Append("; resolution=");
        s.Append(Resolution.ToString());
      }
      else
      {
        s.Append("; resolution='none'");
      }
      s.Append("; brightness=");
      s.Append(Brightness.ToString());

      s.Append("; contrast=");
      s.Append(Contrast.ToString());

      if (ColorBalance != null)
      {
        s.Append("; color_balance=");
        s.Append(ColorBalance.ToString());
      }
      else
      {
        s.Append("; color_balance='none'");
      }
      s.Append("; background_suppression=");
      s.Append(BackgroundSuppression.ToString());

      if (IccProfile.HasValue)
      {
        s.Append("; icc_profile=");
        s.Append(IccProfile.ToString());
      }
      else
      {
        s.Append("; icc_profile='none'");
      }
      s.Append("; duplex=");
      s.Append(Duplex.ToString());

      s.Append("; tab=");
      s.Append(Tab.ToString());

      s.Append("; mixed_format=");
      s.Append(MixedFormat.ToString());

      if (SourceSettings != null)
      {
        s.Append("; source_settings=");
        // List ToString prints only the type name, not the elements, so the contents of
        // SourceSettings never appear in this text.
        s.Append(SourceSettings.ToString());
      }
      else
      {
        s.Append("; source_settings='none'");
      }
      s.Append("; exposure_mode=");
      s.Append(ExposureMode.ToString());

      s.Append("; exposure_light=");
      s.Append(ExposureLight.ToString());

      s.Append("; exposure_dark=");
      s.Append(ExposureDark.ToString());

      s.Append("; filter_bitmap=");
      s.Append(FilterBitmap.ToString());

      s.Append("; destination=");
      s.Append(Destination.ToString());
      return s.ToString();
    }
  }
}
