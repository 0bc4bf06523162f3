/*
 * Identifies a named value type by its name and namespace, both lowercased with the invariant
 * culture at construction so that equality, ordering and hashing ignore case. Equals and CompareTo
 * treat only other NamedValueTypeID instances as comparable, and GetHashCode mixes a fixed
 * per-class string with both parts.
 */
namespace Siemens.Welrator.PlcLanguages.Online
{
    using System;
    using System.Globalization;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

    internal class NamedValueTypeID : OnlineID
    {
        public NamedValueTypeID(INamedValueType namedValueType)
        {
            if (namedValueType == null)
            {
                throw new ArgumentNullException("namedValueType");
            }

            // For example, a type named Motor in namespace Lib and one named MOTOR in namespace
            // lib produce equal IDs.
            m_Name = namedValueType.Name.ToLower(CultureInfo.InvariantCulture);
            m_Namespace = namedValueType.Namespace.ToLower(CultureInfo.InvariantCulture);
        }

        public override bool Equals(OnlineID other)
        {
            if (!(other is NamedValueTypeID otherTyped))
            {
                return false;
            }

            return m_Name == otherTyped.m_Name && m_Namespace == otherTyped.m_Namespace;
        }

        public override int CompareTo(OnlineID other)
        {
            if (!(other is NamedValueTypeID otherTyped))
            {
                return 1; // We are after a "null" element.
            }

            // The name orders the items first and the namespace breaks ties, so IDs compare as 0
            // here only when Equals returns true.
            int nameComparison = string.Compare(m_Name, otherTyped.m_Name, StringComparison.Ordinal);
            if (nameComparison != 0)
            {
                return nameComparison;
            }

            return string.Compare(m_Namespace, otherTyped.m_Namespace, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            int hashcodeUniqueId = m_UniqueId.GetHashCode();
            int hashcodeName = m_Name.GetHashCode();
            int hashcodeNamespace = m_Namespace.GetHashCode();

            int hash = 17;

            hash = hash * 31 + hashcodeUniqueId;
            // Because + binds tighter than ^, this computes (hash * 31 + name hash * 33) ^
            // namespace hash, where the * 33 comes from the shift-and-add.
            hash = hash * 31 + (hashcodeName << 5) + hashcodeName ^ hashcodeNamespace;

            return hash;
        }

        public override string ToString()
        {
            // Returns only the lowercased name, so two IDs that differ only by namespace print the
            // same text.
            return m_Name;
        }

        private static readonly string m_UniqueId = "DAE0724D-CB05-4DCC-B46A-BA84293BAB00";
        private readonly string m_Name;
        private readonly string m_Namespace;
    }
}
