/*
 * Analyzer over IAwlStatement that mirrors IFLDInstructionAnalyzer member for member: use and def
 * masks, NFLBehavior, and checks for NFL sensitivity and use or def set membership.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl
{
    internal interface ISTLInstructionAnalyzer
    {
        Mc7RegisterSet GetRegUse(IAwlStatement awlStatement);

        Mc7RegisterSet GetRegDef(IAwlStatement awlStatement);

        NFLBehavior GetNFLBehavior(IAwlStatement awlStatement);

        bool IsNFLSensitive(IAwlStatement awlStatement);

        bool IsInUseSet(IAwlStatement awlStatement);

        bool IsInDefSet(IAwlStatement awlStatement);
    }
}
