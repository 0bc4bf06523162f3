/*
 * Extends a code block operand with the read-allowed time at which the block's interface was last
 * modified.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident {
    using System;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

    public interface ICBBlock : ICodeBlockOperand {
        [ReaderMode_ReadAllowedAttribute]
        DateTime InterfaceModified {
            get;
        }
    }
}
