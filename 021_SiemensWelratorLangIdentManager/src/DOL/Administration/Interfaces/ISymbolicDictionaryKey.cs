/*
 * Exposes the operand scope and the name that a symbolic dictionary key carries.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces
{
    public interface ISymbolicDictionaryKey
    {
        OperandScope Scope { get; }
        string Name { get; }
    }
}
