/*
 * Holds a private compiler selector string that can be read and replaced; IInstructionUsage
 * exposes it.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the PrivateCompilerSelector class
    /// </summary>
    [PublicUse]
    public partial interface IPrivateCompilerSelector
    {
        #region Ident Operations

        /// <summary>
        /// Marked ReaderMode_ReadAllowed, unlike the setter.
        /// </summary>
        [ReaderMode_ReadAllowed]
        string GetPrivateCompilerSelector();

        /// <summary>
        /// Also reachable through IInstructionUsage.SetTemplateValuesCompilerAndImplementation,
        /// which takes the selector string together with the template values.
        /// </summary>
        [ReaderMode_NoAllowed]
        void SetPrivateCompilerSelector(string privateCompilerSelector);
        #endregion
    }
}
