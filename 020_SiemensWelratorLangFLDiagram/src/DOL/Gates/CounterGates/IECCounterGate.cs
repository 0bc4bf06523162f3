using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CounterGates
{
    /// <summary>
    /// The IECCounterGate class provides the access to all the parts for checking and code
    /// generation. It direct includes parts from another namespace.
    /// <strong>
    /// Any modification of this content may lead to an unusable tool. Change only with
    /// coordination of your team leader.
    /// </strong>
    /// The Design environment includes gates and parts in a strict order. Please don't alter
    /// this order, because otherwise the order in the opened legacy project is changed or
    /// dissolved.
    /// </summary>
    internal class IECCounterGate : CounterGate, IFLDIECCounterGate
    {
        #region lifetime services

        /// <summary>
        /// Initializes a new instance of the <see cref="IECCounterGate" /> class.
        /// </summary>
        /// <param name="family">The family of the gate</param>
        /// <param name="type">The type of the gate</param>
        public IECCounterGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
            // The wire selector is built from the family type so wires to both parts and
            // references are resolved for this gate.
            this.WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
        }

        #endregion

        #region implementation of IFLDIECCounterGate

        /// <summary>
        /// Check the node.
        /// </summary>
        /// <param name="current">The node which has to be checked.</param>
        /// <returns>
        /// If no error occurs an empty ErrorMessage.
        /// Otherwise the ErrorMessage which contains information for the error which occurs.
        /// </returns>
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            // The EN restriction applies only when the net is compiled with the IEC compiler type;
            // other compiler types go straight to the base check.
            if (CompilerSettingsFLD.GetCompilerType(current.Tree.Net) == CompilerType.IEC)
            {
                IFLDPartAttributes atts = current.PartAttributes;
                // A null attribute set or an EN that is unset or false passes through to the base
                // check; only an explicitly true EN is rejected here.
                if ((atts != null) && atts.EN.HasValue && atts.EN.Value)
                {
                    // Error 33 carries the node's gate type and the gate's own type as its two
                    // message arguments.
                    return new ErrorMessage((string)null, 33, new string[] { current.GateType.ToString(), current.Gate.Type.ToString() });
                }
            }

            return base.CheckNode(current);
        }
        #endregion

        #region ICheckGeneratorProvider Members

        /// <summary>
        /// Gets the implementation of the SanityCheck for that node.
        /// </summary>
        /// <param name="factory">The factory to use.</param>
        /// <returns>The implementation of the SanityCheck otherwise null.</returns>
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");

            return factory.GetIECCounterGateCheck();
        }
        #endregion

        #region IFLDIECCounterGate Members

        /// <summary>
        /// Checks whether the node is allowed.
        /// </summary>
        /// <param name="node">The node which has to be checked.</param>
        /// <returns>
        /// If the node is allowed true otherwise false.
        /// </returns>
        public virtual bool CheckNopNodes(IFLDNode node)
        {
            return true;
        }
        #endregion

        #region implementation of IFLDCounterGate

        #region overrides of CounterGate
        /// <summary>
        /// Gets the pin number of the pin in the gate which belongs to the son with
        /// the specified number.
        /// </summary>
        /// <param name="sonNumber">The number of the son in question.</param>
        /// <returns>
        /// The number of the pin in the gate.
        /// </returns>
        public override int GetFamilyPinNumber(int sonNumber)
        {
            return sonNumber;
        }

        /// <summary>
        /// Get the number of sons this node has.
        /// </summary>
        /// <param name="size">Size of the counter gate.</param>
        /// <param name="partAttributes">The part attributes with determine if this gate has
        /// the additional input EN.</param>
        /// <returns>
        /// The number of sons.
        /// </returns>
        public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
        {
            // An explicit EN input leaves one more son: with a size of 8, EN true gives 7 sons and
            // otherwise 6.
            return (partAttributes.EN.HasValue && partAttributes.EN.Value) ? (size - 1) : (size - 2);
        }

        /// <summary>
        /// Gets the number of nodes this gate has.
        /// </summary>
        /// <param name="partAttributes">The part attributes with determine if this gate has the
        /// additional input EN.</param>
        /// <returns>
        /// The number of the nodes.
        /// </returns>
        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            // The node count jumps from 6 to 9 when EN is explicitly true; an unset EN counts as
            // false.
            return (partAttributes.EN.HasValue && partAttributes.EN.Value) ? 9 : 6;
        }
        #endregion

        #region overrides of CounterGate
        /// <summary>
        /// GetIdentCatalogData implementation for that wire type, hook for subclasses.
        /// This default implementation and any overriding must be stateless, since it is used
        /// from background tasks.
        /// </summary>
        /// <param name="wire">The wire, which content is analysed</param>
        /// <returns>
        /// OrigFldContentPartsType enum value, that represents the FLD or FUP content
        /// </returns>
        public override OrigFldContentPartsType GetOrigFldPartsType(IFLDWire wire)
        {
            // Only the first connection is inspected, and only when it is a part connection; any
            // other wire is classified as None.
            if (wire.AccessHelper.ConnectionCount >= 1 && wire.Connections[0] is IFLDPartConnection)
            {
                IFLDPart gate = wire.Connections[0].AsPartConnection.Part;
                // A part without a gate yields no line-out pin ID, so the comparison below is
                // skipped rather than dereferencing null.
                IFLDPartConnectionInternalUId outId = gate == null ? null : gate.GateFacade.GetLineOutPinID();
                if (outId != null && ((IFLDPartConnection)wire.Connections[0]).UId.Name == outId.Name)
                    return OrigFldContentPartsType.Wire_outOfThePart;

                // The negation check runs only when the wire is not on the line-out pin, so the
                // line-out pin wins if both names match.
                if (((IFLDPartConnection)wire.Connections[0]).UId.Name == PinNames.Parammo)
                    return OrigFldContentPartsType.Wire_outOfTheNegation;
            }
            // Wires with no connections, or whose first connection is not a part pin, fall through
            // to None.
            return OrigFldContentPartsType.None;
        }

        /// <summary>
        /// Generates any kind of out pin code and also generates debug info where appropriate.
        /// </summary>
        /// <param name="current">The part node in question.</param>
        /// <param name="frag">The statement list compiler to use.</param>
        /// <param name="pinID">Pin to get the connected wire from.</param>
        public override void ParseOutputPin(IFLDNode current, IFLDPlusFragment frag, IFLDPartConnectionInternalUId pinID)
        {
            // For debug purpose we need a virtual member read of the counter instance which holds the result value.
            CreateDebugInfoForCounterInstance(current, frag.DebugInfo);

            // Debug info for the instance's count value is registered before the base emits the
            // output pin code.
            base.ParseOutputPin(current, frag, pinID);
        }

        /// <summary>
        /// The counter instance is the data block of the instruction part; the part must be an
        /// instruction part.
        /// </summary>
        protected static IFLDReference GetCounterInstanceReference(IFLDPart part)
        {
            return part.AsInstructionPart.DataBlock;
        }
        #endregion

        #region ICheckGeneratorProvider Member

        /// <summary>
        /// CTD captures its S1 connection, while CTU and CTUD capture CU; other gate types add no
        /// capture statements but still go through the trailing strip below.
        /// </summary>
        public override void GenerateProDiagClientStorage(IFLDNode current, IFLDPlusFragment frag, IStorageGenerator storageGenerator)
        {
            IFLDPartConnection pinS1 = null;
            if (current.GateType == GateTypeInternal.CTD)
            {
                current.Part.AccessHelper.TryGetConnection(PinNames.S1, out pinS1);
                // TryGetConnection may leave the pin null if it is absent, and that null is passed
                // on as it stands.
                PlusGenerator.PlusGenerator.IECCounterQd(pinS1, frag);
            }
            else if (current.GateType == GateTypeInternal.CTU || current.GateType == GateTypeInternal.CTUD)
            {
                current.Part.AccessHelper.TryGetConnection(PinNames.CU, out pinS1);
                PlusGenerator.PlusGenerator.IECCounterQu(pinS1, frag);
            }

            // Only if we modified the current statement list, we need to write the RLO to the box output
            if (StripOutStatementsUpToLDx_BOOL(frag)?.Operands?[0]?.Operand == null)
                return;

            // The RLO storage code is appended after the retained load so the stored value is the
            // loaded boolean.
            IList<IBaseStatement> iRLOstatements = new List<IBaseStatement>(storageGenerator.GenerateRLOStorage(new LanguageElement(current.Part.Net.UId, current.Part.UId)));
            foreach (IBaseStatement iRLOstatement in iRLOstatements)
                frag.Compiler.StatementArray.Add(iRLOstatement);
        }

        private static void CreateDebugInfoForCounterInstance(IFLDNode current, IDebugOperandSource debugOperandSource)
        {
            // The count value member is read with the same type class as the NR pin, so both share
            // one numeric type.
            TypeClass counterNumberType = current.Part.AccessHelper.GetConnection(PinNames.NR).Type.TypeClass;
            IFLDReference instanceRef = GetCounterInstanceReference(current.Part);
            // The member read is attached to the compile unit and instance UId so the debugger can
            // map the value back to the counter instance.
            debugOperandSource.ReadMember(instanceRef.Ident, counterNumberType, current.Tree.Net.Dependency.IdentInfo.sIECCounterCountValue)
                              .Attach(current.Part.Net.Dependency.CompileUnit.RefID, instanceRef.UId, counterNumberType, (UIdMeaning?)null);
        }

        /// <summary>
        /// Walks the statement list backwards, deleting every statement after the last LD_BOOL or
        /// L_BOOL and returning that load; an empty list or one with no such load is emptied
        /// completely and null is returned.
        /// </summary>
        private static IBaseStatement StripOutStatementsUpToLDx_BOOL(IFLDPlusFragment frag)
        {
            for (int j = frag.Compiler.StatementArray.Count - 1; j >= 0; --j)
            {
                IPlusStatement statement = frag.Compiler.StatementArray[j] as IPlusStatement;
                // Non-plus statements are never a match and are removed like any other trailing
                // statement.
                if (statement != null && statement.Operation == PlusOperator.LD_BOOL ||
                    statement != null && statement.Operation == PlusOperator.L_BOOL)
                {
                    return statement;
                }
                frag.Compiler.StatementArray.RemoveAt(j);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Gets the pin instance of the linout gate.
        /// </summary>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="partAttributes">The part attributes.</param>
        /// <returns>
        /// The pin instance of the linout gate.
        /// </returns>
        protected override IFLDPinInstance GetLineOutParameterPin(TargetType targetType, IFLDPartAttributes partAttributes)
        {
            var pinInstance = base.GetLineOutParameterPin(targetType, partAttributes);

            // Every kind other than Sequence gets a fresh pin with the hard-coded line-out
            // parameter number; Sequence keeps the base pin.
            if (partAttributes.Kind != LREFState.Sequence)
                return CreateNewPin(pinInstance, this.HardcodedLinePin.LineParamOutNumber);

            return pinInstance;
        }

        #endregion
    }
}
