/*
 * Base for net-based elements, which exposes a compile unit and an FLD net to check.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface INetElementToCheck
    {
        ICompileUnit CompileUnit { get; }
        IFLDNetToCheck GetFLDNet();
    }
}
