/*
 * Defines the gate for extensible instructions that take a variable number of inputs plus enable
 * and status pins. GetPinID and NodeCountOK both read the single cardinality stored on the part or
 * its attributes. GetPinID turns a child position into a pin identity. NodeCountOK accepts a tree
 * node only when its child count and the part's connection count match that cardinality.
 * CanCalculateRlo names the operators that CalculateRlo can hand to the status calculator, so
 * callers ask it first.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Nodes;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using System.Collections.Generic;
using System.Collections;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
    /// <summary>
    /// Gate for extensible binary instructions (not including RLO-instructions).
    /// This class do a wrapper for CompileLikeInstruction.
    /// </summary>
    internal class ExtensibleBinaryGate : ExtensibleEnGate, IFLDExtensibleBinaryGate
    {

        public ExtensibleBinaryGate(IFLDFamily family, GateTypeInternal type)
            : base(family,type)
        {
            // Only the extensible-input family gets this selector here; for other family types,
            // whatever the base constructor set stays in place.
            if (family.Type == FamilyType.ExtensibleInput)
                PartSelector = new PartSelectorPartAndNotPart(family.Type);
        }

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return GetNewGenericTemplatedPartAttributes(net);
        }


        public override IFLDPartConnectionInternalUId GetPinID(TargetType targetType, int sonNumber,
            IFLDPartAttributes attribs)
        {
            // With n inputs read from the attributes, negative positions and n+1 give Input, 0
            // gives EnableOutputLeft, 1..n give numbered Temp pins, n+2 gives OperationStatus, and
            // anything higher gives null. For n = 2, positions 1 and 2 give Temp 1 and 2, 3 gives
            // Input, 4 gives OperationStatus and 5 gives null.
            if (sonNumber < 0)
                return PinID.Get(Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Input);
            int countOfInputNames;
            attribs.TryGetSingleCard(out countOfInputNames);
            if (sonNumber > 0 && sonNumber <= countOfInputNames)
                return new NumberedPinID(Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Temp,
                    sonNumber);
            if (sonNumber==0)
                return PinID.Get(Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.EnableOutputLeft);
            if (sonNumber == countOfInputNames+1)
                return PinID.Get(Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Input);
            if (sonNumber == countOfInputNames + 2)
                return PinID.Get(Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.OperationStatus);
            return null;
        }



        protected override bool NodeCountOK(IFLDNode parent, int nSon)
        {
            if (parent == null) 
                throw new ArgumentNullException("parent");
            if(parent.Part==null)
                throw new ArgumentException("parent.Part can't be null!","parent");
            IFLDPart part = parent.Part;
            int cardinality;
            // When the part holds no single cardinality, an instruction part falls back to the
            // cardinality of its unexpanded "in" parameter.
            if (!part.TryGetSingleCard(out cardinality))
            {
                if (part is IFLDInstructionPart)
                    cardinality = ((IFLDInstructionPart) part).GetCardinalityForUnexpandedParamName("in");
            }
            int templateParameterCount = part.Connections.Count;
            // The node needs cardinality + 2 children and the part needs cardinality + 3
            // connections. Cardinality 2 means 4 children and 5 connections. Cardinality 1 would
            // allow only 3 children, which the first test rejects, so at least two inputs are
            // required.
            if (nSon < 4)
                return false;
            if (cardinality + 3 != templateParameterCount)
                return false;
            if (cardinality + 2 != nSon)
                return false;
            return true;
        }

        //##### interface IFLDExtensibleBinaryGate ############################################

        public virtual bool OperationCanFail()
        {
            // This is the base answer; ExtensibleCanFailGate overrides it to return true.
            return false;
        }

        /// <summary>
        /// This must stay in step with CalculateRlo.
        /// </summary>
        public bool CanCalculateRlo(PlusOperator operation)
        {
            // These are exactly the operators CalculateRlo handles; for any other operator this
            // returns false and CalculateRlo would throw.
            switch (operation)
            {
                case PlusOperator.BinaryAdd:
                case PlusOperator.BinaryMultiply:
                case PlusOperator.BinaryAddAcc1Acc2:
                case PlusOperator.BinaryMultiplyAcc1Acc2:
                case PlusOperator.Move:
                case PlusOperator.Convert:
                case PlusOperator.ConvertChkRngNat:
                    return true;
            }

            return false;
        }

        public IDebugOperand CalculateRlo(IPartStatusCalculator statusCalculator,
            PlusOperator operation, Types.DOLExternal.TypeSystem.TypeClass type, IConvertibleOperand dest,
            ICollection<IConvertibleOperand> inputs)
        {
            switch (operation)
            {
                case PlusOperator.BinaryAdd:
                case PlusOperator.BinaryAddAcc1Acc2:
                    return statusCalculator.CalculateAdd(type, dest, inputs);

                case PlusOperator.BinaryMultiply:
                case PlusOperator.BinaryMultiplyAcc1Acc2:
                    return statusCalculator.CalculateMul(type, dest, inputs);

                case PlusOperator.Move:
                case PlusOperator.Convert:
                case PlusOperator.ConvertChkRngNat:
                    return
                        statusCalculator.CalculateByConverts(
                            new List<IConvertibleOperand>(inputs) { dest });
            }

            // Reached only for operators that CanCalculateRlo rejects.
            throw new PlusGeneratorException(
                string.Format("Unable to calculate RLO for '{0}'.", operation));
        }
    }
}
