/*
 * Declares the type facts an expansion operand exposes: runtime id, type class and bit size, all
 * read-only.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal interface IPlusExpandOperandType
    {
        RId2 Rid { get; }
        TypeClass OperandType { get; }
        uint BitSize { get; }
    }
}
