/*
 * Holds a rectangular region as X and Y offsets plus width and height, and compares regions by
 * value instead of by reference. Equals, == and != all rest on the same four-field comparison, and
 * GetHashCode combines the same four fields, so regions that compare equal always hash alike. The
 * copy constructor duplicates all four fields, and ToString prints them in the same order.
 */
using System;
using System.Text;

namespace Ixvera.IFace.Scani
{
    public class RegionOfInterest
    {
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public RegionOfInterest()
        {
        }

        /// <summary>
        /// Copies field by field; a null orig throws NullReferenceException when its first property
        /// is read.
        /// </summary>
        public RegionOfInterest(RegionOfInterest orig)
        {
            this.OffsetX = orig.OffsetX;
            this.OffsetY = orig.OffsetY;
            this.Width = orig.Width;
            this.Height = orig.Height;
        }

        public override int GetHashCode()
        {
            // XOR of the four ints, where int.GetHashCode returns the value itself. This means
            // OffsetX=1, OffsetY=2 hashes the same as OffsetX=2, OffsetY=1, and equal Width and
            // Height cancel each other out.
            return 0 ^
                   this.OffsetX.GetHashCode() ^
                   this.OffsetY.GetHashCode() ^
                   this.Width.GetHashCode() ^
                   this.Height.GetHashCode() ;
        }

        public override bool Equals(object obj)
        {
            // A null or a non-RegionOfInterest argument returns false; otherwise the call defers
            // to ==.
            return obj is RegionOfInterest ? this == (RegionOfInterest) obj : false;
        }

        public static bool operator ==(RegionOfInterest lhs, RegionOfInterest rhs)
        {
            if (Object.ReferenceEquals(lhs, rhs)) // shortcut for if lhs and rhs are the same object or if both are null
            {
                return true;
            }
            else if (Object.ReferenceEquals(lhs, null) || Object.ReferenceEquals(rhs, null)) // lhs or rhs is null while the other isn't (both can't be null because it's checked before)
            {
                return false;
            }
            else // lhs and rhs are both set
            {
                // The non-short-circuit & evaluates all four comparisons, and the result is true
                // only if every field matches.
                return
                true &
                      (lhs.OffsetX == rhs.OffsetX) &
                      (lhs.OffsetY == rhs.OffsetY) &
                      (lhs.Width == rhs.Width) &
                      (lhs.Height == rhs.Height) ;
            }
        }

        public static bool operator !=(RegionOfInterest lhs, RegionOfInterest rhs)
        {
            // Defined as the exact negation of ==, so the two operators never disagree, including
            // for nulls.
            return !(lhs == rhs);
        }

        public override string ToString()
        {
            // Produces, for example, "RegionOfInterest; offset_x=0; offset_y=5; width=10;
            // height=20".
            StringBuilder sb = new StringBuilder();
            sb.Append("RegionOfInterest");
            sb.Append("; offset_x=");
            sb.Append(this.OffsetX.ToString());
            sb.Append("; offset_y=");
            sb.Append(this.OffsetY.ToString());
            sb.Append("; width=");
            sb.Append(this.Width.ToString());
            sb.Append("; height=");
            sb.Append(this.Height.ToString());
            return sb.ToString();
        }
    }
}
