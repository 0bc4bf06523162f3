// Stands in for the host framework's Siemens.Automation.DomainServices.CommonTypeSystem attribute set IStructureItem, as
// the PLC languages name it: the attributes of an item of a structure of the common type system (queries name them as
// Siemens.Automation.DomainServices.CommonTypeSystem.IStructureItem.DisplayTypeName).
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices.CommonTypeSystem
{
    public interface IStructureItem : IAttributeSet
    {
        /// <summary>The name of the item's type as it is shown (e.g. "Block_DB").</summary>
        string DisplayTypeName { get; set; }

        /// <summary>The kind of the item.</summary>
        ItemKind Kind { get; set; }

        /// <summary>Whether the item is visible to an HMI.</summary>
        bool HmiVisible { get; set; }
    }
}
