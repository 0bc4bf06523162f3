/*
 * Identifies a tag table by its name and an optional unit name, both lowercased with the invariant
 * culture so that matching ignores case. Equality needs both parts to match, and ordering compares
 * the unit first and then the name.
 */
namespace Siemens.Welrator.PlcLanguages.Online
{
    using System;
    using System.Globalization;

    public class TagTableID : OnlineID
    {
        /// <summary>
        /// The name must be non-empty and the unit non-null. The default empty unit is kept as it
        /// is and counts as having no unit.
        /// </summary>
        public TagTableID(string name, string unitName = "")
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("'name' cannot be null or empty.", "name");
            }

            if (unitName == null)
            {
                throw new ArgumentNullException("unitName");
            }

            m_TagTableId = name.ToLower(CultureInfo.InvariantCulture);
            m_UnitName = unitName.ToLower(CultureInfo.InvariantCulture);
        }

        public override bool Equals(OnlineID other)
        {
            if (!(other is TagTableID otherTyped))
            {
                return false;
            }

            return m_TagTableId == otherTyped.m_TagTableId && m_UnitName == otherTyped.m_UnitName;
        }

        public override int CompareTo(OnlineID other)
        {
            if (!(other is TagTableID otherTyped))
            {
                return 1; // We are after a "null" element.
            }

            // When both units are empty, only table names are compared; otherwise the unit
            // is compared first.
            if (string.IsNullOrEmpty(m_UnitName) && string.IsNullOrEmpty(otherTyped.m_UnitName))
            {
                return string.Compare(m_TagTableId, otherTyped.m_TagTableId, StringComparison.Ordinal);
            }

            // Multi-unit.
            int comparisonResult = string.Compare(m_UnitName, otherTyped.m_UnitName, StringComparison.Ordinal);

            // Example: a table with no unit compared against one in unit u1 compares the empty
            // string with u1 ordinally and returns a negative value, so tables without a unit sort
            // first whatever their names.
            if (comparisonResult != 0)
            {
                return comparisonResult;
            }

            return string.Compare(m_TagTableId, otherTyped.m_TagTableId, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            int hashcodeUniqueId = m_UniqueId.GetHashCode();
            int hashcodeTagTableId = m_TagTableId.GetHashCode();
            int hashcodeUnitName = m_UnitName.GetHashCode();

            int hash = 17;

            hash = hash * 31 + hashcodeUniqueId;
            // As in the other ID classes, + binds tighter than ^, so this gives (hash * 31 + name
            // hash * 33) ^ unit hash.
            hash = hash * 31 + (hashcodeTagTableId << 5) + hashcodeTagTableId ^ hashcodeUnitName;

            return hash;
        }

        public override string ToString()
        {
            // Returns only the lowercased table name, without the unit.
            return m_TagTableId;
        }

        private static readonly string m_UniqueId = "98ED7818-7563-4063-9022-3818A6CEFDBE";
        private readonly string m_TagTableId;
        private readonly string m_UnitName;
    }
}
