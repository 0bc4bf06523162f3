/*
 * Ties one use of an instruction to a net id, a UId, a compiler selector, a template value handler
 * and its implementation. SetTemplateValuesCompilerAndImplementation configures the template
 * values and the selector in a single call.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the IInstructionUsage class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [PublicUse]
    public partial interface IInstructionUsage
    {
        #region Properties

        [ReaderMode_ReadAllowed]
        int NetId { get; }

        [ReaderMode_ReadAllowed]
        int UId { get; }

        /// <summary>
        /// Exposes the selector as an object; its string is read and replaced through
        /// IPrivateCompilerSelector.
        /// </summary>
        [ReaderMode_ReadAllowed]
        IPrivateCompilerSelector PrivateCompilerSelector { get; }

        [ReaderMode_ReadAllowed]
        ITemplateValueHandler TemplateValueHandler { get; }

        /// <summary>
        /// GetCodeBlock and CopyAndGetCodeBlock on this implementation return null while the
        /// template values are not set correctly.
        /// </summary>
        [ReaderMode_ReadAllowed]
        IInstructionImplementation InstructionImplementation { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Takes the template values and the selector string together. Call it before retrieving a
        /// block through InstructionImplementation, because block retrieval returns null while the
        /// template values are not set correctly.
        /// </summary>
        [ReaderMode_NoAllowed]
        void SetTemplateValuesCompilerAndImplementation(IList<TemplateValue> templateValues, string privateCompilerSelector);
        #endregion
    }
}
