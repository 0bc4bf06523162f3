using System;
using System.Globalization;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    /// <summary>
    /// The reference id of an ident, kept as a number: negative ids are temporary, positive ids
    /// persistent, zero refers to nothing (see IdentDetails.IsTemporary and IsPersistent). Its users
    /// pass the ident's number for it and read it back as one.
    /// </summary>
    public struct RefId : IEquatable<RefId>
    {
        private readonly int m_Value;

        public RefId(int value)
        {
            m_Value = value;
        }

        public static implicit operator RefId(int value) => new RefId(value);

        public static implicit operator int(RefId refId) => refId.m_Value;

        public bool Equals(RefId other) => m_Value == other.m_Value;

        public override bool Equals(object obj) => obj is RefId other && Equals(other);

        public override int GetHashCode() => m_Value;

        public override string ToString() => m_Value.ToString(CultureInfo.InvariantCulture);
    }
}
