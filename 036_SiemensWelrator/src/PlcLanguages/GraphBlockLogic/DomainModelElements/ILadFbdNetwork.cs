/*
 * Exposes the compile unit of one network.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface ILadFbdNetwork
    {
        ICompileUnit CompileUnit { get; }
    }
}
