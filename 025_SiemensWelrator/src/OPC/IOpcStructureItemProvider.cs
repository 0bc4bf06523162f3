using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Categories for grouping structure items in the OPC UA export; CommonTypes collects shared
    /// type definitions, the Block_ values one kind of block each.
    /// </summary>
    internal enum OpcStructureItemTypes
    {
        /// <summary>
        /// Holds UDTs, enum types and classes together, so one list can cover several kinds of
        /// type.
        /// </summary>
        CommonTypes,                  // UDT, EnumType, Classes
        Block_FB,
        Block_FBT,
        Block_DB,
        Block_UDT,
        Block_SDT,
        Block_SFB,
    }

    /// <summary>
    /// Provides list of structure items derived from OpcXmlExporter classes.
    /// </summary>
    internal interface IOpcStructureItemProvider
    {
        /// <summary>
        /// Gets the list of structure items of the given type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>List&lt;IStructureItem&gt;.</returns>
        List<IStructureItem> GetListOf(OpcStructureItemTypes type);

        /// <summary>
        /// Adds the structure item.
        /// </summary>
        /// <param name="item">The item.</param>
        void AddStructureItem(IStructureItem item);
    }

}
