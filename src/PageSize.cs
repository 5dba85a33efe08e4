using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System;
using System.Text;

namespace Ixvera.IFace.Scani
{
  /// <summary>
  /// Size of a page to scan
  /// </summary>
  /// <summary xml:lang="de">
  /// Seitengröße die beim Scannen zu verwenden ist
  /// </summary>
  public class PageSize
  {
    /// <summary>
    /// Page width in dots with 90dpi as reference resolution
    /// </summary>
    public int Width { get; set; }

    /// <summary>
    /// Page height in dots with 90dpi as reference resolution
    /// </summary>
    public int Height { get; set; }

    /// <summary>
    /// Copy Constructor, does a deep copy of the original object.
    /// </summary>
    /// <param name="orig">Original object</param>
    public PageSize(PageSize orig)
    {
      // Width and Height are dots at the 90 dpi reference, not at the scan resolution; they are
      // copied without scaling.
      Width = orig.Width;
      Height = orig.Height;
    }

    /// <summary>
    /// Simple constructor without implicit value initialization
    /// </summary>
    public PageSize()
    {
    }

    /// <summary>
    /// Generates a hashcode for this struct
    /// </summary>
    /// <returns>The hashcode</returns>
    public override int GetHashCode()
    {
      int hash = 0;
      // XOR means swapped width and height produce the same hash, so portrait and landscape of one
      // size collide.
      hash ^= Width.GetHashCode();
      hash ^= Height.GetHashCode();
      return hash;
    }

    /// <summary>
    /// Checks for equality among this object and another
    /// </summary>
    /// <param name="obj">The other object</param>
    /// <returns>true if the objects are equal</returns>
    public override bool Equals(System.Object obj)
    {
      return obj is PageSize && this == (PageSize)obj;
    }

    /// <summary>
    /// Compares this object to another
    /// </summary>
    /// <param name="lhs">Left hand side data object</param>
    /// <param name="rhs">Right hand side data object</param>
    /// <returns>Equality of the objects</returns>
    public static bool operator ==(PageSize lhs, PageSize rhs)
    {
      // Covers the same instance and both sides null.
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
      result &= lhs.Width == rhs.Width;
      result &= lhs.Height == rhs.Height;
      return result;
    }

    /// <summary>
    /// Compares this object to another
    /// </summary>
    /// <param name="lhs">Left hand side data object</param>
    /// <param name="rhs">Right hand side data object</param>
    /// <returns>Inequality of both objects</returns>
    public static bool operator !=(PageSize lhs, PageSize rhs)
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
      s.Append("PageSize");
      s.Append("; width=");
      s.Append(Width.ToString());

      s.Append("; height=");
      s.Append(Height.ToString());
      return s.ToString();
    }
  }
}
