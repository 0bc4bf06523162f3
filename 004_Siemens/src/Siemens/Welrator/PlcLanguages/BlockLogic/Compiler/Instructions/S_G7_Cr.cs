/*
 * Marker subclass: its type makes G7_SimaticCounter emit a single PFC_CR statement.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class S_G7_Cr : G7_SimaticCounter
    {
        internal S_G7_Cr( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }
    }
}
