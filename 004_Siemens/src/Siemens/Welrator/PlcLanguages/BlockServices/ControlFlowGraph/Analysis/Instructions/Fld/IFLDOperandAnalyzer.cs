/*
 * Gives the registers read and written by a single operand identifier rather than a whole FLD
 * part, as Mc7RegisterSet flags.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld
{
    internal interface IFLDOperandAnalyzer
    {
        Mc7RegisterSet GetRegUse(IIdent operand);

        Mc7RegisterSet GetRegDef(IIdent operand);
    }
}
