/*
 * Marker subclass: its type makes SimaticCounter emit PFC_CU as the count operation.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class S_Cu : SimaticCounter
    {
        internal S_Cu( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }
    }
}
