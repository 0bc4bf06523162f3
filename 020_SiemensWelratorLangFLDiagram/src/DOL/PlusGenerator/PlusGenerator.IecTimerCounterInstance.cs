/*
 * Provides helper routines for the plus generator that emit plus statements for function block
 * diagram parts. They choose between a structure move and a byte-wise block move, and resolve the
 * parameter area and Rid of operands. They turn TIMER or COUNTER operands into BOOL temps and map
 * IEC timer or counter instance data blocks to one memory area. Two routines emit the IEC timer
 * preset and start statements. Those follow a fixed order: register debug info, convert the value,
 * generate the statement, finalize and link the conversion, then free the helper's temp natives.
 * Temp slots handed out here are also recorded in the shared m_TempCompilerNatives collection.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Generic;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.DataManagement;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CompilerUtility;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.BlockLogic.OPNDAData;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.Plusgenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLExternal.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.Predicate;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TIA;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOLExternal.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLPublic;
using Siemens.Welrator.Lang.FLDiagram.DOLPublic.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.Common;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.Facade;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.SymbolTable.Internal.Symbols;



namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    internal static partial class PlusGenerator
    {
        /// <summary>
        /// Picks the move operator for copying inOperand to outOperand and reports side results
        /// through the ref parameters. MoveBlk sets movecount and forces elemTyp to BYTE but leaves
        /// map_id untouched. MoveStruct sets map_id to the source type's Rid but leaves movecount
        /// and elemTyp untouched. Callers should read only the ref values that belong to the
        /// returned operator.
        /// </summary>
        private static PlusOperator GetMoveStructOrMoveBlkOperator(IFLDNet net, TypeClass sTyp, IIdent inOperand,
            IIdent outOperand, ref uint map_id, ref long movecount, ref TypeClass elemTyp, int languageLevel)
        {
            // The volatility test comes from the net's compiler utility and compares the source
            // with the destination.
            bool volatilityMismatch = !net.Dependency.CompilerUtility.VolatilityMatches(inOperand, outOperand);

            // The CHAR test reads the caller-supplied elemTyp, so it must already hold the element
            // type of the source array when this is called.
            bool isSrcArrayAndElemTypeIsChar = net.Dependency.IdentInfo.BaseTypeFromIdent(inOperand) == TypeClass.ARRAY
                && (elemTyp == TypeClass.CHAR || elemTyp == TypeClass.CHAR16);

            PlusOperator plusOp;

            // Any access to the TO area always takes the structure move. Otherwise a volatility
            // mismatch, or a CHAR/CHAR16 array source below language level 3, switches to a
            // byte-wise block move.
            if (!IsTOAccess(inOperand, outOperand) &&
                (volatilityMismatch || (languageLevel < 3
                    && isSrcArrayAndElemTypeIsChar)))
            {
                plusOp = PlusOperator.MoveBlk;
                // The byte count comes from the source bit size. For example, an array of 16 CHAR
                // at 8 bits each has 128 bits, giving movecount 16. An array of 4 CHAR16 has 64
                // bits, giving 8.
                movecount = ((IOperand)inOperand).BitSize / 8;
                elemTyp = TypeClass.BYTE;
            }
            else
            {
                plusOp = PlusOperator.MoveStruct;
                // The source type's Rid tells the structure move which layout to copy.
                map_id = ((IOperand)inOperand).Type.Rid;
            }
            return plusOp;
        }

        /// <summary>
        /// Returns true if either the source or the destination accesses the TO area. Identifiers
        /// that are not ISimaticStorageExtended count as not touching TO. The source is checked
        /// first, and the destination only if the source does not match.
        /// </summary>
        private static bool IsTOAccess(IIdent src, IIdent dest)
        {
            var accessSrc = src as ISimaticStorageExtended;
            if (accessSrc != null && accessSrc.AccessedArea == ParameterArea.TO)
            {
                return true;
            }
            var accessDest = dest as ISimaticStorageExtended;
            return accessDest != null && accessDest.AccessedArea == ParameterArea.TO;
        }

        /// <summary>
        /// Wraps the fragment, part and ordered connections in a new context. The fragment must be
        /// an IFLDPlusFragment, otherwise the cast throws InvalidCastException.
        /// jumpIsRequiredForENGeneration defaults to false when omitted.
        /// </summary>
        private static ICCompileHelperContext GetNewICCompileHelperContext(IFLDCodeFragment fragment, IFLDPart part, ICollection<IFLDPartConnection> connectionsInGenericInterfaceOrder, bool jumpIsRequiredForENGeneration = false)
        {
            var res = new ICCompileHelperContext((IFLDPlusFragment)fragment, part, connectionsInGenericInterfaceOrder);
            res.JumpIsRequiredForENGeneration = jumpIsRequiredForENGeneration;
            return res;
        }

        /// <summary>
        /// Loads the instruction compiler by its full type name through the DLC locator of the
        /// compile unit's parent. It calls Init with the same compile unit before returning it, so
        /// callers receive a compiler already bound to that unit.
        /// </summary>
        private static IInstructionCompiler GetNewInstructionCompiler(ICompileUnit compileUnit)
        {
            var res = compileUnit.Parent.DlcLocater().LoadDlc<IInstructionCompiler>("Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionCompiler");
            res.Init(compileUnit);
            return res;
        }

        /// <summary>
        /// For identifiers that are not ISimaticStorageExtended it returns Classic with rid 0.
        /// Otherwise it returns the accessed area and the Rid of the operand's type. The Rid is
        /// cast to int and back to uint before it is stored in rid.
        /// </summary>
        private static ParameterArea GetParameterArea(IIdent operand, out uint rid)
        {
            ParameterArea ret = ParameterArea.Classic;
            rid = 0;
            if (operand is ISimaticStorageExtended)
            {
                var storageExt = operand as ISimaticStorageExtended;
                int ridAsInt = (int)storageExt.Type.Rid;
                ret = storageExt.AccessedArea;
                rid = (uint)ridAsInt;
            }
            return ret;
        }

        /// <summary>
        /// Delegates to the ident factory extensions of the net's dependencies to obtain the
        /// temporary parent identifier of the complex access.
        /// </summary>
        private static IIdent GetParentIdent(ISimaticStorage complexAccess, IFLDNet net)
        {
            return net.Dependency.IdentFactoryExtensions.GetTempParentIdent(complexAccess);
        }

        /// <summary>
        /// Allocates a local slot of type ot from the net's ident manager and records it in
        /// m_TempCompilerNatives. It returns null when con is null or when the net has no ident
        /// manager.
        /// </summary>
        private static INativeIdent GetPinTempNativeIdent(IFLDPartConnection con, TypeClass ot)
        {
            if (con == null)
                return null;

            INativeIdent t;
            var identManager = con.Net.Dependency.IdentManager;
            if (identManager != null)
            {
                t = con.Net.Dependency.IdentInfo.GetLocalSlot(identManager, ot);
                m_TempCompilerNatives.Add(t);
                return t;
            }
            return null;
        }

        /// <summary>
        /// Determines the logic type of outCon's pre-operator, which may update bNegated on the
        /// way. It then maps that type to a plus operator through the overload below.
        /// </summary>
        private static PlusOperator GetPreGateOperator(ref bool bNegated, IFLDPartConnection outCon)
        {
            OperatorLogicType Op_Type = GetPreOperatorType(outCon, ref bNegated);

            return GetPreGateOperator(outCon, Op_Type);
        }

        /// <summary>
        /// Returns Nop unless the part's gate is an IFLDPreGate. In that case the gate maps the
        /// logic type to a plus operator, with UNDEF passed as the type.
        /// </summary>
        private static PlusOperator GetPreGateOperator(IFLDPartConnection outCon, OperatorLogicType operatorLogicType)
        {
            PlusOperator GateOp = PlusOperator.Nop; // default value

            var pGate = outCon.Part.Gate as IFLDPreGate;
            if (pGate != null)
            {
                GateOp = pGate.GetPlusOperator(operatorLogicType, TypeClass.UNDEF);
            }
            return GateOp;
        }

        /// <summary>
        /// Finds the part at the far end of outCon's wire, taking Connections[1] as that end. This
        /// works only when the wire has exactly two connections and the second is a part
        /// connection. A null connection, a null wire or any other wire shape yields null.
        /// </summary>
        private static IFLDPart GetRightPart(IFLDPartConnection outCon)
        {
            IFLDPart rightPart = null;
            if (outCon != null && outCon.Wire != null && outCon.Wire.AccessHelper.ConnectionCount == 2
                    && outCon.Wire.Connections[1] is IFLDPartConnection)
                rightPart = ((IFLDPartConnection)outCon.Wire.Connections[1]).Part;
            return rightPart;
        }

        /// <summary>
        /// Passes the referenced operand through unchanged unless its type is TIMER or COUNTER. For
        /// those it emits TimToBin or ZToBin on the reference, followed by LoadIdent on a new BOOL
        /// temp slot. That temp is then returned as outOperand, so later code works with a BOOL in
        /// place of the timer or counter.
        /// </summary>
        private static void HandleTimerCounterBools(IReference inReference, out IIdent outOperand,
                                                         IFLDPlusFragment frag, IFLDPartConnection con)
        {
            outOperand = inReference.Operand;
            var accessExt = outOperand as IOperand;
            TypeClass tcls = TypeClass.UNDEF;
            // Operands that do not implement IOperand keep UNDEF and fall through both branches
            // unchanged.
            if (accessExt != null) tcls = accessExt.Type.TypeClass;
            if (tcls == TypeClass.TIMER)
            {
                IIdent tempPinIdent = GetPinTempNativeIdent(con, TypeClass.BOOL);
                frag.Generates(PlusOperator.TimToBin, con, inReference);
                // The temp reference reuses the UId of the original reference, which keeps both
                // emitted statements tied to the same source element.
                frag.Generates(PlusOperator.LoadIdent, con, tempPinIdent.ToReference(inReference.UId));
                outOperand = tempPinIdent;
            }
            else if (tcls == TypeClass.COUNTER)
            {
                IIdent tempPinIdent = GetPinTempNativeIdent(con, TypeClass.BOOL);
                frag.Generates(PlusOperator.ZToBin, con, inReference);
                frag.Generates(PlusOperator.LoadIdent, con, tempPinIdent.ToReference(inReference.UId));
                outOperand = tempPinIdent;
            }
        }

        /// <summary>
        /// Turns an instance data block identifier into a STRUCT global access covering one memory
        /// area of that block. Any identifier that is not an IDBBlockInternal is returned as it
        /// came in. A missing block business logic raises PlusGeneratorException.
        /// </summary>
        private static IIdent IECTimerCounterInstance(IFLDPart p, IIdent inst)
        {
            IIdent ret = inst;
            var inst_blck = inst as IDBBlockInternal;
            if (inst_blck != null)
            {
                IIdentManager identManager = p.Net.Dependency.IdentManager;
                var dataBlock = (IDataBlock)inst_blck.GetBlockBL();
                if (dataBlock == null)
                    throw new PlusGeneratorException(string.Format("Failed to get IDataBlock BusinessLogic for datablock {0}", inst_blck.Display()));

                bool isOptimized = dataBlock.GetBlockAttribute(BlockAttribute.IlDbOptimized);
                bool isRetained = dataBlock.GetBlockAttribute(BlockAttribute.RetainDB);

                // The instance DB attributes pick exactly one area. Not optimized selects the
                // classic area. Optimized and retained selects the retain area. Optimized and
                // not retained selects the volatile area.
                bool bAccessClassic = !isOptimized;
                bool bAccessRetain = isOptimized && isRetained;
                bool bAccessVolatile = isOptimized & !isRetained;

                // Area sizes come from the block memory layout of the instance's member data view.
                IBlockLayout memberRoot = inst_blck.GetMemberDataView().BlockMemoryLayout.Block;

                int size = -1;
                // Without a member layout the access is built for the classic area at offset 0,
                // with size still at -1 passed as a uint.
                if (null == memberRoot)
                    return identManager.IdentFactory.CreateGlobalAccess(inst_blck.Number, 0, (uint)size,
                            ParameterArea.Classic, TypeClass.STRUCT, AccessModifier.None);
                if (bAccessClassic)
                {
                    size = memberRoot.ClassicAreaSize;
                    return identManager.IdentFactory.CreateGlobalAccess(inst_blck.Number, 0, (uint)size,
                                ParameterArea.Classic, TypeClass.STRUCT, AccessModifier.None);
                }
                if (bAccessRetain)
                {
                    size = memberRoot.RetainAreaSize;
                    return identManager.IdentFactory.CreateGlobalAccess(inst_blck.Number, 0, (uint)size,
                                ParameterArea.Retain, TypeClass.STRUCT, AccessModifier.None);
                }
                if (bAccessVolatile)
                {
                    size = memberRoot.VolatileAreaSize;
                    // The volatile access starts at the instance offset reported by the parameter
                    // manager and spans the rest of the area. For example, a volatile area of 100
                    // bytes with offset 20 gives an access at offset 20 with length 80.
                    uint dbi_offset = (uint)p.Net.Dependency.BlockLogicExtractionInterface.CreateParameterManager().GetActualInfos(inst, true).GetOffset();
                    return identManager.IdentFactory.CreateGlobalAccess(inst_blck.Number, dbi_offset, (uint)(size - dbi_offset),
                                ParameterArea.Volatile, TypeClass.STRUCT, AccessModifier.None);
                }

                throw new PlusGeneratorException("All areas of Instance DB are 0 length!");
            }
            return ret;
        }

        /// <summary>
        /// Emits an untyped move of valueOperand into the preset member of the IEC timer instance
        /// wired to pin DT, and always sets op to IECTimerPresetTUntypedMove. The value is
        /// registered for debug info and attached with the preset's type. It is converted to that
        /// type if needed, and the move is generated. Only then is the conversion finalized and
        /// linked to the real statement, and the helper's temp natives are freed last.
        /// </summary>
        private static IPlusStatement IecTimerPresetTimerCoilOperandOnly(IFLDPartConnection con,
            IFLDPlusFragment frag, out PlusOperator op, IIdent valueOperand, IFLDPartConnection valueConnection)
        {
            op = PlusOperator.IECTimerPresetTUntypedMove;
            IFLDWire presetWire = con.Part.AccessHelper.GetWire(PinNames.DT);

            IIdent dbinst;
            // A wire that already carries a data block is used as the instance directly. Anything
            // else is resolved through IECTimerCounterInstance into a single-area access.
            if (presetWire.PlusGeneratorWireData().Reference.Ident is IDBBlock)
            {
                dbinst = presetWire.PlusGeneratorWireData().Reference.Ident;
            }
            else
            {
                dbinst = IECTimerCounterInstance(con.Part, presetWire.PlusGeneratorWireData().Reference.Ident);
            }

            // This temporary member access to the preset member is the move target. Its type
            // drives both the implicit conversion and the move type.
            IIdent sTimerPreset =
                con.Net.Dependency.IdentInfo.GetTempMemberAccess(dbinst, con.Net.Dependency.IdentInfo.sIECTimerPreset);
            TypeClass accessType = con.Net.Dependency.IdentInfo.TypeFromIdent(sTimerPreset);

            IFLDWire wireValueConnection = valueConnection.Wire;
            IConvertibleOperand operandInfos = frag.DebugInfo.ReadInConvertibleOperand(wireValueConnection);
            operandInfos.SrcOperand.Attach(wireValueConnection, accessType);

            IImplicitConvertHelper icHelper = con.GetNewImplicitConvertHelper(frag, accessType);
            icHelper.ConvertIfNeeded(valueConnection, valueOperand, BlockLogicError.CONVERSION_ERROR, out valueOperand, 0
                ,operandInfos.AfterConvertCallback);

            // The move is generated with the unordered form of the preset type rather than the
            // preset type itself.
            TypeClass accesType = con.Net.Dependency.IdentInfo.UnorderedTypeFromType(accessType);

            //Generate move operator
            IPlusStatement res = frag.GeneratesWithType(accesType, op, con, sTimerPreset.ToReference(presetWire.GetReverseLookupUId()),
                valueOperand.ToReference(wireValueConnection.GetReverseLookupUId()));

            res.Cond = true;

            operandInfos.FinalizeConvert();                     // render immediatly and delete meanings of the operands if needed
            operandInfos.LinkOperandToRealStatement(res.ToRealStatement());    // link the correct statement

            // The debug info for the preset member is attached to the DT wire. The debug info for
            // the Q output is attached to the whole part.
            frag.DebugInfo.ReadMember(dbinst, accessType, con.Net.Dependency.IdentInfo.sIECTimerPreset)
                .Attach(presetWire, accessType);
            frag.DebugInfo.ReadMember(dbinst, TypeClass.BOOL, con.Net.Dependency.IdentInfo.sIECQ).Attach(con.Part);

            icHelper.FreeUsedNatives();

            return res;
        }

        /// <summary>
        /// Emits the timer start statement. The operator comes from the connection's command for
        /// the fragment type, and the target is the identifier carried by the DT wire. valueOperand
        /// is converted to the type of the T pin connection. Unlike the preset routine, the
        /// conversion is finalized before the statement is generated. The instance identifier is
        /// also used as wired, without resolving it to an area.
        /// </summary>
        private static IPlusStatement IecTimerStartCoilOperandOnly(IFLDPartConnection con, IFLDPlusFragment frag,
            IIdent valueOperand, IFLDWire valueWire)
        {
            var op = (PlusOperator)con.Command(frag.Type);
            IFLDWire wireInstance = con.Part.AccessHelper.GetWire(PinNames.DT);
            IFLDPartConnection instanceConnection = con.Part.AccessHelper.GetConnection(PinNames.T);
            TypeClass accessType = instanceConnection.Type.TypeClass;

            IFLDWire wireValueConnection = valueWire;
            IConvertibleOperand operandInfos = frag.DebugInfo.ReadInConvertibleOperand(wireValueConnection);
            operandInfos.SrcOperand.Attach(wireValueConnection);

            IImplicitConvertHelper icHelper = con.GetNewImplicitConvertHelper(frag, accessType);
            icHelper.ConvertIfNeeded(instanceConnection, valueOperand, BlockLogicError.CONVERSION_ERROR, out valueOperand, 0
                ,operandInfos.AfterConvertCallback);

            operandInfos.FinalizeConvert();                     // render immediatly

            // The instance identifier is taken straight from the DT wire's generator data.
            IIdent dbinst = wireInstance.PlusGeneratorWireData().Reference.Ident;
            IPlusStatement res = frag.GeneratesWithType(accessType, op, con, dbinst.ToReference(wireInstance.GetReverseLookupUId()),
                valueOperand.ToReference(valueWire.GetReverseLookupUId()));

            operandInfos.LinkOperandToRealStatement(res.ToRealStatement());    // link the correct statement

            // The debug info for the elapsed member is attached to the DT wire with the T pin
            // type, and Q is attached to the part, mirroring the preset routine.
            frag.DebugInfo.ReadMember(dbinst, accessType, con.Net.Dependency.IdentInfo.sIECTimerElapsed)
                .Attach(wireInstance, accessType);
            frag.DebugInfo.ReadMember(dbinst, TypeClass.BOOL, con.Net.Dependency.IdentInfo.sIECQ).Attach(con.Part);

            // The conversion helper's temp natives are released only after the statement and its
            // debug info have been built.
            icHelper.FreeUsedNatives();

            return res;
        }

        /// <summary>
        /// Returns true only when the input wire carries an operand of type ANY and the output wire
        /// carries ANY or ANY_POINTER. Wires whose identifiers are not IOperand count as no match
        /// on that side.
        /// </summary>
        private static bool IsMoveOfReferences(IFLDPartConnection inCon, IFLDPartConnection outCon1)
        {
            IOperand sInReference = inCon.Wire.PlusGeneratorWireData().Reference.Ident as IOperand;
            IOperand sOutReference = outCon1.Wire.PlusGeneratorWireData().Reference.Ident as IOperand;

            bool isInAnyRef = (sInReference != null) && sInReference.Type.TypeClass == TypeClass.ANY;

            bool isOutAnyRef = (sOutReference != null) && (sOutReference.Type.TypeClass == TypeClass.ANY);

            bool isOutAnyPointer = (sOutReference != null) &&
                                   sOutReference.Type.TypeClass == TypeClass.ANY_POINTER;

            return isInAnyRef && (isOutAnyRef || isOutAnyPointer);
        }
    }
}
