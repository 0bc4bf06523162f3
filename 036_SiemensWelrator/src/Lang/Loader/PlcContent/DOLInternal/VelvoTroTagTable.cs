using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro tag table, as its users build and read it.
    /// </summary>
    public class VelvoTroTagTable
    {
        private readonly Dictionary<int, DateTime> m_LastModifiedByArea = new Dictionary<int, DateTime>();

        public string Name { get; set; }

        /// <summary>Whether the table is the default tag table.</summary>
        public bool IsDefault { get; set; }

        /// <summary>The access of the table's unit element (null where the table has none).</summary>
        public UnitElementAccess? AccessQualifier { get; set; }

        /// <summary>The last load-relevant change of the table.</summary>
        public DateTime LastLoadRelevantModified { get; set; }

        /// <summary>The container of the tag tables of the table's unit.</summary>
        public VelvoTroTagTablesContainer TagTablesContainer { get; set; }

        /// <summary>The fingerprints of the table.</summary>
        public IFingerprintInfoContainer Fingerprints { get; set; }

        /// <summary>The tags by area number and name.</summary>
        public IReadOnlyDictionary<int, IDictionary<string, VelvoTroTag>> Tags { get; set; }

        /// <summary>The last change of the tags of the area.</summary>
        public IReadOnlyDictionary<int, DateTime> LastModifiedByArea => m_LastModifiedByArea;

        /// <summary>Keeps the latest change of a tag of the area.</summary>
        public void UpdateLastModified(int area, DateTime modified)
        {
            if (!m_LastModifiedByArea.TryGetValue(area, out DateTime last) || modified > last)
            {
                m_LastModifiedByArea[area] = modified;
            }
        }
    }
}
