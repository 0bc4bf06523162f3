/*
 * Pairs a member ID with a member property to name one error, so that two keys with the same pair
 * compare equal and hash alike, letting them act as dictionary or set keys.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core;

internal sealed class ErrorKey : IEquatable<ErrorKey>
{
    public MemberID MemberID { get; }
    public MemberProperty MemberProperty { get; }


    internal ErrorKey(MemberProperty memberProperty, MemberID memberID)
    {
        MemberProperty = memberProperty;
        MemberID = memberID;
    }

    public bool Equals(ErrorKey other)
    {
        if (ReferenceEquals(other, this))
        {
            return true;
        }

        if (other == null)
        {
            return false;
        }

        if (MemberProperty != other.MemberProperty)
        {
            return false;
        }

        if (MemberID != other.MemberID)
        {
            return false;
        }

        return true;
    }

    public override bool Equals(object obj)
    {
        // Any object that is not an ErrorKey becomes null through the cast and so compares
        // unequal.
        return Equals(obj as ErrorKey);
    }

    public override int GetHashCode()
    {
        // Multiplying by 397 before XOR keeps swapped values from cancelling, and equal pairs
        // always give equal hashes.
        return (MemberID.GetHashCode() * 397) ^ MemberProperty.GetHashCode();
    }

    [ExcludeFromCodeCoverage]
    public override string ToString() => $@"key={MemberID}-{MemberProperty}";
}
