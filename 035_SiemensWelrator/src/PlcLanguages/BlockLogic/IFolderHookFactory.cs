using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for creating folder hooks.
    /// </summary>
    [PublicUse]
    public interface IFolderHookFactory
    {
        /// <summary>
        /// Creates the copy hook for the given object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The copy hook.</returns>
        IFolderCopyHook CreateCopyHook(ICoreObject coreObject);

        /// <summary>
        /// Creates the cut hook for the given object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The cut hook.</returns>
        IFolderCutHook CreateCutHook(ICoreObject coreObject);
    }
}
