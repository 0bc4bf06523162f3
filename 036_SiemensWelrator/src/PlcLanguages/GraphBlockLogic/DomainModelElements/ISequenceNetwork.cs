/*
 * Exposes a network's compile unit together with its uID and refID values.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface ISequenceNetwork
    {
        ICompileUnit CompileUnit { get; }
        int uID { get; }
        int refID { get; }
    }
}
