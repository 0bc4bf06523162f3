using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug result and status of a logic AND.
    /// </summary>
    public interface IAnd : IBinaryInstruction
    {
        /// <summary>
        /// The AND of all the sources at once.
        /// </summary>
        void CalculateDestAndRlo(TypeClass type, out IDebugValue dest, out IDebugValue rlo, params IDebugValue[] sources);
    }
}
