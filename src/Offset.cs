using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System;
using System.Text;

namespace Ixvera.IFace.Scani
{
  /// <summary>
  /// Offset from border of the document
  /// </summary>
  /// <summary xml:lang="de">
  /// Offset vom Papierrand
  /// </summary>
  public class Offset
  {
    /// <summary>
    /// Horizontal offset from left side of document, possible values: -9 .. 9.
    /// Values out of range will be limited. Default: 0
    /// </summary>
    public int X { get; set; }

    /// <summary>
    /// Vertical offset from bottom of document, possible values: -9 .. 9.
    /// Values out of range will be limited. Default: 0
    /// </summary>
    public int Y { get; set; }

    /// <summary>
    /// Copy Constructor, does a deep copy of the original object.
    /// </summary>
    /// <param name="orig">Original object</param>
    public Offset(Offset orig)
    {
      // X and Y are copied as they are; the -9..9 range is not enforced by this class.
      X = orig.X;
      Y = orig.Y;
    }

    /// <summary>
    /// Simple constructor without implicit value initialization
    /// </summary>
    public Offset()
    {
    }

    /// <summary>
    /// Generates a hashcode for this struct
    /// </summary>
    /// <returns>The hashcode</returns>
    public override int GetHashCode()
    {
      int hash = 0;
      // XOR makes the hash ignore axis order, so (3, -3) and (-3, 3) collide.
      hash ^= X.GetHashCode();
      hash ^= Y.GetHashCode();
      return hash;
    }

    /// <summary>
    /// Checks for equality among this object and another
    /// </summary>
    /// <param name="obj">The other object</param>
    /// <returns>true if the objects are equal</returns>
    public override bool Equals(System.Object obj)
    {
      return obj is Offset && this == (Offset)obj;
    }

    /// <summary>
    /// Compares this object to another
    /// </summary>
    /// <param name="lhs">Left hand side data object</param>
    /// <param name="rhs">Right hand side data object</param>
    /// <returns>Equality of the objects</returns>
    public static bool operator ==(Offset lhs, Offset rhs)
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
      // Values are compared as stored, so out-of-range values that would be limited to the same
      // value still compare unequal.
      result &= lhs.X == rhs.X;
      result &= lhs.Y == rhs.Y;
      return result;
    }

    /// <summary>
    /// Compares this object to another
    /// </summary>
    /// <param name="lhs">Left hand side data object</param>
    /// <param name="rhs">Right hand side data object</param>
    /// <returns>Inequality of both objects</returns>
    public static bool operator !=(Offset lhs, Offset rhs)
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
      s.Append("Offset");
      s.Append("; x=");
      s.Append(X.ToString());

      s.Append("; y=");
      s.Append(Y.ToString());
      return s.ToString();
    }
  }
}
