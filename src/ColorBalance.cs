/*
 * Pairs two doubles, Value1 and Value2, as a value-compared record for the scani interface, with
 * member-wise copy, equality, hashing and text output.
 */
using System;
using System.Text;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Scani
{
public class ColorBalance
{
    public ColorBalance()
    {
    }

    public ColorBalance(ColorBalance orig)
    {
        Value1 = orig.Value1;
        Value2 = orig.Value2;
    }

    /// <summary>
    /// XOR of both member hashes; equal values cancel, so every instance whose Value1 equals its
    /// Value2 hashes to 0.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 0;
        hash = hash ^ Value1.GetHashCode();
        hash = hash ^ Value2.GetHashCode();
        return hash;
    }

    public override bool Equals(Object obj)
    {
        return obj is ColorBalance && this == (ColorBalance)obj;
    }


    /// <summary>
    /// Uses double ==, so a member holding NaN makes two distinct instances unequal, while the
    /// reference check still makes an instance equal to itself.
    /// </summary>
    public static bool operator ==(ColorBalance lhs, ColorBalance rhs)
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
        final &= lhs.Value1 == rhs.Value1;
        final &= lhs.Value2 == rhs.Value2;
        return final;
    }

    public static bool operator !=(ColorBalance lhs, ColorBalance rhs)
    {
        return !(lhs == rhs);
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("ColorBalance");
        builder.Append("; value1=");
        builder.Append(Value1.ToString());
        builder.Append("; value2=");
        builder.Append(Value2.ToString());
        return builder.ToString();
    }


    public double Value1 { get; set; }
    public double Value2 { get; set; }
}
}
