/*
 * Reuses the node checks of the gate above and changes only how the operator is chosen. First
 * inputs get the same operators as the base class. Later inputs get a different operator set for
 * WORD, DWORD and every other type class.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.LogicGates
{
  internal class XGate : OGate
  {
    public XGate(IFLDFamily family, GateTypeInternal type)
      : base(family, type)
    {
    }

    /// <summary>
    /// For a later input, bNegated picks between the two operators of its type class. For example,
    /// a later negated WORD input gives ONKW and a later non-negated one gives ONW.
    /// </summary>
    public override PlusOperator GetPlusLogicInOperator(bool bFirst, bool bNegated, TypeClass ot)
    {
      PlusOperator operatorToReturn = PlusOperator.U;

      switch (ot)
      {
        case TypeClass.WORD:
          if (bFirst)
          {
            operatorToReturn = bNegated ? PlusOperator.KNW : PlusOperator.KW;
          }
          else
          {
            operatorToReturn = bNegated ? PlusOperator.ONKW : PlusOperator.ONW;
          }
          break;

        case TypeClass.DWORD:
          if (bFirst)
          {
            operatorToReturn = bNegated ? PlusOperator.KND : PlusOperator.KD;
          }
          else
          {
            operatorToReturn = bNegated ? PlusOperator.ONKD : PlusOperator.OND;
          }
          break;

        default:
          if (bFirst)
          {
            operatorToReturn = bNegated ? PlusOperator.OTN : PlusOperator.OT;
          }
          else
          {
            // Other type classes also fall here, so a later negated input of any type except WORD
            // or DWORD gives XON.
            operatorToReturn = bNegated ? PlusOperator.XON : PlusOperator.XO;
          }

          break;
      }

      return operatorToReturn;
    }
  }
}
