/*
 * Contract for a handler that reports the project version through one call, GetProjectVersion,
 * which takes no arguments.
 */
using System;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.PgInfra;
using Siemens.Welrator.PlcLanguages.Utilities.Version;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal interface IInternalVersionHandler
    {
        /// <summary>
		/// Returns the Version of SHM
		/// </summary>
		Version GetProjectVersion();
    }
}
