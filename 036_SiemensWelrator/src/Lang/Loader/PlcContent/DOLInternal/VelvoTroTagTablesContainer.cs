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

        /// <summary>A copy of the container with its own table dictionary (the tables are shared).</summary>
        public VelvoTroTagTablesContainer Clone()
        {
            var clone = (VelvoTroTagTablesContainer)MemberwiseClone();
            clone.TagTables = new Dictionary<string, VelvoTroTagTable>(TagTables ?? new Dictionary<string, VelvoTroTagTable>());
            return clone;
        }
    }
}
