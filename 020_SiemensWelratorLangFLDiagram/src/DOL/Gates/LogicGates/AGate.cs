/*
 * Supplies the AND-gate form of the logic gate. It swaps in an AND-specific wire selector, maps
 * each input to a PlusOperator, and validates the node's shape before the generic sub-node check.
 * The operator depends on three things: the operand's type class, whether the input is the first
 * one loaded, and whether it is negated. Parsing and debug-RLO handling are inherited from
 * LogicGate, which calls GetPlusLogicInOperator when it must emit an explicit operand load.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.LogicGates
{
    internal class AGate : LogicGate, IFLDAGate, IFLDLogicGate, IFLDGate
    {
        public AGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // The LogicGate base constructor runs first and sets a WireSelectorWireAndNotWire;
            // this line replaces it. The base constructor has already thrown if family was null.
            WireSelector = new WireSelectorLogicANDAndWire();
        }

        /// <summary>
        /// Timer and Counter get their own operator pairs and every other type class falls to the
        /// default branch; bFirst picks the first-input variant and bNegated picks within that
        /// pair. Example: a non-first, negated Counter input yields _AN_SZ, while LogicGate's call
        /// with (true, false, Bool) yields A_O.
        /// </summary>
        public override PlusOperator GetPlusLogicInOperator(bool bFirst, bool bNegated, TypeClass ot)
        {
            PlusOperator result;

            switch (ot)
            {
            case TypeClass.Timer:
                if (bFirst)
                {
                    result = (bNegated ? PlusOperator.A_S : PlusOperator.A_T);
                }
                else
                {
                    result = (bNegated ? PlusOperator._AN_S : PlusOperator.__A_T);
                }

                break;
            case TypeClass.Counter:
                if (bFirst)
                {
                    result = (bNegated ? PlusOperator.A_SZ : PlusOperator.A_ZV);
                }
                else
                {
                    result = (bNegated ? PlusOperator._AN_SZ : PlusOperator._A_ZV);
                }

                break;
            default:
                if (bFirst)
                {
                    result = (bNegated ? PlusOperator.A_N : PlusOperator.A_O);
                }
                else
                {
                    result = (bNegated ? PlusOperator._AN_N : PlusOperator.__A_O);
                }

                break;
            }

            return result;
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure wins: a node without a parent
        /// gives error 34, a node without sons gives 23, and a son that is neither a set box node
        /// nor a connected leaf gives 24. Only when all of these pass does the gate's CheckSubNodes
        /// run.
        /// </summary>
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            ErrorMessage errorMessage = null;

            if (current != null && current.Parent == null)
            {
                errorMessage = new ErrorMessage(null, 34, current.GateType.ToString(), Type.ToString());
            }

            if (errorMessage == null)
            {
                int sonCount = current.CountSons();
                GateTypeInternal gateType = current.GateType;

                if (sonCount < 1)
                {
                    return new ErrorMessage(null, 23, gateType.ToString());
                }

                // Walks from the last son leftwards exactly CountSons times, so every son is
                // visited once in reverse order.
                IFLDNode n = current.Last;
                for (; sonCount > 0; sonCount--)
                {
                    if (!n.IsSetBoxNodeOrConnectedLeaf())
                    {
                        return new ErrorMessage(null, 24, n.GateType.ToString(), gateType.ToString());
                    }

                    n = n.Left;
                }
            }

            if (errorMessage == null)
            {
                errorMessage = current.Gate.CheckSubNodes(current);
            }

            return errorMessage;
        }

        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            // Overrides LogicGate's choice, so AND nodes get the AGate-specific check rather than
            // the generic logic-gate checks.
            return factory.GetAGateCheck();
        }
    }
}
