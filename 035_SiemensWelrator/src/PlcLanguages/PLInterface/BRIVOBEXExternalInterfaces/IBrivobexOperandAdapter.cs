/*
 * Declares an operand that pairs an ident with its text, reports whether it is valid, and returns
 * a bool from Replace.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

[PublicUse()]
public interface IBrivobexOperandAdapter
{
    IIdent Ident { get; }

    string Text { get; }

    bool Replace(string newString);

    bool IsValidOperand { get; }
};
