/*
 * Declares an operand code item with an identifier guarded by HasIdent and code text that can be
 * rewritten.
 */
using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    internal interface IFailsafeCodeOperand : ICodeItem
    {
        bool HasIdent { get; }

        IIdentWrapper Ident { get; }

        string CodeText { get; set; }
    }
}
