/*
 * Picks the operator to emit for each input of this logic gate, and checks that a node of this
 * gate is well formed. The operator depends on the operand type class, whether the input is the
 * first one, and whether it is negated. The node check runs in a fixed order: the node must have a
 * parent, at least two inputs, and only acceptable inputs, and then it gets the sub-node checks.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.LogicGates
{
  internal class OGate : LogicGate
  {
    public OGate(IFLDFamily family, GateTypeInternal type)
      : base(family, type)
    {
    }

    /// <summary>
    /// WORD and DWORD each have their own first-input and later-input pair, and every other type
    /// class takes the default pair. bNegated picks the form within the pair, so a later negated
    /// DWORD input gives OKND.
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
            operatorToReturn = bNegated ? PlusOperator.OKNW : PlusOperator.OKW;
          }

          break;

        case TypeClass.DWORD:
          if (bFirst)
          {
            operatorToReturn = bNegated ? PlusOperator.KND : PlusOperator.KD;
          }
          else
          {
            operatorToReturn = bNegated ? PlusOperator.OKND : PlusOperator.OKD;
          }

          break;

        default:
          if (bFirst)
          {
            operatorToReturn = bNegated ? PlusOperator.OTN : PlusOperator.OT;
          }
          else
          {
            operatorToReturn = bNegated ? PlusOperator.OON : PlusOperator.OO;
          }

          break;
      }

      return operatorToReturn;
    }

    /// <summary>
    /// Returns the first error found, or null when the node passes. The steps run in sequence, so
    /// each later check only runs on a node that passed the earlier ones.
    /// </summary>
    public override ErrorMessage CheckNode(IFLDNode current)
    {
      ErrorMessage oResult = null;

      // Es ist stets ein Elternknoten vorhanden
      if (current != null && current.Parent == null)
      {
        oResult = new ErrorMessage(null, DiagErrorId.E_FLD_PARENT_NODE_GATE_TYPE_AND_OR,
          new string[] { current.GateType.ToString(), this.Type.ToString() });
      }

      if (oResult == null)
      {
        // Anzahl der Söhne bestimmen
        int iSonCount = current.CountSons();
        IFLDNode sonNode = null;

        GateTypeInternal parentGate = current.GateType;
        FamilyType parentFamily = current.FamilyType;

        // Weniger als 2 Eingänge
        if (iSonCount < 2)
        {
          // A node with only one son fails here, before any son is inspected.
          return new ErrorMessage(null, DiagErrorId.E_FLD_INPUT_OUTPUT_SIZE_MISS,
            new string[] { parentGate.ToString() });
        }

        // Walks the sons from right to left, starting at Last and following Left for exactly
        // iSonCount steps. With three sons it checks Last, Last.Left and Last.Left.Left, and stops
        // at the first one that is neither a set box node nor a connected leaf.
        sonNode = current.Last;

        while (iSonCount > 0)
        {
          if (!sonNode.IsSetBoxNodeOrConnectedLeaf())
          {
            return new ErrorMessage(null, DiagErrorId.E_FLD_INPUT_OUTPUT_CORRUPT,
              new string[] { sonNode.GateType.ToString(), parentGate.ToString() });
          }
          sonNode = sonNode.Left;
          iSonCount--;
        }
      }

      if (oResult == null)
      {
        // This is only reached when every local check passed, and then the node's own gate checks
        // its sub-nodes.
        oResult = current.Gate.CheckSubNodes(current);
      }

      return oResult;
    }
  }
}
