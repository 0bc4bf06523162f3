using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic.Utilities
{
    /// <summary>
    /// What removing invalid structure idents needs from the block adaption: the ident of a check
    /// result and the programming language of a network.
    /// </summary>
    public interface IRequieredServicesForInvalidStructureIdentRemove
    {
        IIdent GetIdentFromIdentCheckResult(IdentCheckResult identCheckResult);

        ProgrammingLanguage GetCompileUnitLanguage(int netId);
    }
}
