using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
    /// <summary>
    /// Represents an identmanager factory to create temporary ident managers.
    /// </summary>
    [PublicUse]
    public interface ITmpIdentManagerFactory
    {
        /// <summary>
        /// Create a ident manager.
        /// </summary>
        /// <param name="coreObject">The core object, e.g. block.</param>
        /// <returns>The ident manager.</returns>
        IIdentManagerExternal CreateInstance(ICoreObject coreObject);
    }
}
