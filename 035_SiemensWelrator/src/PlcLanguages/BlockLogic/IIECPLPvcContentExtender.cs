using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for extending the PVC content of a block.
    /// </summary>
    [PublicUse]
    public interface IIECPLPvcContentExtender
    {
        /// <summary>
        /// Gets the extended PVC content description for the block.
        /// </summary>
        /// <param name="iecplObject">The block.</param>
        /// <returns>The content description.</returns>
        Stream ExtendPvcContentDescription(IIECPLObject iecplObject);

        /// <summary>
        /// Gets the callback provider for the block.
        /// </summary>
        /// <param name="iecplObject">The block.</param>
        /// <param name="uiWorkingContext">The UI working context.</param>
        /// <returns>The callbacks by name.</returns>
        IDictionary<string, object> GetCallbackProvider(IIECPLObject iecplObject, IWorkingContext uiWorkingContext);
    }
}
