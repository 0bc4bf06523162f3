/*
 * Marker subclass: its type makes SimaticCounter emit PFC_CD as the count operation.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class S_Cd : SimaticCounter
    {
        internal S_Cd( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }
    }
}
