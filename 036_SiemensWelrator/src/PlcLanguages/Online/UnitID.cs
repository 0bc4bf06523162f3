/*
 * Identifies a unit by its lowercased name, so equality and ordinal ordering ignore case. An empty
 * name is accepted; only null is rejected.
 */
namespace Siemens.Welrator.PlcLanguages.Online
{
    using System;
    using System.Globalization;

    public class UnitID : OnlineID
    {
        public UnitID(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            m_UnitName = name.ToLower(CultureInfo.InvariantCulture);
        }

        public override bool Equals(OnlineID other)
        {
            if (!(other is UnitID otherTyped))
            {
                return false;
            }

            return m_UnitName == otherTyped.m_UnitName;
        }

        public override int CompareTo(OnlineID other)
        {
            if (!(other is UnitID otherTyped))
            {
                return 1; // We are after a "null" element.
            }

            return string.Compare(m_UnitName, otherTyped.m_UnitName, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            int hashCodeUniqueId = m_UniqueId.GetHashCode();
            int hashcodeUnitName = m_UnitName.GetHashCode();

            // Evaluates as (class hash * 33) ^ name hash, since + binds tighter than ^. The class
            // hash is the same for every UnitID, so only the name tells instances apart.
            return (hashCodeUniqueId << 5) + hashCodeUniqueId ^ hashcodeUnitName;
        }

        public override string ToString()
        {
            // Returns the lowercased name, not the text passed to the constructor.
            return m_UnitName;
        }

        private static readonly string m_UniqueId = "9B2E864F-909D-4D3C-8312-80E882048177";
        private readonly string m_UnitName;
    }
}
