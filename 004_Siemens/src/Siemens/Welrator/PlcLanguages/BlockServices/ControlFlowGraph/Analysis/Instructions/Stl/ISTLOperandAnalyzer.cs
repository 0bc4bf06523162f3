/*
 * Register use and def masks per IAwlStatement; the FLD operand analyzer takes an IIdent instead.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl
{
    internal interface ISTLOperandAnalyzer
    {
        Mc7RegisterSet GetRegUse(IAwlStatement awlStatement);

        Mc7RegisterSet GetRegDef(IAwlStatement awlStatement);
    }
}
