/*
 * Reports the registers a FLD part reads and writes, its NFLBehavior, and a text form of that
 * part; register results are Mc7RegisterSet flags, combined with |.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld
{
    internal interface IFLDInstruction
    {
        Mc7RegisterSet GetRegisterUse(IFLDPart fldPart);
        Mc7RegisterSet GetRegisterDef(IFLDPart fldPart);
        NFLBehavior GetNFLBehavior(IFLDPart fldPart);

        string ToString(IFLDPart fldPart);
    }   
}
