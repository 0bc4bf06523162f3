/*
 * Marker subclass: its type makes G7_SimaticCounter emit a single PFC_CU statement.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class S_G7_Cu : G7_SimaticCounter
    {
        internal S_G7_Cu( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }
    }
}
