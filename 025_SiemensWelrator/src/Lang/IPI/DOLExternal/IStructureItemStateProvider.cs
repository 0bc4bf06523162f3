using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IPI.DOLExternal
{
    /// <summary>
    /// The structure item state provider, as its users call it.
    /// </summary>
    public interface IStructureItemStateProvider
    {
        IStructureItemState GetStructureItemState(IStructureItem structureItem);
    }
}
