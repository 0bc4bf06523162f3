using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.Lang.IPI.DOLExternal
{
    /// <summary>
    /// The structure item state, as its users call it.
    /// </summary>
    public interface IStructureItemState
    {
        bool IsConsistentAndCompiled();

        bool IsFeatureEnabled { get; }
    }
}
