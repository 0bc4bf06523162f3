/*
 * Checks a function-ladder network by walking the parts and wires of Net and reporting each
 * violation through NetCheckErrorLogger, against a part or wire UId, or 0 when there is nothing to
 * point at. It tests powerline count and placement, the wiring of end gates and boxes, forbidden
 * gate types or families, floating comments, bridges and LREF call boxes used without EN. Several
 * checks hand the net to helper checkers (CheckPowerline, CheckFloatingComment,
 * CheckNegatedConnections) and turn their results into error codes. CheckNoBridge and
 * CheckConnectivityOfLrefWithOutEnEno share the tree from GetOrCreateCheckTree and use it only
 * when its root is not a multi-rung root and its sanity check passes. CheckNoBridge does nothing
 * once any error is already logged, so it reports bridges only on nets that passed the checks run
 * before it.
 */
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.DictId;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.Def;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes, IForPossiblePinTypeBase
    {
        /// <summary>
        /// Checks if each output connection of a part is wired to the line-out pin of that part.
        /// </summary>
        private void CheckIsOutputPinDesigned(IFLDList<IFLDWireConnection> conn, BlockLogicError errNumber)
        {
            // Every connection is visited, but only those on an output pin of a part that has a
            // gate are compared, so input pins and gate-less parts never produce this error.
            for (int i = 0; i < conn.Count; i++)
            {
                if (conn[i].AsPartConnection.Pin.Dir == PinDirection.PinOut && conn[i].AsPartConnection.Part.Gate != null) // not wire end
                {
                    IFLDPartConnectionInternalUId partPinID = conn[i].AsPartConnection.Pin.UId;
                    int wireID = conn[i].AsPartConnection.Wire.UId;
                    // A gate that reports no line-out pin (null) is never flagged. Otherwise any
                    // output pin other than the line-out pin raises errNumber on the connected
                    // wire, not on the part, so the wire is what gets highlighted.
                    IFLDPartConnectionInternalUId lineOutPinID = conn[i].AsPartConnection.Part.GateFacade.GetLineOutPinID();
                    if ((lineOutPinID != null) && !lineOutPinID.Equals(partPinID))
                        NetCheckErrorLogger.GenerateError(wireID, errNumber);
                }
            }
        }

        /// <summary>
        /// Raises errNumber once for every part whose family equals searchedFamily. An empty Parts
        /// collection logs nothing.
        /// </summary>
        private void CheckNoFamilyType(FamilyType searchedFamily, BlockLogicError errNumber, string language)
        {
            foreach (IFLDPart part in Net.Parts.Values)
            {
                if (part.GateFacade.FamilyFacade.FamilyType == searchedFamily)
                    NetCheckErrorLogger.GenerateError(part.UId, errNumber, language);
            }
        }

        /// <summary>
        /// Shorthand for the overload below with the powerline filter off, so every part of
        /// searchedGate is reported.
        /// </summary>
        private void CheckNoGateExists(GateTypeInternal searchedGate, BlockLogicError errNummer, string language)
        {
            CheckNoGateExists(searchedGate, false, errNummer, language);
        }

        /// <summary>
        /// With gateNotOnPowerline true, a matching part is reported only when CheckPowerlinePin
        /// finds one of its connections on a powerline wire. With it false, every part of
        /// searchedGate is reported, one error per part.
        /// </summary>
        private void CheckNoGateExists(GateTypeInternal searchedGate, bool gateNotOnPowerline, BlockLogicError errNummer, string language)
        {
            foreach (IFLDPart part in Net.Parts.Values)
            {
                if (part.GateFacade.GateType == searchedGate)
                {
                    if (gateNotOnPowerline)
                    {
                        if (CheckPowerlinePin(part.Connections))
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, errNummer, language);
                        }
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(part.UId, errNummer, language);
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first connection whose wire is a powerline and returns true. Connections
        /// without a wire are ignored, and an empty dictionary returns false.
        /// </summary>
        private bool CheckPowerlinePin(IDictionary<IFLDPartConnectionInternalUId, IFLDPartConnection> conn)
        {
            bool result = false;
            foreach (IFLDPartConnection con in conn.Values)
            {
                if (con.Wire != null && con.Wire.Powerline)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Powerline check.
        /// </summary>
        /// <returns> true if powerline check passed</returns>
        public bool CheckPowerline()
        {
            bool result = true;
            // Counting and placing powerlines is left to the CheckPowerline helper. Only the three
            // outcomes below log an error and set result to false; any other result leaves result
            // true.
            CheckPowerlineResult checkPowerlineResult = new CheckPowerline(Net).Check();
            switch (checkPowerlineResult)
            {
                case CheckPowerlineResult.NoPowerlineFound:
                    // With no powerline there is no wire to highlight, so the error is logged
                    // against uid 0.
                    NetCheckErrorLogger.GenerateError(0, BlockLogicError.BL_CHECK_1007, this.m_LanguageString);
                    result = false;
                    break;
                case CheckPowerlineResult.FoundUnexpectedPowerline:
                    // For an unexpected powerline the first powerline wire in Net.Wires
                    // enumeration order is highlighted with the same BL_CHECK_1007 code. The null
                    // branch covers a helper result for which no powerline wire is present.
                    int? firstLine = Net.Wires.Values.Any(wire => wire.Powerline) ? Net.Wires.Values.FirstOrDefault(wire => wire.Powerline).UId : (int?)null;
                    if (firstLine != null)
                    {
                        NetCheckErrorLogger.GenerateError((int)firstLine, BlockLogicError.BL_CHECK_1007, this.m_LanguageString);
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(0, BlockLogicError.BL_CHECK_1007, this.m_LanguageString);
                    }
                    result = false;
                    break;
                case CheckPowerlineResult.ToManyPowerlinesFound:
                    // For too many powerlines the last powerline wire in enumeration order is
                    // highlighted with BL_CHECK_1062, and uid 0 is used if none is present.
                    int? lastLine = Net.Wires.Values.Any(wire => wire.Powerline) ? Net.Wires.Values.LastOrDefault(wire => wire.Powerline).UId : (int?)null;
                    if (lastLine != null)
                    {
                        NetCheckErrorLogger.GenerateError((int)lastLine, BlockLogicError.BL_CHECK_1062, this.m_LanguageString);
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(0, BlockLogicError.BL_CHECK_1062, this.m_LanguageString);
                    }

                    result = false;
                    break;
            }

            // check also for wired output ports 
            foreach (IFLDPart part in this.Net.Parts.Values)
            {
                // OR gate -> wire can't have a start point
                if (part.GateFacade.GateType == GateTypeInternal.O)
                {
                    // An OR gate connected to a powerline wire gets BL_CHECK_1017 once, because of
                    // the break, however many of its connections touch the powerline. These errors
                    // are logged even after a failed powerline result, and they never change the
                    // returned value.
                    foreach (IFLDPartConnection con in part.AccessHelper.GetConnections())
                    {
                        if (con.Wire != null && con.Wire.Powerline)
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1017);
                            break;
                        }
                    }
                }

            }
            // The return value reflects only the powerline outcome from the switch; OR-gate errors
            // are logged but not counted here.
            return result;
        }

        /// <summary>
        /// Reports an error for each comment that is not connected to a gate.
        /// </summary>
        public void CheckFloatingComment()
        {
            // The helper returns the UIds of comments that are not attached. A null result is
            // treated like an empty list and logs nothing.
            IList<int> floatingCommentIds = new CheckFloatingComment(Net).Check();

            if (floatingCommentIds != null)
            {
                foreach (int part in floatingCommentIds)
                {
                    NetCheckErrorLogger.GenerateError(
                        part,
                        (BlockLogicError)BlockLogicError.NET_ERROR_FLD_COMMENT_FLOATING);
                }
            }
        }

        /// <summary>
        /// Returns at once if any error is already in the log, so a bridge error never stacks on
        /// top of earlier findings. The tree sanity branch is driven by the IsPlusTarget property,
        /// while the choice between the two bridge error codes uses the isPlusTarget argument.
        /// </summary>
        private void CheckNoBridge(bool isPlusTarget, string language)
        {
            if (NetCheckErrorLogger.ErrorLogContainsError())
                return;

            IFLDTree tree = GetOrCreateCheckTree();
            if (!this.IsPlusTarget)
                // Check for TreeError (f.e. Coils in Powerline in intermediate row)
                if (tree?.Root != null)
                {
                    // A multi-rung root is accepted as is, while a failed sanity check clears the
                    // tree and so ends in the bridge error below. This only happens for non-plus targets; on plus
                    // targets only a missing tree or root leads to the error.
                    if (tree.Root.GateType == GateTypeInternal.MultiRungRoot)
                        // MultiRung always ok
                        return;
                    else
                    if (!tree.SanityCheckForTreeNodes(false))
                        tree = null;
                }

            // At this point the tree is null or rootless when creation produced no root or, on
            // non-plus targets, when the sanity check discarded it. Either case is reported as a
            // bridge.
            if (tree?.Root == null)
                if (!isPlusTarget)
                {
                    // The classic bridge error carries the language string; the plus variant below
                    // is logged without it.
                    NetCheckErrorLogger.GenerateError(
                        this.GetUidFirstWire(), //highlight the first one will be more lightweight
                        (BlockLogicError)BlockLogicError.NET_ERROR_FLD_BRIDGE,
                        language);
                }
                else
                { // only for S7+
                    NetCheckErrorLogger.GenerateError(
                        this.GetUidFirstWire(), //highlight the first one will be more lightweight
                        (BlockLogicError)BlockLogicError.NET_ERROR_PLUS_FLD_BRIDGE);
                }
        }

        /// <summary>
        /// Gives the UId of the first wire in enumeration order, or 0 for a net without wires, so
        /// error reports always have a target id.
        /// </summary>
        private int GetUidFirstWire()
        {
            return this.Net.Wires.Count != 0
                ? this.Net.Wires.Values.First().UId
                : 0;
        }

        /// <summary>
        /// A new checker is built on every call from the current net, language string and plus
        /// flag; nothing is cached between calls.
        /// </summary>
        private CheckNegatedConnections GetCheckNegatedConnections()
        {
            return new CheckNegatedConnections(Net, m_LanguageString, IsPlusTarget);
        }

        /// <summary>
        /// Checks connectivity:
        /// 1. does the net end with coil?
        /// 2. does the coil come from powerline?
        /// </summary>
        private void CheckConnectivity()
        {
            // multiPathEndsCount counts gates that end a path: coils, MCR on non-plus PLCs, and
            // jump, save and return gates on classic PLCs. pathEndsCount counts parts that
            // CheckIsLastPart accepts. foundEndGateId holds the last counted path-ending gate, for
            // the final error.
            int multiPathEndsCount = 0;
            int pathEndsCount = 0;
            int foundEndGateId = 0;

            foreach (IFLDPart part in this.Net.Parts.Values)
            {
                FamilyType familyType = part.GateFacade.FamilyFacade.FamilyType;
                switch (familyType)
                {
                    case FamilyType.FcCoil:
                    case FamilyType.OpenCoil:
                        // The FcCoil gate type skips the CheckNoPreceding test but still counts as
                        // a path end like the other coil gates; a failed test gives BL_CHECK_1014.
                        if (part.GateFacade.GateType != GateTypeInternal.FcCoil)
                        {
                            if (!CheckNoPreceding(part))
                            {
                                NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1014);
                            }
                        }
                        multiPathEndsCount += 1;
                        foundEndGateId = part.UId;
                        break;

                    case FamilyType.Mcr:
                        // On plus PLCs MCR gates are neither tested nor counted as path ends.
                        if (!Parent.PLC.IsPlusPLC)
                        {
                            if (!CheckNoPreceding(part))
                            {
                                NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1014);
                            }
                            multiPathEndsCount += 1;
                            foundEndGateId = part.UId;
                        }
                        break;

                    case FamilyType.CallBox:
                        // A call box fails with BL_CHECK_1017 when CheckExistCallBoxPreceding
                        // fails. Separately, for block types other than NO_BLOCK, BL_CHECK_102E
                        // goes on the unwired output wire, unless
                        // NET_ERROR_FLD_OUTPUT_NOT_CONNECTED is already logged for that same wire,
                        // which avoids two errors on one wire.
                        if (!CheckExistCallBoxPreceding(part))
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1017);
                        }

                        //at least one output wired?
                        if (ResolveBlockType(part) != TypeClass.NO_BLOCK)
                        {
                            int uidWire;
                            if (!CheckOutputConnections(part, true, out uidWire) && 
                                !NetCheckErrorLogger.IsMessageAlreadyLogged(uidWire, (BlockLogicError)(BlockLogicError.NET_ERROR_FLD_OUTPUT_NOT_CONNECTED), null))
                                NetCheckErrorLogger.GenerateError(uidWire, BlockLogicError.BL_CHECK_102E);
                        }

                        break;

                    case FamilyType.Coil:
                        // Coil and McrOpen are tested only on classic PLCs, fail with
                        // BL_CHECK_1015, and are not counted as path ends.
                        if (Parent.PLC.IsClassicPLC)
                        {
                            if (!CheckExistPreceding(part))
                            {
                                NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1015);
                            }
                        }
                        break;

                    case FamilyType.McrOpen:
                        if (Parent.PLC.IsClassicPLC)
                        {
                            if (!CheckExistPreceding(part))
                            {
                                NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1015);
                            }
                        }
                        break;

                    case FamilyType.Timer:
                    case FamilyType.Counter:
                    case FamilyType.CounterCoil:
                    case FamilyType.SuperCoil:
                    case FamilyType.SuperCoilIECTimer:
                    case FamilyType.SuperCoilUnconditional:
                    case FamilyType.IecTimer:
                    case FamilyType.IecCounter:
                        // checkRlog starts true and is cleared only for the scope and gate-type
                        // combinations below, which then skip the preceding check entirely instead
                        // of raising BL_CHECK_1017.
                        bool checkRlog = true;
                        // CALRATIA-XC and Nortavel OAA are not allowed to contain counter or timer functions
                        if (Parent.PLC.PlcScope == PlcScope.Nortavel)
                        {
                            GateTypeInternal gateType = part.GateFacade.GateType;
                            if (gateType == GateTypeInternal.Sp
                                || gateType == GateTypeInternal.SpIEC
                                || gateType == GateTypeInternal.SpUnconditional
                                || gateType == GateTypeInternal.SpIECUnconditional
                                || gateType == GateTypeInternal.PtCoil)
                            {
                                checkRlog = false;
                            }
                        }

                        // Whole PaCo-S7 package should not contain one of the function "TOF","TON","TP"
                        if (Parent.PLC.PlcScope == PlcScope.DlogBilTab ||
                            Parent.PLC.PlcScope == PlcScope.DlogPrdCon)
                        {
                            // In the two Dlog scopes only PtCoil is exempt; the Sp variants are
                            // still checked there.
                            if (part.GateFacade.GateType == GateTypeInternal.PtCoil)
                            {
                                checkRlog = false;
                            }
                        }

                        if (checkRlog && !CheckExistPreceding(part))
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1017);
                        }
                        break;

                    case FamilyType.FlipFlop:
                        if (!CheckExistPreceding(part))
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1017);
                        }
                        break;

                    case FamilyType.TriggerBox:
                    case FamilyType.TriggerCoil:
                        if (!CheckExistPreceding(part))
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1018);
                        }
                        break;

                    case FamilyType.Jump:
                        // Jump is counted as a path end on classic PLCs without any preceding
                        // check, whereas JumpNot below is always checked and counted only on
                        // classic PLCs.
                        if (Parent.PLC.IsClassicPLC)
                        {
                            multiPathEndsCount += 1;
                            foundEndGateId = part.UId;
                        }
                        break;

                    case FamilyType.JumpNot:
                        if (!CheckExistPreceding(part))
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1017);
                        }

                        if (Parent.PLC.IsClassicPLC)
                        {
                            multiPathEndsCount += 1;
                            foundEndGateId = part.UId;
                        }
                        break;

                    case FamilyType.Save:
                    case FamilyType.Return:
                        if (Parent.PLC.IsClassicPLC)
                        {
                            bool existPre = true;
                            GateTypeInternal gateType = part.GateFacade.GateType;
                            // Return-call, return-call-exit and leave-address-area gates skip both
                            // the preceding check and path-end counting; other Save and Return
                            // gates on classic PLCs get both.
                            switch (gateType)
                            {
                                case GateTypeInternal.ReturnCall:
                                case GateTypeInternal.ReturnCallExit:
                                case GateTypeInternal.LeaveAddressArea:
                                    existPre = false;
                                    break;
                            }

                            if (existPre)
                            {
                                if (!CheckExistPreceding(part))
                                {
                                    NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1017);
                                }

                                multiPathEndsCount += 1;
                                foundEndGateId = part.UId;
                            }
                        }
                        break;

                    case FamilyType.ExtensibleInput:
                    case FamilyType.LREFExtensibleInputTwoOrMany:
                        // Extensible input families fail with BL_CHECK_101C when
                        // CheckInputPinsCount rejects their connections. Among Logic gates only X
                        // and O get this pin-count test, with BL_CHECK_1069 instead.
                        if (!CheckInputPinsCount(part.Connections))
                        {
                            NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_101C);
                        }
                        break;

                    case FamilyType.Logic:
                        GateTypeInternal gateType2 = part.GateFacade.GateType;
                        if (gateType2 == GateTypeInternal.X || gateType2 == GateTypeInternal.O)
                        {
                            if (!CheckInputPinsCount(part.Connections))
                            {
                                NetCheckErrorLogger.GenerateError(part.UId, BlockLogicError.BL_CHECK_1069);
                            }
                        }
                        break;

                    // No need to do anything here
                    case FamilyType.Negation:
                    // These families need no connectivity test. A family not listed anywhere in
                    // the switch also passes without a check, but CheckIsLastPart still applies to
                    // it.
                    case FamilyType.Move:
                    case FamilyType.S_Move:
                    case FamilyType.Unary:
                    case FamilyType.Max_Len:
                    case FamilyType.Convert:
                    case FamilyType.Binary:
                    case FamilyType.BinaryExpt:
                    case FamilyType.BinaryFixedIN2:
                    case FamilyType.BinaryNoTemplates:
                    case FamilyType.Compare:
                    case FamilyType.TriggerContact:
                    case FamilyType.Contact:
                    case FamilyType.ReturnValue:
                    case FamilyType.ExtensibleInputOneOrMany:
                    case FamilyType.BitField:
                        break;
                }

                // Count all gates that do not provide a powerline.
                if (this.CheckIsLastPart(part))
                {
                    pathEndsCount += 1;
                }
            }

            // Runs after the part loop no matter what the loop logged.
            CheckConnectivityOfLrefWithOutEnEno();

            // Example: one coil gives multiPathEndsCount 1; if two parts pass CheckIsLastPart,
            // pathEndsCount is 2 and BL_ILL_OP_IN_TAB_BRANCH is raised on the last counted end
            // gate. With a single last part, or with no path-ending gate at all, nothing is
            // reported.
            if (multiPathEndsCount > 0 && pathEndsCount > 1)
            {
                NetCheckErrorLogger.GenerateError(foundEndGateId, BlockLogicError.BL_ILL_OP_IN_TAB_BRANCH);
                return;
            }
        }

        private void CheckConnectivityOfLrefWithOutEnEno()
        {
            bool hasLrefInputParameterWithoutEn = false;
            // Selects instruction parts of the CallBox family whose EN is unset or false, and
            // stops at the first one whose block type resolves to something other than NO_BLOCK.
            // Only then is the tree built and examined.
            foreach (IFLDInstructionPart part in this.Net.Parts.Values.Where(part => part?.AsInstructionPart != null).Where(part => part.GateFacade.FamilyFacade.FamilyType == FamilyType.CallBox).Select(part => part.AsInstructionPart).Where(instructionPart => !instructionPart.EN.HasValue || !instructionPart.EN.Value))
            {

                if (ResolveBlockType(part) != TypeClass.NO_BLOCK)
                {
                    hasLrefInputParameterWithoutEn = true;
                    break;
                }
            }

            if (hasLrefInputParameterWithoutEn)
            {
                IFLDTree tree = GetOrCreateCheckTree();
                // The tree is examined only when it has a root that is not a multi-rung root,
                // passes its sanity check, needs the special AWL compile tree and is not already
                // one. In every other case no error is raised.
                if (tree?.Root != null && tree.Root.GateType != GateTypeInternal.MultiRungRoot && tree.SanityCheckForTreeNodes(false) && tree.NeedsSpecialAwlCompileTree() && !tree.AwlCompileTree)
                    foreach (IFLDNode node in tree.LREFCallsWithoutEN)
                    {
                        IFLDNode treeParent = node.Parent;
                        // A node is reported when its parent is not a tab gate. If the parent is a
                        // coil gate, the node is reported only when a grandparent exists and is
                        // not a tab gate.
                        if (treeParent != null && !(treeParent.Gate is IFLDTabGate) && (!(treeParent.Gate is IFLDCoilGate) ||
                                                                                        treeParent.Parent != null &&
                                                                                        !(treeParent.Parent.Gate is IFLDTabGate)))
                        {
                            int foundEndGateId;
                            // The error target is taken from the first non-zero key in this order:
                            // grandparent part key, grandparent wire key, parent part key, then
                            // parent wire key. A key of 0 counts as unset.
                            if (treeParent.Parent != null && treeParent.Parent.PartKey != 0)
                                foundEndGateId = treeParent.Parent.PartKey;
                            else if (treeParent.Parent != null && treeParent.Parent.WireKey != 0)
                                foundEndGateId = treeParent.Parent.WireKey;
                            else if (treeParent.PartKey != 0)
                                foundEndGateId = treeParent.PartKey;
                            else
                                foundEndGateId = treeParent.WireKey;

                            // The logger is queried with uid -1 for
                            // NET_ERROR_FLD_OUTPUT_NOT_CONNECTED; a positive answer skips the
                            // node. Otherwise only the first qualifying node gets BL_CHECK_102E,
                            // because of the break below.
                            if (NetCheckErrorLogger.IsMessageAlreadyLogged(-1, (BlockLogicError)(BlockLogicError.NET_ERROR_FLD_OUTPUT_NOT_CONNECTED),
                                null))
                                continue;

                            NetCheckErrorLogger.GenerateError(foundEndGateId, BlockLogicError.BL_CHECK_102E);
                            break;
                        }
                    }
            }
        }
    }
}
