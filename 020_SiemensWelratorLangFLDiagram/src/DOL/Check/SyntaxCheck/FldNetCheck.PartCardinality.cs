/*
 * Runs per-net syntax checks on diagram parts. It validates the instance data block and code block
 * of block calls, counts pins against limits per gate family, checks switch and variant parts for
 * consistency, checks whether the target supports disabled ENO and auto mode, and checks source
 * and destination types of typed parts. No method returns its errors; each reports them through
 * NetCheckErrorLogger, keyed by the UId of the part, reference or wire at fault. Helpers resolve
 * the implementation block behind an IEC instruction, read the reference id wired to a dedicated
 * pin, and fill plug-in check parameter arrays with UIDs and reference ids from the part's wiring.
 * The checks share class state such as Net, IdentManager, IsPlusTarget and the pin limits.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal.OperandResult;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Block;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.Block.IECPL;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.CodeModelGeneration.LRef;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.CodeModelGeneration.GenericGate;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileUnit;
using Siemens.Welrator.Lang.FLDiagram.DOL.Controlflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.CodeGeneration.Gate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Facade;
using Siemens.Welrator.Lang.FLDiagram.DOL.FacadeInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Target;
using Siemens.Welrator.Lang.FLDiagram.DOLInterface;
using Siemens.Welrator.Lang.Frame.DOL.BRIVOBEXEncoding;
using Siemens.Welrator.Lang.GlobalService.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.LREF;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.LREF;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Assert;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.IdentLocationCollector;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ControlFlow;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.BlockLogic.IdentLocation;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpCodes;
using Siemens.Welrator.PlcLanguages.DataInterface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.GuidedCompileError;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Util;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes
    {
        /// <summary>
        /// Checks the instance data block and the called code block of a block call.
        /// </summary>
        private void CheckFBBlockOperand(IFLDPart part, ISplSwType[] pinType)
        {
            // An LREF call takes its instance from the instruction part and never reads a code
            // block name, so blockName stays empty in any missing-data-block error.
            bool isLREF = part.IsLREFCall;
            string blockName = "";
            IFLDReference inInstance;

            if (isLREF)
            {
                inInstance = part.AsInstructionPart.DataBlock;
            }
            else
            {
                if (part.AsCallPart != null && part.AsCallPart.CodeBlock != null)
                {
                    // The code block is flagged as visited before anything is checked, so the flag
                    // is set even if the instance turns out to be missing below.
                    part.AsCallPart.CodeBlock.Visited = true;
                    if (part.AsCallPart.CodeBlock.Ident != null)
                    {
                        blockName = part.AsCallPart.CodeBlock.Ident.Display();
                    }
                }

                // Without a call part the instance is null, which leads to the DataBlockMissing
                // error below.
                inInstance = part.AsCallPart != null ? part.AsCallPart.DataBlock : null;
            }

            if (inInstance == null)
            {
                // The error is attached to the part and carries the code block name; returning
                // here means neither the code-block check nor the fail-safe check runs.
                NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.DataBlockMissing, new Object[] { blockName });
                return;
            }
            inInstance.Visited = true;

            // check type of operand
            if (inInstance.Ident == null)
            {
                // Without an ident, a display name is reported as a missing data block under that
                // name; with neither, the generic null-ident error is raised for the reference.
                if (inInstance.DisplayName != null)
                {
                    NetCheckErrorLogger.GenerateError(inInstance.UId, BlockLogicError.DataBlockMissing, new Object[] { inInstance.DisplayName });
                }
                else
                {
                    GenerateErrorNullIdent(inInstance, inInstance.UId);
                }
            }
            else if (CheckIdent(inInstance.UId, inInstance.Ident, String.Empty, true, GateCheckExceptionRule.None, false, null) && CheckTypeOfOperand(inInstance.Ident, pinType, inInstance.UId, GateCheckExceptionRule.InstanceDB))
            {
                // The instance is matched against the call only when its ident passes the generic
                // check and its type fits the pin types under the InstanceDB rule; the && stops at
                // the first failing check.
                CheckInstanceOfCall(part, inInstance);
            }

            // Skips the code-block check when there is no call part or no code block; an LREF
            // call does not need a call part here.
            if (!isLREF &&
                    ((part.AsCallPart == null) ||
                    (part.AsCallPart.CodeBlock == null)))
            {
                // Reached only for non-LREF parts, where a missing code block ends the method
                // quietly, with no error of its own.
                return;
            }

            // The code block ident is checked with the same arguments as the instance except the
            // sixth, which is true here; a failure skips the fail-safe check.
            if (!isLREF &&
                !CheckIdent(part.UId, part.AsCallPart.CodeBlock.Ident, String.Empty, true, GateCheckExceptionRule.None, true, null))
            {
                return;
            }

            ErrorInfo[] errorInfos;
            // Only on plus targets is the instance checked for fail-safe access as a dataflow
            // output; the checker's error infos are forwarded as a list, or null when it gave
            // none.
            if (IsPlusTarget && !SyntaxChecker.CheckFailSafeAccess(inInstance.Ident, inInstance.UId, Parent, IdentClientSyntaxCheckExtensionDataflowDirection.DataflowOutput, out errorInfos))
            {
                NetCheckErrorLogger.GenerateError(errorInfos != null ? errorInfos.ToList() : null);
            }
        }

        /// <summary>
        /// get the reference id to the actual type of the instance of a polymorphic box
        /// </summary>
        private int GetRefdOfInstanceSetBitField(IFLDPart p)
        {
            // 0 is returned when no connection qualifies, for example when the pin is unwired or
            // its operand is invalid.
            int refId = 0;

            foreach (IFLDPartConnection connection in p.AccessHelper.GetConnections())
            {
                // Only connections whose pin name equals PinNames.GetRefdInstanceField are
                // examined; all other pins are ignored.
                if (connection.Pin.UId.Name == PinNames.GetRefdInstanceField)
                {
                    IFLDWire wire = connection.Wire;
                    if (wire != null)
                    {
                        // Only the first reference on the wire is taken; further references on the
                        // same wire are never looked at.
                        IFLDReference connectedConstantReference = wire.AccessHelper.GetReferences().FirstOrDefault();
                        if (connectedConstantReference != null)
                        {
                            if (connectedConstantReference.State == OperandState.Valid)
                            {
                                IIdent connectedIdent = connectedConstantReference.Ident;
                                // The ident must be non-null and valid, and the bit with value
                                // 4096 in its IdentState must be clear; otherwise the loop goes on
                                // to later connections.
                                if ((connectedIdent != null) && connectedIdent.IsValid() && 
                                    ((((long)connectedIdent.IdentState & 4096L) == 0L)))
                                {
                                    // The first connection that qualifies wins and ends the scan.
                                    refId = connectedIdent.RefId;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return refId;
        }

        private TypeClass DetermineInstanceOnPolymorphicBox(IFLDPart part)
        {
            // Overload that discards every out value and returns only the TypeClass.
            int blockNr;
            Guid TypeGuid, VersionGuid;
            String blockName;
            return DetermineInstanceOnPolymorphicBox(part, out blockNr, out TypeGuid, out VersionGuid, out blockName);
        }

        private TypeClass DetermineInstanceOnPolymorphicBox(IFLDPart part, out int blockNr, out Guid versionGuid, out String blockName)
        {
            // Overload that discards only the type GUID.
            Guid TypeGuid;
            return DetermineInstanceOnPolymorphicBox(part, out blockNr, out TypeGuid, out versionGuid, out blockName);
        }

        private TypeClass DetermineInstanceOnPolymorphicBox(IFLDPart part, out int blockNr, out Guid TypeGuid, out Guid VersionGuid, out String blockName)
        {
            // Only instruction parts generated as IEC can be resolved; every other part falls
            // through to the default values at the end.
            IFLDInstructionPart instructionPart = part as IFLDInstructionPart;
            if (instructionPart != null)
            {
                if (instructionPart.GetTypeOfCodeGeneration() == TypeOfCodeGeneration.IEC)
                {
                    var ident = instructionPart.GenericInterface;
                    IInstructionUsage iu = null;
                    // The instruction usage is looked up for this net's compile unit RefID and the
                    // part's generic interface UId; a null generic interface leaves iu null.
                    if (ident != null)
                        iu = ident.GetInstructionUsageForLocation(Net.Dependency.CompileUnit.RefID, instructionPart.GenericInterfaceUId);
                    // Hier wird ein Element aus der idb geholt. Dieses hier ist auch lokal bekannt, da es bereits compiliert wurde.
                    IBlock cb = ((iu == null) ? null : iu.InstructionImplementation.GetCodeBlock("Siemens.Simatic.IECPL", false));
                    // A code block that is found but has no library info still yields the
                    // defaults.
                    VelvoTroLibraryInfo libInfo = cb == null ? null : cb.PlcLibraryInfo;
                    if (libInfo != null)
                    {
                        // The block number comes from the code block's RId cast to int, and both
                        // GUIDs are taken from its library info.
                        blockNr = (int)cb.RId;
                        TypeGuid = (Guid)libInfo.TypeGuid;
                        VersionGuid = (Guid)libInfo.VersionGuid;
                        blockName = cb.Name;
                        // The returned TypeClass is derived from the code block's block type.
                        return cb.Blocktype.BlockType2OperandType(false);
                    }
                }
            }
            // Defaults are number 0, empty GUIDs, empty name and TypeClass.INVALID, so callers can
            // tell failure from the return value alone.
            blockNr = 0;
            TypeGuid = new Guid();
            VersionGuid = new Guid();
            blockName = string.Empty;
            return TypeClass.INVALID;
        }

        private void DetermineInstanceOnPolymorphicBox(IFLDPart part, out Guid versionGuid, out String blockName)
        {
            // Overload that returns only the version GUID and the block name, with no TypeClass.
            int blockNr;
            Guid TypeGuid;
            DetermineInstanceOnPolymorphicBox(part, out blockNr, out TypeGuid, out versionGuid, out blockName);
        }

        /// <summary>
        /// Checks if the given part is connected.
        /// </summary>
        /// <param name="p">The part</param>
        /// <param name="pinID">The pin ID of the part.</param>
        /// <returns>True if no error.</returns>
        private bool CheckIsPinConnected(IFLDPart p, IFLDPartConnectionInternalUId pinID, out int uidRef)
        {
            // The result starts as true with uidRef 0; only an error case sets uidRef to the UId
            // of the wire or reference to blame.
            bool ret = true;
            uidRef = 0;

            IFLDPartConnection singleConnection;
            p.AccessHelper.TryGetConnection(pinID, out singleConnection);

            // If the pin has no wire, nothing below applies and the pin counts as fine.
            IFLDReference reference = null;
            if (singleConnection.Wire != null)
            {
                // Only the first reference on the wire decides the outcome.
                reference = singleConnection.Wire.AccessHelper.GetReferences().FirstOrDefault();
            }

            // A wire without a reference, such as one joining two parts, is judged by
            // CheckConnections over its connections; on failure the wire's UId is reported.
            if ((reference == null) && (singleConnection.Wire != null))
            {
                ret = CheckConnections(singleConnection.Wire.Connections, true, false);
                if (!ret)
                {
                    uidRef = singleConnection.Wire.UId;
                }
            }
            else
            {
                // If reference is valid, look if the current ident exists
                if ((reference != null) && (reference.Ident == null))
                {
                    // The wire carries a reference whose ident is null, so the reference's UId is
                    // reported.
                    ret = false;
                    uidRef = reference.UId;
                }

            }

            return ret;
        }

        private bool CheckMovePinWithConstantOnInput(int[] refIdsMove, TypeClass identType)
        {
            // The result stays false unless some constant passes CheckConstant; an empty array
            // returns false.
            bool retValueMovePin = false;

            for (int i = 0; i < refIdsMove.Length; i++)
            {
                // Each reference id is looked up in the ident manager; entries that are not
                // constants of Constant scope are skipped.
                IConstant constant = ((IBaseIdentManager)IdentManager).Get(refIdsMove[i]) as IConstant;
                if ((constant != null) && (constant.Scope == OperandScope.Constant))
                {
                    // For STRING, WSTRING or VOID the first constant found returns false at once,
                    // whatever the later entries hold.
                    if (identType == TypeClass.STRING || identType == TypeClass.WSTRING || identType == TypeClass.VOID)
                    {
                        return false;
                    }
                    else
                    {
                        // The first accepted constant ends the loop with true. For example, with
                        // ids {a, b}, where a is not a constant and b is a constant that fits
                        // identType, a is skipped and b gives true.
                        retValueMovePin = CheckConstant(constant.ConstantValue, identType);
                        if (retValueMovePin)
                        {
                            break;
                        }
                    }
                }
            }

            return retValueMovePin;
        }

        /// <returns>null if no LibElementSpecificSyntaxCheck interface found</returns>
        private ILibElementSpecificSyntaxCheck GetLibSpecificCheck(IFLDPart part, out ILibElementSpecificSyntaxCheckData[] paramToBeChecked, out ILibElementSpecificSyntaxCheckData[] paramOfInterest)
        {
            // Both arrays stay null when no plug-in check exists, so callers must test the return
            // value before using them.
            paramOfInterest = null;
            paramToBeChecked = null;

            // The null-conditional chain passes null to the factory when the part is null or is
            // not an instruction part.
            ILibElementSpecificSyntaxCheck libSpecificCheck = GetAndInitNewLibElementSpecificSyntaxCheckInstance((IInstructionInternal)part?.AsInstructionPart?.GenericInterface);

            if (libSpecificCheck != null)
            {
                FillSpecificCheckParamArrays(part, libSpecificCheck, out paramToBeChecked, out paramOfInterest);
            }

            return libSpecificCheck;
        }

        /// <summary>
        /// The <see cref="ILibElementSpecificSyntaxCheckData"/> arrays of interest and of checking
        /// are read from the plug-in. For each entry the UID and the reference id of the actual
        /// parameter are filled in from the part.
        /// </summary>
        private void FillSpecificCheckParamArrays(IFLDPart part, ILibElementSpecificSyntaxCheck libSpecificCheck, 
                                                  out ILibElementSpecificSyntaxCheckData[] paramToBeChecked, out ILibElementSpecificSyntaxCheckData[] paramOfInterest)
        {
            // Both arrays come from the plug-in and are filled in place. Each entry is filled from
            // the part alone, so the order of the two fill calls does not matter.
            paramToBeChecked = libSpecificCheck.GetParametersToBeChecked();
            paramOfInterest = libSpecificCheck.GetParametersOfInterest();

            FillSpecificCheckParamArraysUidRefId(part, ref paramOfInterest);
            FillSpecificCheckParamArraysUidRefId(part, ref paramToBeChecked);
        }

        private void FillSpecificCheckParamArraysUidRefId(IFLDPart part, ref ILibElementSpecificSyntaxCheckData[] paramArray)
        {
            // Entries are updated inside the array; the array reference itself is never replaced.
            for (int i = 0; i < paramArray.Length; i++)
            {
                if (paramArray[i].FormalParamNum == 0) // InOut block parameter?
                {
                    // Formal parameter 0 maps to the call part's data block; a RefID of -1 marks a
                    // data block without an ident.
                    paramArray[i].ActualParamUID = part.AsCallPart.DataBlock.UId;
                    if (part.AsCallPart.DataBlock.Ident != null)
                    {
                        paramArray[i].ActualParamRefID = part.AsCallPart.DataBlock.Ident.RefId;
                    }
                    else
                    {
                        paramArray[i].ActualParamRefID = -1;
                    }
                }
                else
                {
                    // Any other formal number maps to the input pin of that number; for example,
                    // FormalParamNum 3 maps to input pin 3.
                    PinID pinID = new NumberedPinID(PinNames.Input, paramArray[i].FormalParamNum);

                    IFLDPartConnection conn;
                    part.AccessHelper.TryGetConnection((IFLDPartConnectionInternalUId)pinID, out conn);

                    // For an unwired pin, or a wire without a reference, the entry keeps whatever
                    // UID and RefID the plug-in supplied.
                    if (conn != null && conn.Wire != null)
                    {
                        IFLDReference reference = conn.Wire.AccessHelper.GetReferences().FirstOrDefault();

                        if (reference != null)
                        {
                            paramArray[i].ActualParamUID = reference.UId;
                            if (reference.Ident == null)
                            {
                                // -1 marks a wired reference whose ident could not be found.
                                paramArray[i].ActualParamRefID = -1;
                            }
                            else
                            {
                                paramArray[i].ActualParamRefID = reference.Ident.RefId;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Checks the pin count of every part in the net against the bounds of its gate family.
        /// Since the upper and lower bounds are tested with else-if, each part gets at most one
        /// error. A part whose single cardinality cannot be read, or whose family is not listed, is
        /// skipped.
        /// </summary>
        private void CheckPartCardinality()
        {
            foreach (IFLDPart p in Net.Parts.Values)
            {
                int card;
                switch (p.GateFacade.FamilyFacade.FamilyType)
                {
                    case FamilyType.Mux:
                    case FamilyType.Demux:
                        // TryGetSingleCard failing means the part has no single pin count, so it
                        // is skipped without an error.
                        if (!p.TryGetSingleCard(out card))
                            break;
                        // Mux and Demux allow 2 up to MAX_MUX_CARDINALITY_COUNT pins; the upper
                        // limit is passed to the error message.
                        if (card > MAX_MUX_CARDINALITY_COUNT)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.ToManyPinsForDevice, MAX_MUX_CARDINALITY_COUNT);
                        }
                        else if (card < 2)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.TooFewPins);
                        }
                        break;

                    case FamilyType.JumpList:
                        if (!p.TryGetSingleCard(out card))
                            break;
                        // A jump list is bounded by m_MaxOperandForJL above and by 2 below.
                        if (card > m_MaxOperandForJL)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.ToManyPinsForDevice, m_MaxOperandForJL);
                        }
                        else if (card < 2)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.TooFewPins);
                        }

                        break;

                    case FamilyType.ExtensibleOutput:
                    case FamilyType.ExtensibleInput:
                    case FamilyType.ExtensibleInputOneOrMany:
                    case FamilyType.LREFExtensibleInputTwoOrMany:
                        // Extensible families need at least 2 pins, but a Calc gate needs only 1.
                        // For example, a Calc gate with 0 pins gets TooFewOperands with the value
                        // 1, while any other gate with 1 pin gets TooFewPins.
                        int min_card = 2;
                        if (p.GateFacade.GateType == GateTypeInternal.Calc) min_card = 1;
                        if (!p.TryGetSingleCard(out card))
                            break;
                        if (card > MAX_EXTENSIBLE_PINS_COUNT)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.ToManyPinsForDevice, MAX_EXTENSIBLE_PINS_COUNT);
                        }
                        else if (card < min_card)
                        {
                            if (min_card == 1)
                            {
                                NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.TooFewOperands, min_card);
                            }
                            else
                            {
                                NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.TooFewPins);
                            }
                        }


                        break;
                    case FamilyType.Switch:
                        // Within the Switch family only SwitchGate parts are counted; they use the
                        // jump-list upper bound.
                        if (p.GateFacade.GateType != GateTypeInternal.SwitchGate)
                            break;

                        if (!p.TryGetSingleCard(out card)) 
                            break;

                        if (card > m_MaxOperandForJL)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.ToManyPinsForDevice, m_MaxOperandForJL);
                        }
                        else if (card < 2)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.TooFewPins);
                        }
                        break;

                    case FamilyType.Move:
                        if (!p.TryGetSingleCard(out card))
                            break;
                        // Move needs only one pin, up to MAX_EXTENSIBLE_PINS_COUNT.
                        if (card > MAX_EXTENSIBLE_PINS_COUNT)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.ToManyPinsForDevice, MAX_EXTENSIBLE_PINS_COUNT);
                        }
                        else if (card < 1)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.TooFewPins);
                        }
                        break;

                    case FamilyType.Logic:
                        if (!p.TryGetSingleCard(out card))
                            break;
                        // Among logic gates, X and O need at least 2 pins and Not needs at least
                        // 1; other logic gate types are not counted.
                        if (p.GateFacade.GateType == GateTypeInternal.X || p.GateFacade.GateType == GateTypeInternal.O)
                        {
                            if (card > MAX_EXTENSIBLE_PINS_COUNT)
                            {
                                NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.ToManyPinsForDevice, MAX_EXTENSIBLE_PINS_COUNT);
                            }
                            else if (card < 2)
                            {
                                NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.TooFewPins);
                            }
                        }
                        else if (p.GateFacade.GateType == GateTypeInternal.Not)
                        {
                            if (card > MAX_EXTENSIBLE_PINS_COUNT)
                            {
                                NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.ToManyPinsForDevice, MAX_EXTENSIBLE_PINS_COUNT);
                            }
                            else if (card < 1)
                            {
                                NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.TooFewPins);
                            }
                        }
                        break;
                }
            } //  foreach IFLDPart
        }

        /// <summary>
        /// Checks consistency of the switch and variant gate types.
        /// </summary>
        private void CheckPartConsistency()
        {
            foreach (IFLDPart p in Net.Parts.Values)
            {
                // Parts of families not listed here are skipped; the variant families differ only
                // in the second argument passed to CheckVariantPart.
                switch (p.GateFacade.FamilyFacade.FamilyType)
                {
                    case FamilyType.Switch:
                        CheckSwitchPart(p, true);
                        break;
                    case FamilyType.VariantCount:
                    case FamilyType.VariantContactsSingleOperand:
                        CheckVariantPart(p, 1, 0);
                        break;
                    case FamilyType.VariantGet:
                    case FamilyType.VariantPut:
                    case FamilyType.VariantContacts2INs:
                        CheckVariantPart(p, 2, 0);
                        break;
                }
            }
        }



        /// <summary>
        /// Determine first the Gate target type for block checks like enable-IN, auto-mode and so on.
        /// This target type compare with the allowed target types case specific, as an example, if
        /// a gate / block has an enable, but the target does not supports it, then an error
        /// is generated.
        /// </summary>
        private void CheckPartProperty()
        {
            IFLDNetDependency netDependency = Net.Dependency;
            FLDTarget fldTarget;
            // The FLD target is derived from the PLC of the compile unit's parent. The TryGet
            // result is ignored, so a failed lookup leaves whatever value the out parameter
            // received.
            TargetToFLDTarget.TryGetFLDTarget(((ITargetInfoProvider)netDependency.CompileUnit.Parent).PLC, out fldTarget);

            // The feature-set flags are read once before the loop and apply to every gate in the
            // net.
            IFLGFeatureSet fld230Set = netDependency.FLGFeatureSet;
            bool bIsAutoModeSupported = fld230Set.IsAutoModeSupported();
            bool bIsENODeactivationSupported = fld230Set.IsEnoDeactivationSupported();
            ProgrammingLanguage netLanguage = Net.Language;

            foreach (IFLDPart p in Net.Parts.Values)
            {
                if (p.AsInstructionPart != null)
                {
                    // For an instruction, disabled ENO is an error only if its library element
                    // says ENO cannot be deactivated, while active auto mode is always reported.
                    if (p.DisableENO && ((IInstructionInternal)p.AsInstructionPart.GenericInterface).LibraryElementServices.EnoIsDeactivateable == false)
                        NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.PropertyNotSupportedForTarget, new Object[] { "DisableENO" });
                    if (p.PartAttributes.IsAutoModeIsActivatedForAnyTemplateType())
                        NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.PropertyNotSupportedForTarget, new Object[] { "IsAuto" });
                }
                else if (p.AsCallPart != null)
                {
                    // For a block call, both disabled ENO and active auto mode are reported
                    // whenever they are set.
                    if (p.DisableENO)
                        NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.PropertyNotSupportedForTarget, new Object[] { "DisableENO" });
                    if (p.PartAttributes.IsAutoModeIsActivatedForAnyTemplateType())
                        NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.PropertyNotSupportedForTarget, new Object[] { "IsAuto" });
                }
                else // gate
                {
                    if (p.PartAttributes.IsAutoModeIsActivatedForAnyTemplateType())
                    {
                        // For a gate, an error follows when either the net's feature set or the
                        // gate itself, for this target and language, lacks support. For example,
                        // if the feature set supports auto mode but the gate does not, the error
                        // is still raised.
                        if (bIsAutoModeSupported == false || p.Gate.IsAutoModeSupported(fldTarget, netLanguage) == false)
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.PropertyNotSupportedForTarget, new Object[] { "IsAuto" });
                    }
                    if (p.DisableENO)
                    {
                        if (bIsENODeactivationSupported == false || p.Gate.IsEnoDeactivationSupported(fldTarget, netLanguage) == false)
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.PropertyNotSupportedForTarget, new Object[] { "DisableENO" });
                    }
                }

                // The polymorphic check runs only for instruction parts, but the type check runs
                // for every part.
                if (p is IFLDInstructionPart)
                {
                    CheckPolymorphicPart(p);
                }
                CheckPartTypes(p);
            }
        }

        private void CheckPartTypes(IFLDPart part)
        {
            if (part.NumberOfTypes > 1)
            {
                // For a part with several types, the source type is checked as index 0 and the
                // destination type as index 1.
                CheckPartTypeIsAllowed(part, part.SrcType, 0, IsPlusTarget);
                CheckPartTypeIsAllowed(part, part.DestType, 1, IsPlusTarget);
                ErrorInfo errorInfo;
                switch (part.Gate.Type)
                {
                    case GateTypeInternal.Expt:
                        // For Expt, REAL to SINT and SINT to REAL are both rejected, and the error
                        // names the source type.
                        if (part.SrcType == TypeClass.REAL && part.DestType == TypeClass.SINT)
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.FullRoundCheckFail, part.SrcType.AsString());
                        }
                        else if (part.SrcType == TypeClass.SINT && part.DestType == TypeClass.REAL)
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.FullRoundCheckFail, part.SrcType.AsString());
                        }
                        break;
                    case GateTypeInternal.Convert:
                        // For Convert, the pair is checked by CheckConvertType, and its error info
                        // is logged only when the check fails.
                        if (!CheckConvertType(part.UId, part.SrcType, part.DestType, out errorInfo))
                        {
                            NetCheckErrorLogger.GenerateError(errorInfo);
                        }
                        break;
                    case GateTypeInternal.S_Conv:
                        // For S_Conv, BOOL to WORD and TIME to INT are rejected, each with both
                        // type names in the error.
                        if (part.SrcType == TypeClass.BOOL && part.DestType == TypeClass.WORD)
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BrivobexLabelMissing1, part.SrcType.AsString(), part.DestType.AsString());
                        }

                        if (part.SrcType == TypeClass.TIME && part.DestType == TypeClass.INT)
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BrivobexLabelMissing1, part.SrcType.AsString(), part.DestType.AsString());
                        }
                        break;
                }
            }
            else if (part.SrcType == TypeClass.NONE)
            {
                CheckPartTypeIsAllowed(part, part.DestType, 0, IsPlusTarget); //there is no conversion for ie: ACOS return and input types. We'll have to check ret and input types.
            }
            else
            {
                // A part with a single type and a source type checks only that source type, at
                // index 0.
                CheckPartTypeIsAllowed(part, part.SrcType, 0, IsPlusTarget);
            }
        }
    }
}
