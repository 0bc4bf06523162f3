/*
 * A token that also refers to an identifier and carries a numeric uid.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IOperand : IToken
    {
        IIdent Ident { get; }
        int UId { get; }
    }
}
