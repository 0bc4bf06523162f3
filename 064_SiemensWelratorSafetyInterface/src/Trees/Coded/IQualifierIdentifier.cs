using System;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Public, although it is used by internal interfaces; a value of 0 reads as Interface.
    /// </summary>
    public enum QualifierType
    {
        Interface,
        InterfaceReference,
        Block,
        Constant,
        Label,
        Tag,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Counter = 6,
        Identifier = 7,
        Reference = 8,
        Timer = 9,
        UdtName = 10,
    }

    /// <summary>
    /// Equality and ordering are declared together; an implementation should keep CompareTo
    /// returning 0 exactly when Equals is true so sorted and hashed uses agree.
    /// </summary>
    internal interface IQualifierIdentifier : IEquatable<IQualifierIdentifier>, IComparable<IQualifierIdentifier>
    {
        string Identifier { get; }
        string ArrayAccess { get; }

        QualifierType Type {get; }
    }
}
