using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// A structure item (a tag, a data block or one of its members) as the OPC tag export walks it.
    /// </summary>
    public class StructureItemWrapper
    {
        internal StructureItemWrapper(IStructureItem structureItem)
        {
            StructureItem = structureItem;
        }

        internal IStructureItem StructureItem { get; }
    }
}
