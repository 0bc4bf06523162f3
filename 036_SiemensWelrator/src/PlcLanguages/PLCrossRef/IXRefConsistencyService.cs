using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.CompilerInterfaces;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Public.Compiler;
using Siemens.Welrator.PlcLanguages.Target;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Checks the consistency of the tag addresses of a controller.
    /// </summary>
    public interface IXRefConsistencyService
    {
        /// <summary>
        /// Checks the Plc addresses of all tags defined in all local and common tagtables.
        /// </summary>
        /// <param name="controllerTarget">TheVelvoTro for which the checke should be performed.</param>
        /// <returns>True, if everything OK, false, if unconfigured tags were found.</returns>
        bool CheckTagAddresses(ICoreObject controllerTarget);
        /// <summary>
        /// Companion to CheckTagAddresses: lists the addresses that made that check return false.
        /// </summary>
        IEnumerable<string> GetUnConfiguredTagAddresses(ICoreObject controllerTarget);
    }
}
