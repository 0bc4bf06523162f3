// Stands in for the host framework's structure provider: the id of an item of a structure (the object at the structure's
// root and the item's id within it); two ids of the same root and item are equal.
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices.StructureProvider
{
    public struct ItemId
    {
        private readonly CommonObjectId m_Item;

        public ItemId(ObjectId structureRoot, CommonObjectId item)
        {
            StructureRoot = structureRoot;
            m_Item = item;
        }

        public ObjectId StructureRoot { get; }
    }
}
