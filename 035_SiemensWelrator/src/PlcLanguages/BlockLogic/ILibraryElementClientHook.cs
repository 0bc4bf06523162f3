using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for control/recover handling of block while library version management data is imported/exported.
    /// </summary>
    [PublicUse]
    public interface ILibraryElementClientHook
    {
        /// <summary>
        /// Called before version management data is exported. The extension can export data to its helper objects.
        /// </summary>
        /// <param name="versionGuid">The version guid.</param>
        /// <param name="codeBlock">The code block.</param>
        void Prepare(Guid versionGuid, ICoreObject codeBlock);

        /// <summary>
        /// Called after version management data import. The extension can import data from its helper objects.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        void Recover(ICoreObject codeBlock);
    }
}
