// Stands in for the host framework's Siemens.Automation.DomainServices.CommonTypeSystem attribute set IStructureRoot, as
// the PLC languages and the safety parts name it: the attributes of the root of a structure of the common type system
// (the structure provider's service of the same name is another type).
using System;

namespace Siemens.Automation.DomainServices.CommonTypeSystem
{
    public interface IStructureRoot : IStructureItem
    {
        /// <summary>Whether the system defines the structure (the user can't change it).</summary>
        bool IsSystemDefined { get; }

        /// <summary>Whether the structure is valid; set at once when a block's structure is checked.</summary>
        bool IsValid { get; set; }

        /// <summary>When the structure was last changed.</summary>
        DateTime StructureModifiedTime { get; }
    }
}
