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
        Tag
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
