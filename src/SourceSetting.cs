using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System;
using System.Collections.Generic;
using System.Text;

namespace Ixvera.IFace.Scani
{
  /// <summary>
  /// Settings specific to the document source
  /// </summary>
  /// <summary xml:lang="de">
  /// Quellenspezifische Einstellungen
  /// </summary>
  public class SourceSetting
  {
    /// <summary>
    /// Indicator if this object has the BackSideRegions variable
    /// </summary>
    public bool HasBackSideRegions
    {
      // BackSideRegions is optional; null means absent, while an empty list is present but has no
      // regions.
      get
      {
        return BackSideRegions != null;
      }
    }

    /// <summary>
    /// Indicator if this object has the BackSideBitmapOperations variable
    /// </summary>
    public bool HasBackSideBitmapOperations
    {
      get
      {
        return BackSideBitmapOperations != null;
      }
    }

    /// <summary>
    /// Page-size to use when scanning
    /// </summary>
    public PageSize PageSize { get; set; } = new PageSize();

    /// <summary>
    /// Front side regions of interest to consider while scanning
    /// </summary>
    public List<RegionOfInterest> FrontSideRegions { get; set; } = new List<RegionOfInterest>();

    /// <summary>
    /// Optional Back side regions of interest to consider while scanning
    /// </summary>
    public List<RegionOfInterest> BackSideRegions { get; set; }

    /// <summary>
    /// Bitmap operations to use on the front side pictures
    /// </summary>
    public List<BitmapOperations> FrontSideBitmapOperations { get; set; } = new List<BitmapOperations>();

    /// <summary>
    /// Bitmap operations to use on the back side pictures
    /// </summary>
    public List<BitmapOperations> BackSideBitmapOperations { get; set; }

    /// <summary>
    /// Copy Constructor, does a deep copy of the original object.
    /// </summary>
    /// <param name="orig">Original object</param>
    public SourceSetting(SourceSetting orig)
    {
      // A null PageSize stays null in the copy instead of becoming a default instance.
      PageSize pageSize = orig.PageSize;
      PageSize = pageSize == null ? null : new PageSize(pageSize);
      // If an original list is null, the copy keeps the initializer's empty list for the
      // front-side lists but null for the back-side lists, because only the front-side properties
      // have initializers.
      if (orig.FrontSideRegions != null)
      {
        FrontSideRegions = new List<RegionOfInterest>(orig.FrontSideRegions.Count);
        foreach (var val in orig.FrontSideRegions)
        {
          // Each region is cloned so the copy shares no RegionOfInterest instances with the
          // original.
          FrontSideRegions.Add(new RegionOfInterest(val));
        }
      }
      if (orig.BackSideRegions != null)
      {
        BackSideRegions = new List<RegionOfInterest>(orig.BackSideRegions.Count);
        foreach (var val in orig.BackSideRegions)
        {
          BackSideRegions.Add(new RegionOfInterest(val));
        }
      }
      if (orig.FrontSideBitmapOperations != null)
      {
        FrontSideBitmapOperations = new List<BitmapOperations>(orig.FrontSideBitmapOperations.Count);
        foreach (var val in orig.FrontSideBitmapOperations)
        {
          FrontSideBitmapOperations.Add(new BitmapOperations(val));
        }
      }
      if (orig.BackSideBitmapOperations != null)
      {
        BackSideBitmapOperations = new List<BitmapOperations>(orig.BackSideBitmapOperations.Count);
        foreach (var val in orig.BackSideBitmapOperations)
        {
          BackSideBitmapOperations.Add(new BitmapOperations(val));
        }
      }
    }

    /// <summary>
    /// Simple constructor without implicit value initialization
    /// </summary>
    public SourceSetting()
    {
    }

    /// <summary>
    /// Generates a hashcode for this struct
    /// </summary>
    /// <returns>The hashcode</returns>
    public override int GetHashCode()
    {
      int hash = 0;

      if (PageSize != null)
      {
        hash ^= PageSize.GetHashCode();
      }

      if (FrontSideRegions != null)
      {
        // The lists are hashed by their elements in order, so equal lists hash alike.
        foreach (var elem in FrontSideRegions)
        {
          hash = (hash * 31) ^ (elem?.GetHashCode() ?? 0);
        }
      }
      if (BackSideRegions != null)
      {
        foreach (var elem in BackSideRegions)
        {
          hash = (hash * 31) ^ (elem?.GetHashCode() ?? 0);
        }
      }

      if (FrontSideBitmapOperations != null)
      {
        foreach (var elem in FrontSideBitmapOperations)
        {
          hash = (hash * 31) ^ (elem?.GetHashCode() ?? 0);
        }
      }
      if (BackSideBitmapOperations != null)
      {
        foreach (var elem in BackSideBitmapOperations)
        {
          hash = (hash * 31) ^ (elem?.GetHashCode() ?? 0);
        }
      }
      return hash;
    }

    /// <summary>
    /// Checks for equality among this object and another
    /// </summary>
    /// <param name="obj">The other object</param>
    /// <returns>true if the objects are equal</returns>
    public override bool Equals(System.Object obj)
    {
      return obj is SourceSetting && this == (SourceSetting)obj;
    }

    /// <summary>
    /// Compares this object to another
    /// </summary>
    /// <param name="lhs">Left hand side data object</param>
    /// <param name="rhs">Right hand side data object</param>
    /// <returns>Equality of the objects</returns>
    public static bool operator ==(SourceSetting lhs, SourceSetting rhs)
    {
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
      result &= lhs.PageSize == rhs.PageSize;
      // Front-side lists are equal only if both are null or both are non-null; null and empty are
      // treated as different.
      result &= (lhs.FrontSideRegions == null && rhs.FrontSideRegions == null) || (lhs.FrontSideRegions != null && rhs.FrontSideRegions != null);
      if (result && lhs.FrontSideRegions != null)
      {
        result &= lhs.FrontSideRegions.Count == rhs.FrontSideRegions.Count;
        // Elements are compared pairwise in order and the loop stops at the first mismatch.
        for (int i = 0; result && i < lhs.FrontSideRegions.Count; i++)
        {
          result &= lhs.FrontSideRegions[i] == rhs.FrontSideRegions[i];
        }
      }
      // For the optional back-side regions, absent and empty are also different, in line with the
      // presence flag on the wire.
      result &= (lhs.BackSideRegions == null && rhs.BackSideRegions == null) || (lhs.BackSideRegions != null && rhs.BackSideRegions != null);
      if (result && lhs.BackSideRegions != null)
      {
        result &= lhs.BackSideRegions.Count == rhs.BackSideRegions.Count;
        for (int i = 0; result && i < lhs.BackSideRegions.Count; i++)
        {
          result &= lhs.BackSideRegions[i] == rhs.BackSideRegions[i];
        }
      }
      result &= (lhs.FrontSideBitmapOperations == null && rhs.FrontSideBitmapOperations == null) || (lhs.FrontSideBitmapOperations != null && rhs.FrontSideBitmapOperations != null);
      if (result && lhs.FrontSideBitmapOperations != null)
      {
        result &= lhs.FrontSideBitmapOperations.Count == rhs.FrontSideBitmapOperations.Count;
        for (int i = 0; result && i < lhs.FrontSideBitmapOperations.Count; i++)
        {
          result &= lhs.FrontSideBitmapOperations[i] == rhs.FrontSideBitmapOperations[i];
        }
      }
      result &= (lhs.BackSideBitmapOperations == null && rhs.BackSideBitmapOperations == null) || (lhs.BackSideBitmapOperations != null && rhs.BackSideBitmapOperations != null);
      if (result && lhs.BackSideBitmapOperations != null)
      {
        result &= lhs.BackSideBitmapOperations.Count == rhs.BackSideBitmapOperations.Count;
        for (int i = 0; result && i < lhs.BackSideBitmapOperations.Count; i++)
        {
          result &= lhs.BackSideBitmapOperations[i] == rhs.BackSideBitmapOperations[i];
        }
      }
      return result;
    }

    /// <summary>
    /// Compares this object to another
    /// </summary>
    /// <param name="lhs">Left hand side data object</param>
    /// <param name="rhs">Right hand side data object</param>
    /// <returns>Inequality of both objects</returns>
    public static bool operator !=(SourceSetting lhs, SourceSetting rhs)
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
      s.Append("SourceSetting");
      if (PageSize != null)
      {
        s.Append("; page_size=");
        s.Append(PageSize.ToString());
      }
      else
      {
        s.Append("; page_size='none'");
      }
      if (FrontSideRegions != null)
      {
        s.Append("; front_side_regions=");
        // List ToString shows only the type name, not the regions themselves.
        s.Append(FrontSideRegions.ToString());
      }
      else
      {
        s.Append("; front_side_regions='none'");
      }
      if (BackSideRegions != null)
      {
        s.Append("; back_side_regions=");
        s.Append(BackSideRegions.ToString());
      }
      else
      {
        s.Append("; back_side_regions='none'");
      }
      if (FrontSideBitmapOperations != null)
      {
        s.Append("; front_side_bitmap_operations=");
        s.Append(FrontSideBitmapOperations.ToString());
      }
      else
      {
        s.Append("; front_side_bitmap_operations='none'");
      }
      if (BackSideBitmapOperations != null)
      {
        s.Append("; back_side_bitmap_operations=");
        s.Append(BackSideBitmapOperations.ToString());
      }
      else
      {
        s.Append("; back_side_bitmap_operations='none'");
      }
      return s.ToString();
    }
  }
}
