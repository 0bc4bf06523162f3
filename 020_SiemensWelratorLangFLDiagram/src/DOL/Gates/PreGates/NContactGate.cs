/*
 * Trigger contact gate whose operator table holds eight distinct operators in pairs, each plain
 * form followed by its AND form: POS, NEG, SET and RESET. Even logic type values pick the plain
 * form and odd values the AND variant.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates
{
    internal class NContactGate : TriggerContactGate
    {
        public NContactGate(DOL.DOLPrivate.FLDInterface.IFLDFamily family, DOL.DOLPrivate.GateInterface.GateTypeInternal type) : base(family, type)
        {
            m_opArray = new Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator[]
            {
                PlusOperator.POS,     //28
                PlusOperator.AND_POS, //29
                PlusOperator.NEG,     //32
                PlusOperator.AND_NEG, //33
                PlusOperator.SET,     //36
                PlusOperator.AND_SET, //37
                PlusOperator.RESET,     //40
                PlusOperator.AND_RESET, //41
            };
        }
    }
}
