using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Extension containing client specific checks to be made for an ident
    /// in the context of an operation.
    /// </summary>
    [PublicUse]
    public interface IIdentClientSyntaxCheckExtension
    {
        /// <summary>
        /// Clients might perform checks on idents relevant in the
        /// context of an operation.
        /// </summary>
        /// <param name="ident">ident to check</param>
        /// <param name="dataflowDirection">information on dataflow direction irrelevant idents</param>
        /// <param name="blockLogicError">error if something is wrong, NoError if correct</param>
        /// <param name="location">location of the mistake</param>
        /// <returns>client checked the ident</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        bool CheckOperand(IIdent ident, IdentClientSyntaxCheckExtensionDataflowDirection dataflowDirection, out BlockLogicError blockLogicError, out string location);
    }
}
