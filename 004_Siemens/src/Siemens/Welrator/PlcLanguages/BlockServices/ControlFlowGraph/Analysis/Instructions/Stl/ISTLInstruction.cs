/*
 * STL counterpart of the FLD instruction contract: registers read and written by an IAwlStatement
 * and its NFLBehavior, without a text form.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl
{
    internal interface ISTLInstruction
    {
        Mc7RegisterSet GetRegisterUse(IAwlStatement awlStatement);
        Mc7RegisterSet GetRegisterDef(IAwlStatement awlStatement);
        NFLBehavior GetNFLBehavior(IAwlStatement awlStatement);
    }   
}
