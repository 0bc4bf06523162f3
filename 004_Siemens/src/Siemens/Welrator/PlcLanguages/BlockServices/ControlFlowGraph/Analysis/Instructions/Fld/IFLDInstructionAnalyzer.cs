/*
 * Asks the same register and NFLBehavior questions of a FLD part as IFLDInstruction, plus three
 * yes-or-no checks: NFL sensitivity, and membership in the use set and the def set.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld
{
    internal interface IFLDInstructionAnalyzer
    {
        Mc7RegisterSet GetRegUse(IFLDPart fldPart);

        Mc7RegisterSet GetRegDef(IFLDPart fldPart);

        NFLBehavior GetNFLBehavior(IFLDPart fldPart);

        bool IsNFLSensitive(IFLDPart fldPart);

        bool IsInUseSet(IFLDPart fldPart);

        bool IsInDefSet(IFLDPart fldPart);
    }
}
