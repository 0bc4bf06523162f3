using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Context used while building the make cache.
    /// </summary>
    public interface IMakeCacheContext : IMakeCompileContextBase
    {
        /// <summary>
        /// Checks whether the given tag is valid, using the given validation function.
        /// </summary>
        IdentStates CheckTagIsValid(IBLTag tag, bool isEamtzTag, Func<IBLTag, bool, IdentStates> validationFunc);
    }
}
