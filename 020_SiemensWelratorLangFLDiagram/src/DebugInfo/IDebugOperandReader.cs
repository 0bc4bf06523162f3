using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Reads values from the device for the debug view; every result is wrapped in
    /// ReadDebugOperand.
    /// </summary>
    internal interface IDebugOperandReader
    {
        ReadDebugOperand<IAgeProvider> ReadAge();

        /// <summary>
        /// With this method we read the boolean operand which represent the RLO debug value.
        /// </summary>
        ReadDebugOperand<IDebugValue> ReadRlo();

        /// <summary>
        /// The overload with bitSize lets the caller give the width in bits explicitly instead of
        /// taking it from operandType alone.
        /// </summary>
        ReadDebugOperand<IDebugValue> ReadOperand(IIdent operand, TypeClass operandType);

        ReadDebugOperand<IDebugValue> ReadOperand(IIdent operand, TypeClass operandType, uint bitSize);
    }
}
