namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

    /// <summary>
    /// Interface for storing and getting Identmanager cache 
    /// in memory.
    /// </summary>
    public interface IIdentManagerCacheContext : IMakeCompileContextBase, System.IDisposable
    {
        /// <summary>
        /// Returns the Identmanager for the given <paramref name="coreObject"/> and
        /// registers the Identmanager for further use.
        /// </summary>
        /// <param name="coreObject">The core object to return its Identmanager</param>
        /// <param name="registerMode">The register mode for ident manager</param>
        /// <returns>Identmanager assigned to <paramref name="coreObject"/></returns>
        IIdentManagerExternal GetIdentManagerForCoreObject(ICoreObject coreObject, IdentManagerRegisterMode registerMode);
    }
}
