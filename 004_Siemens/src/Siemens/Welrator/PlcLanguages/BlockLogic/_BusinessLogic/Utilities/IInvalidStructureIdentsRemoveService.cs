using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic.Utilities
{
    /// <summary>
    /// Removes the invalid structure idents of a block adaption whose cross references are hidden.
    /// </summary>
    public interface IInvalidStructureIdentsRemoveService
    {
        void RemoveInvalidStructureIdentsWithHiddenXRefs(IList<IdentCheckResult> listOfIdents);
    }
}
