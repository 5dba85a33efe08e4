/*
 * Holds one bitmap record exchanged over the scani IPC interface: an integer id, a RIP unit id
 * string, a list of engine integers and a data size, compared by value. The copy constructor,
 * hash, == and ToString all walk the same four members. BitmapMarshaller writes those members in
 * the same order, so adding a member means updating all of them. Equality and hashing both treat
 * EngineData as an ordered sequence, so reordering the list makes two bitmaps unequal.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Scani
{
    public class Bitmap
    {
        public Bitmap()
        {
        }

        /// <summary>
        /// Copies the list element by element, so the copy and the original never share one List.
        /// When orig.EngineData is null, the copy keeps the empty list from the property
        /// initializer rather than null.
        /// </summary>
        public Bitmap(Bitmap orig)
        {
            Id = orig.Id;
            RipUnitId = orig.RipUnitId;
            if (orig.EngineData != null)
            {
                EngineData = new List<int>(orig.EngineData.Count);
                foreach(int elem in orig.EngineData)
                {
                    EngineData.Add(elem);
                }
            }
            DataSize = orig.DataSize;
        }

        public int Id { get; set; }

        public string RipUnitId { get; set; } = "";

        public List<int> EngineData { get; set; } = new List<int>();

        public int DataSize { get; set; }

        /// <summary>
        /// Mixes the members with XOR and folds EngineData as hash*31 ^ element, so element order
        /// matters; members equal under == give equal hashes. Example: Id 1, RipUnitId null,
        /// EngineData [2, 3], DataSize 0 gives 1, then 31^2 = 29, then 899^3 = 896, then 896^0 =
        /// 896.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            hash ^= Id.GetHashCode();
            if (RipUnitId != null)
            {
                hash ^= RipUnitId.GetHashCode();
            }
            if (EngineData != null)
            {
                foreach (int elem in EngineData)
                {
                    hash = (hash * 31) ^ elem.GetHashCode();
                }
            }
            hash ^= DataSize.GetHashCode();
            return hash;
        }

        public override bool Equals(Object obj)
        {
            return obj is Bitmap && this == (Bitmap)obj;
        }


        /// <summary>
        /// Reference-equal operands, including two nulls, are equal, and exactly one null is
        /// unequal. Otherwise members are compared by value, using string == for RipUnitId. Two
        /// null lists count as equal, but a null list and a non-null list differ.
        /// </summary>
        public static bool operator ==(Bitmap lhs, Bitmap rhs)
        {
            if (ReferenceEquals(lhs, rhs)) 
            {
                return true;
            }
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
            {
                return false;
            }

            bool final = true;
            final &= lhs.Id == rhs.Id;
            final &= lhs.RipUnitId == rhs.RipUnitId;
            final &= (lhs.EngineData == null && rhs.EngineData == null) || (lhs.EngineData != null && rhs.EngineData != null);
            if (final && lhs.EngineData != null)
            {
                final &= lhs.EngineData.Count == rhs.EngineData.Count;
                // The loop body is empty: the condition stops at the first mismatched element
                // because final turns false. The counts were checked first, so rhs is never
                // indexed past its end.
                for(int i = 0; final && i < lhs.EngineData.Count; final &= lhs.EngineData[i] == rhs.EngineData[i], i++) ;
            }
            final &= lhs.DataSize == rhs.DataSize;
            return final;
        }

        public static bool operator !=(Bitmap lhs, Bitmap rhs)
        {
            return !(lhs == rhs);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Bitmap");
            builder.Append("; id=");
            builder.Append(Id.ToString());
            if (RipUnitId != null)
            {
                builder.Append("; rip_unit_id=");
                builder.Append(RipUnitId.ToString());
            }
            else
            {
                builder.Append("; rip_unit_id='none'");
            }
            if (EngineData != null)
            {
                builder.Append("; engine_data=");
                builder.Append(EngineData.ToString());
            }
            else
            {
                builder.Append("; engine_data='none'");
            }
            builder.Append("; data_size=");
            builder.Append(DataSize.ToString());
            return builder.ToString();
        }
    }
}
