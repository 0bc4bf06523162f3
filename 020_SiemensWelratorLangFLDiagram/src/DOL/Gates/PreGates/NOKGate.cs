/*
 * Subclass of OKBaseGate whose operator table lists the SAVE family in pairs, each negated form
 * placed before its plain form: SAVE, SAVE_CMP, SAVE_UDC and AND_SAVE. Index 0 yields SAVE_NOT and
 * index 1 yields SAVE.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates
{
    internal class NOKGate : OKBaseGate
    {
        public NOKGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
            m_opArray = new PlusOperator[]
            {
                PlusOperator.SAVE_NOT,   //226
                PlusOperator.SAVE,       //225
                PlusOperator.SAVE_CMP_NOT,      //228
                PlusOperator.SAVE_CMP,          //227
                PlusOperator.SAVE_UDC_NOT,      //230
                PlusOperator.SAVE_UDC,          //229
                PlusOperator.AND_SAVE_NOT,      //232
                PlusOperator.AND_SAVE,          //231
            };
        }
    }
}
