using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System;
using System.Text;

namespace Ixvera.IFace.Scani
{
  /// <summary>
  /// Resolution to use with the document scan
  /// </summary>
  /// <summary xml:lang="de">
  /// Die bei dem Scanvorgang zu verwendende Auflösung
  /// </summary>
  public class Resolution
  {
    /// <summary>
    /// Resolution width in dpi, must be at least 400 and a multiple of 50
    /// </summary>
    public int Width { get; set; }

    /// <summary>
    /// Resolution height in dpi, must be at least 400 and a multiple of 50
    /// </summary>
    public int Height { get; set; }

    /// <summary>
    /// Copy Constructor, does a deep copy of the original object.
    /// </summary>
    /// <param name="orig">Original object</param>
    public Resolution(Resolution orig)
    {
      // Width and Height are copied as they are; the 400 dpi minimum and multiple of 50 are not
      // checked here.
      Width = orig.Width;
      Height = orig.Height;
    }

    /// <summary>
    /// Simple constructor without implicit value initialization
    /// </summary>
    public Resolution()
    {
    }

    /// <summary>
    /// Generates a hashcode for this struct
    /// </summary>
    /// <returns>The hashcode</returns>
    public override int GetHashCode()
    {
      int hash = 0;
      // XOR makes the hash symmetric, so 400x600 and 600x400 hash the same, and equal width and
      // height give 0.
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
      return obj is Resolution && this == (Resolution)obj;
    }

    /// <summary>
    /// Compares this object to another
    /// </summary>
    /// <param name="lhs">Left hand side data object</param>
    /// <param name="rhs">Right hand side data object</param>
    /// <returns>Equality of the objects</returns>
    public static bool operator ==(Resolution lhs, Resolution rhs)
    {
      // Covers the same instance and both sides null.
      if (System.Object.ReferenceEquals(lhs, rhs))
      {
        return true;
      }

      // Only one side is null here, which is never equal.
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
    public static bool operator !=(Resolution lhs, Resolution rhs)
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
      s.Append("Resolution");
      s.Append("; width=");
      s.Append(Width.ToString());

      s.Append("; height=");
      s.Append(Height.ToString());
      return s.ToString();
    }
  }
}
