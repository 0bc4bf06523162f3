using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Compiler.DOLInternal;

namespace Siemens.Welrator.Lang.Compiler.DOLInternal.Definitions
{
    /// <summary>
    /// The definitions for the SIMATIC  TO_IECPlType_Names
    /// </summary>
    internal static class TO_IECPL_SwType_Names
    {
        /// <summary>
        /// STL Identifier type definition
        /// </summary>
        internal const string SIMATIC_IDENT = "TO_IDENT";
    }
}
