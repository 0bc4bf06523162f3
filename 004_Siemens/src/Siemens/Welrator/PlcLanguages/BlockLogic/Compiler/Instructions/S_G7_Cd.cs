/*
 * Marker subclass: its type makes G7_SimaticCounter emit a single PFC_CD statement.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class S_G7_Cd : G7_SimaticCounter
    {
        internal S_G7_Cd( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }
    }
}
