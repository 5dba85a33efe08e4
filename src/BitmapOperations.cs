using System;
using System.Text;

namespace Ixvera.IFace.Scani
{
    /// <summary>
    /// Rotation and scale applied to a bitmap. Equality and the hash follow both fields, so
    /// mutating a field after the object is used as a key breaks lookups.
    /// </summary>
    public class BitmapOperations
    {
        public Rotation Rotation { get; set; }
        public int Scale { get; set; }

        public BitmapOperations()
        {
        }

        /// <summary>
        /// A null orig throws NullReferenceException.
        /// </summary>
        public BitmapOperations(BitmapOperations orig)
        {
            this.Rotation = orig.Rotation;
            this.Scale = orig.Scale;
        }

        /// <summary>
        /// Only the two fields feed the hash, which keeps it consistent with ==.
        /// </summary>
        public override int GetHashCode()
        {
            return 0 ^
                   this.Rotation.GetHashCode() ^
                   this.Scale.GetHashCode() ;
        }

        public override bool Equals(object obj)
        {
            return obj is BitmapOperations ? this == (BitmapOperations) obj : false;
        }

        public static bool operator ==(BitmapOperations lhs, BitmapOperations rhs)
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
                // Both fields must match, and & evaluates both comparisons.
                return
                true &
                      (lhs.Rotation == rhs.Rotation) &
                      (lhs.Scale == rhs.Scale) ;
            }
        }

        public static bool operator !=(BitmapOperations lhs, BitmapOperations rhs)
        {
            return !(lhs == rhs);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("BitmapOperations");
            sb.Append("; rotation=");
            sb.Append(this.Rotation.ToString());
            sb.Append("; scale=");
            sb.Append(this.Scale.ToString());
            return sb.ToString();
        }
    }
}
