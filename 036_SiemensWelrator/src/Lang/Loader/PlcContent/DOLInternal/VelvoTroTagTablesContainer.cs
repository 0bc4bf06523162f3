using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro tag tables container, as its users build and read it.
    /// </summary>
    public class VelvoTroTagTablesContainer
    {
        /// <summary>The unit of the tag tables (empty for the default unit).</summary>
        public string UnitName { get; set; }

        /// <summary>The tag tables by name.</summary>
        public Dictionary<string, VelvoTroTagTable> TagTables { get; set; } = new Dictionary<string, VelvoTroTagTable>();

        /// <summary>
        /// The latest change of a tag of the area over the container's tag tables; false, the time left as it is, where
        /// no table holds a change of the area.
        /// </summary>
        public bool TryGetLastModifiedOfArea(int area, ref DateTime lastModified)
        {
            bool found = false;
            foreach (VelvoTroTagTable tagTable in (TagTables ?? new Dictionary<string, VelvoTroTagTable>()).Values)
            {
                if (tagTable != null && tagTable.LastModifiedByArea.TryGetValue(area, out DateTime modified) && (!found || modified > lastModified))
                {
                    lastModified = modified;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>A copy of the container with its own table dictionary (the tables are shared).</summary>
        public VelvoTroTagTablesContainer Clone()
        {
            var clone = (VelvoTroTagTablesContainer)MemberwiseClone();
            clone.TagTables = new Dictionary<string, VelvoTroTagTable>(TagTables ?? new Dictionary<string, VelvoTroTagTable>());
            return clone;
        }
    }
}
