/*
 * Groups the inputs of one processing request: a Bitmap, a PageSize, a RegionOfInterest and a
 * BitmapOperations, each defaulting to a fresh instance. Copying, hashing, equality and ToString
 * go member by member and delegate to the member types' own implementations, so their semantics
 * follow those types. ProcessInstructionMarshaller encodes the same four members in this order and
 * requires each to be non-null, although the properties here accept null.
 */
using System;
using System.Text;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Scani
{
public class ProcessInstruction
{
    public ProcessInstruction()
    {
    }

    /// <summary>
    /// Makes a deep copy through each member's copy constructor. A null member stays null in the
    /// copy rather than reverting to the default instance.
    /// </summary>
    public ProcessInstruction(ProcessInstruction orig)
    {
        Bitmap bitmap = orig.Bitmap;
        this.Bitmap = (bitmap == null) ? null : new Bitmap(bitmap);
        PageSize pageSize = orig.PageSize;
        this.PageSize = (pageSize == null) ? null : new PageSize(pageSize);
        RegionOfInterest regionOfInterest = orig.RegionOfInterest;
        this.RegionOfInterest = (regionOfInterest == null) ? null : new RegionOfInterest(regionOfInterest);
        BitmapOperations bitmapOperations = orig.BitmapOperations;
        this.BitmapOperations = (bitmapOperations == null) ? null : new BitmapOperations(bitmapOperations);
    }

    public Bitmap Bitmap { get; set; } = new Bitmap();
    public PageSize PageSize { get; set; } = new PageSize();
    public RegionOfInterest RegionOfInterest { get; set; } = new RegionOfInterest();
    public BitmapOperations BitmapOperations { get; set; } = new BitmapOperations();

    /// <summary>
    /// XORs the member hashes and skips null members, so a null member contributes nothing, the
    /// same as a hash of 0.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 0;
        if (Bitmap != null)
        {
            hash = hash ^ Bitmap.GetHashCode();
        }
        if (PageSize != null)
        {
            hash = hash ^ PageSize.GetHashCode();
        }
        if (RegionOfInterest != null)
        {
            hash = hash ^ RegionOfInterest.GetHashCode();
        }
        if (BitmapOperations != null)
        {
            hash = hash ^ BitmapOperations.GetHashCode();
        }
        return hash;
    }

    public override bool Equals(Object obj)
    {
        return obj is ProcessInstruction && this == (ProcessInstruction)obj;
    }


    /// <summary>
    /// Compares each member with its own type's == operator; for Bitmap, that operator treats two
    /// nulls as equal and exactly one null as unequal.
    /// </summary>
    public static bool operator ==(ProcessInstruction lhs, ProcessInstruction rhs)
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
        final &= lhs.Bitmap == rhs.Bitmap;
        final &= lhs.PageSize == rhs.PageSize;
        final &= lhs.RegionOfInterest == rhs.RegionOfInterest;
        final &= lhs.BitmapOperations == rhs.BitmapOperations;
        return final;
    }

    public static bool operator !=(ProcessInstruction lhs, ProcessInstruction rhs)
    {
        return !(lhs == rhs);
    }

    /// <summary>
    /// Null members print as 'none', so the output still names every field.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("ProcessInstruction");
        if (Bitmap != null)
        {
            builder.Append("; bitmap=");
            builder.Append(Bitmap.ToString());
        }
        else
        {
            builder.Append("; bitmap='none'");
        }
        if (PageSize != null)
        {
            builder.Append("; page_size=");
            builder.Append(PageSize.ToString());
        }
        else
        {
            builder.Append("; page_size='none'");
        }
        if (RegionOfInterest != null)
        {
            builder.Append("; region_of_interest=");
            builder.Append(RegionOfInterest.ToString());
        }
        else
        {
            builder.Append("; region_of_interest='none'");
        }
        if (BitmapOperations != null)
        {
            builder.Append("; bitmap_operations=");
            builder.Append(BitmapOperations.ToString());
        }
        else
        {
            builder.Append("; bitmap_operations='none'");
        }
        return builder.ToString();
    }
}
}
