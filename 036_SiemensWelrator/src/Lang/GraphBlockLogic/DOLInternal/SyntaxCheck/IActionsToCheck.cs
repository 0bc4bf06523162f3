/*
 * Exposes an action count and the actions' compile unit.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IActionsToCheck
    {
        int ActionCount { get;}
        ICompileUnit GetActionsCompileUnit();
    }
}
