/*
 * Runs structural checks on a function block diagram network. Some checks return a verdict and an
 * error uid to the caller, such as the output-connection, last-part, preceding-part and input-pin
 * checks. Others log errors themselves: the midline-coil check writes directly to
 * NetCheckErrorLogger. The jump and OR-branch negation checks each run only when the log is still
 * free of errors, and both get their tree from GetOrCreateCheckTree. The explicit interface
 * members at the end forward pin-type queries to the class's own methods, so the pin-type logic
 * can call back into this net check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.Types;
using Siemens.Welrator.PlcLanguages.TracerInfo;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal partial class FldNetCheck : NetCheckBase,
        FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNetCheck,
        PossiblePinTypes.INetCheckForFLDPossiblePinTypes,
        PossiblePinTypes.IForPossiblePinTypeBase
    {
        /// <summary>
        /// Returns true and uidError 0 when the part's outputs are acceptable; otherwise returns
        /// false with the uid of the offending part or wire. Only the first output connection that
        /// passes the filter is judged, because every branch inside the if either returns or breaks
        /// out of the loop.
        /// </summary>
        private bool CheckOutputConnections(FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part, bool isCoilAfterAllowed, out int uidError)
        {
            uidError = 0;

            foreach (FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection connection in part.AccessHelper.GetConnections())
            {
                // The loop skips unwired pins, input pins and the enable output, and any
                // connection whose wire connections fail CheckConnections with these flags.
                if (null != connection.Pin && null != connection.Wire
                    && PinDirection.Out == connection.Pin.Dir
                    && PinNames.EnableOutput != connection.UId.Name
                    && CheckConnections(connection.Wire.Connections, true, false))
                {
                    if (part is FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDInstructionPart instructionPart)
                    {
                        // GetValueOrDefault treats an unset EN or ENO as false. An instruction
                        // with neither flag set, ENO not disabled and an output wire fanning out
                        // to more than two endpoints is reported at the instruction itself.
                        if (false == instructionPart.EN.GetValueOrDefault())
                        {
                            if (false == instructionPart.ENO.GetValueOrDefault() && false == instructionPart.DisableENO && connection.Wire.Connections.Count > 2)
                            {
                                uidError = instructionPart.UId;
                                return false;
                            }
                        }
                    }

                    // This is the first part on the same wire that is attached through an input
                    // pin, or null when the wire has no such part.
                    FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part1 =
                        GetPartFromConnection(connection.Wire.Connections, PinDirection.In);

                    // A negated output is reported on the wire uid rather than on a part.
                    if (connection.Negated)
                    {
                        uidError = connection.Wire.UId;
                        return false;
                    }

                    // A single coil may follow the part. Its own outputs are then checked with
                    // coils disallowed, so a second coil in a chain fails. Example: part → coil A
                    // → coil B. The recursion on A finds B, which is a coil but not allowed, so
                    // uidError becomes B's uid and false propagates up.
                    if (isCoilAfterAllowed && null != part1 &&
                        GateTypeInternal.Coil == part1.GateFacade.GateType)
                    {
                        if (CheckOutputConnections(part1, false, out uidError))
                        {
                            break;
                        }

                        return false;
                    }

                    // No input-side consumer means the wire ends here, which is accepted.
                    if (null == part1)
                    {
                        break;
                    }

                    uidError = part1.UId;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when some EN, ENO or flip-flop ENO pin is unwired, checked in order and stopping at
        /// the first such pin. It is also true when the part has none of these pins and is not a
        /// flip-flop. A flip-flop without such pins, or any part whose enable pins are all wired,
        /// yields false.
        /// </summary>
        private bool CheckIsLastPart(FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart p)
        {
            bool res = false;
            bool bEnOrEno = false;
            foreach (FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection conn in p.AccessHelper.GetConnections())
            {
                if (null != conn.Pin)
                {
                    if (PinNames.EnableInput == conn.Pin.UId.Name || PinNames.EnableOutput == conn.Pin.UId.Name
                        || PinNames.FlipFlopEnableOutput == conn.Pin.UId.Name)
                    {
                        bEnOrEno = true;
                        if (null == conn.Wire)
                        {
                            res = true;
                            break;
                        }
                    }
                }
            }

            if (false == bEnOrEno && p.GateFacade.FamilyFacade.FamilyType != FamilyType.FlipFlop)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// True only for a net of at most one part that has an unwired pin, or a wire with a single
        /// endpoint. Example: one part with a dangling input gives true, but the same part in a
        /// three-part net gives false. A part with no connections gives false.
        /// </summary>
        private bool CheckNoPreceding(FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart p)
        {
            bool result = false;
            foreach (FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection conn in p.AccessHelper.GetConnections())
            {
                if (null == conn.Wire)
                {
                    result = true;
                    break;
                }

                if (1 == conn.Wire.AccessHelper.ConnectionCount)
                {
                    result = true;
                    break;
                }
            }

            if (result && 1 < Net.Parts.Count)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Fails when a mandatory pin is unwired, any wire has a single endpoint, or any wire is
        /// the powerline. Unwired optional pins are skipped, but a wired optional pin is still
        /// checked for the last two conditions.
        /// </summary>
        private bool CheckExistPreceding(FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart p)
        {
            bool result = true;

            // These four coil gate types pass without examining their connections.
            if (GateTypeInternal.SvCoil == p.GateFacade.GateType ||
                GateTypeInternal.IlCoil == p.GateFacade.GateType ||
                GateTypeInternal.TrCoil == p.GateFacade.GateType ||
                GateTypeInternal.WCoil == p.GateFacade.GateType)
            {
                return true;
            }

            foreach (FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection conn in p.AccessHelper.GetConnections())
            {
                if (null == conn.Wire)
                {
                    if (conn.Optional)
                    {
                        continue;
                    }

                    result = false;
                    break;
                }

                if (1 == conn.Wire.AccessHelper.ConnectionCount)
                {
                    result = false;
                    break;
                }

                if (conn.Wire.Powerline)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Only the first entry of the Connections dictionary's enumeration is inspected. A null or
        /// empty dictionary yields false.
        /// </summary>
        private bool CheckExistCallBoxPreceding(FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart p)
        {
            if (null == p.Connections)
            {
                return false;
            }

            var connection = p.Connections.Values.FirstOrDefault();

            if (null == connection)
            {
                return false;
            }

            if (null == connection.Wire)
            {
                // An unwired first pin is still accepted when it is optional, a display entry, the
                // enable output, or belongs to a polymorphic call box gate.
                if (!connection.Optional
                    && PinNames.UpperDisplayInputEntry != connection.Pin.UId.Name
                    && PinNames.LowerDisplayInputEntry != connection.Pin.UId.Name
                    && PinNames.EnableOutput != connection.Pin.UId.Name
                    && GateTypeInternal.PolymorphicCallBoxGate != connection.Part.GateFacade.GateType)
                {
                    return false;
                }
            }
            else
            {
                // A wire to the powerline rejects the pin unless it is optional.
                if (connection.Wire.Powerline && !connection.Optional)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when more than one connection uses the pin named Input. An empty dictionary or a
        /// single Input pin gives false.
        /// </summary>
        private bool CheckInputPinsCount(IDictionary<FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId, FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection> conn)
        {
            bool res = false;
            int count = 0;
            foreach (FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection connection in conn.Values)
            {
                if (PinNames.Input == connection.Pin.UId.Name)
                {
                    count++;
                }
            }

            if (count > 1)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Runs only for references with an operand whose ident is an interface access with no
        /// AccessObjects. The part examined is the first one attached to the reference wire through
        /// an InOut pin, and an error is logged on the reference uid when that part is a fully
        /// wired coil.
        /// </summary>
        private void CheckMidlineCoil()
        {
            foreach (FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference reference in Net.References.Values)
            {
                if (null != reference.Operand)
                {
                    if (reference.Ident is IInterfaceAccess simaticOperandInterfaceAccess)
                    {
                        if (null == simaticOperandInterfaceAccess.AccessObjects)
                        {
                            FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart leftPart = GetPartFromConnection(reference.Wire.Connections, PinDirection.InOut);

                            if (!CheckPartForMidlineCoil(leftPart))
                            {
                                NetCheckErrorLogger.GenerateError(reference.UId, BlockLogicError.MidLineCoil);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans in list order and returns the part of the first part connection whose pin has the
        /// requested direction. Entries that are not part connections are skipped, and the result
        /// is null when nothing matches, including for an empty list.
        /// </summary>
        private FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart GetPartFromConnection(FLDiagram.DOL.TypedLists.IFLDList<FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWireConnection> conn, PinDirection pinDir)
        {
            FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart result = null;
            for (int i = 0; i < conn.Count; i++)
            {
                if (conn[i].AsPartConnection != null && conn[i].AsPartConnection.Pin.Dir == pinDir)
                {
                    result = conn[i].AsPartConnection.Part;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Only a coil can fail, and it fails when every one of its connections has a wire. A null
        /// part, a non-coil, or a coil with at least one unwired pin passes. A coil with no
        /// connections at all also fails, since the flag stays true.
        /// </summary>
        private bool CheckPartForMidlineCoil(FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart p)
        {
            bool result = true;

            if (null == p)
            {
                return result;
            }

            if (GateTypeInternal.Coil != p.GateFacade.GateType)
            {
                return result;
            }

            bool bOnlyCoilCo = true;

            foreach (FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection conn in p.AccessHelper.GetConnections())
            {
                if (null == conn.Wire)
                {
                    bOnlyCoilCo = false;
                    break;
                }
            }

            if (bOnlyCoilCo)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Skipped when earlier checks already logged errors, so a jump is validated only on a net
        /// without other errors.
        /// </summary>
        private void CheckJumps()
        {
            if (NetCheckErrorLogger.ErrorLogContainsError())
            {
                return;
            }

            CheckJumpInTree jumpInTreeChecker = new CheckJumpInTree();

            // The check tree is requested only when the net actually contains a jump. A null tree
            // logs nothing.
            if (jumpInTreeChecker.ContainsJump(Net))
            {
                FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDTree checkTree = GetOrCreateCheckTree();
                int uidError;
                if (checkTree != null && !jumpInTreeChecker.CheckIsJumpInTreeValid(checkTree, out uidError))
                {
                    NetCheckErrorLogger.GenerateError(uidError, BlockLogicError.JumpOverParallelBranchmarks);
                }
            }
        }

        /// <summary>
        /// Also skipped after earlier errors. A true result from the checker means a negation was
        /// found inside an OR branch, and its uid is logged.
        /// </summary>
        private void CheckNegationInOrBranch()
        {
            if (NetCheckErrorLogger.ErrorLogContainsError())
            {
                return;
            }

            FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDTree checkTree = GetOrCreateCheckTree();
            CheckOrBranchContainsNegation checkNegationInOrBranch = new CheckOrBranchContainsNegation();

            if (checkTree != null && checkNegationInOrBranch.CheckNegationInOrBranch(checkTree, out int uidError))
            {
                NetCheckErrorLogger.GenerateError(uidError, BlockLogicError.NegationInOrBranch);
            }
        }

        /// <summary>
        /// Returns the first location of the ident that matches both the element uid and the net
        /// id. An unknown refId, or no matching location, gives the type's default value.
        /// </summary>
        private CrossRefLocation GetXRefOfIdent(int refId, int uid, int compileUnitUid)
        {
            var ident = IdentManager.Get(refId);

            if (null != ident)
            {
                foreach (var xRef in ident.Locations)
                {
                    if (xRef.UId == uid && xRef.NetId == compileUnitUid)
                    {
                        return xRef;
                    }
                }
            }

            return default;
        }

        private bool IsProgrammingLanguageGRAPH()
        {
            // Parent must be castable to IBlockBase, otherwise the cast throws. The language is
            // accepted either as GRAPH or as the raw numeric value 310.
            return (((IBlockBase)Parent).Language == ProgrammingLanguage.GRAPH || (int)((IBlockBase)Parent).Language == 310);
        }

        /// <summary>
        /// First uses the expected type from the pin-type result. Failing that, a move with
        /// reference ids under either MoveParameterPlusPlus rule takes its type from the move
        /// destination. Otherwise the enum value 0 is returned.
        /// </summary>
        private TypeClass GetExpectedDatatypeFromFormalSide(FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part, FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection connection, FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference reference)
        {
            FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes.IPossiblePinTypesResult possibleTypes =
                GetPinType(part.Gate, part, connection.Pin, connection.UId, reference.UId);

            if (TypeClass.TypeUndefined != possibleTypes.ExpectedType)
            {
                return possibleTypes.ExpectedType;
            }

            if (0 != possibleTypes.RefIdsMove.Length)
            {
                if (GateCheckExceptionRule.MoveParameterPlusPlus == possibleTypes.GateException
                    || GateCheckExceptionRule.MoveParameterPlusPlus_UDT == possibleTypes.GateException)
                {
                    return GetDestTypeFromMove(part, possibleTypes.GateException);
                }
            }

            return 0;
        }

        /// <inheritdoc />
        protected override bool IecTypecheckInFLG
        {
            // Reads and writes the backing field directly, with no validation.
            get { return m_IecTypecheckInFLG; }
            set { m_IecTypecheckInFLG = value; }
        }

        /// <inheritdoc />
        string PossiblePinTypes.INetCheckForFLDPossiblePinTypes.GetPinName(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part,
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPinInstance pin,
            TypeClass blockType)
        {
            // The blockType argument is ignored, and the name comes from the part and pin alone.
            return GetPinName(part, pin);
        }

        /// <inheritdoc />
        TypeClass PossiblePinTypes.INetCheckForFLDPossiblePinTypes.ResolveBlockType(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part)
        {
            // Forwards unchanged to the class's own ResolveBlockType.
            return ResolveBlockType(part);
        }

        /// <inheritdoc />
        IMemberContainer PossiblePinTypes.INetCheckForFLDPossiblePinTypes.GetUDTStructTypeInfoFromIdent(IIdent ident, bool isPlusTarget)
        {
            // Forwards ident and isPlusTarget unchanged.
            return GetUDTStructTypeInfoFromIdent(ident, isPlusTarget);
        }

        /// <inheritdoc />
        bool PossiblePinTypes.INetCheckForFLDPossiblePinTypes.CheckOperand(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference r,
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part,
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPinInstance pin,
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId fldConnectionUId)
        {
            // Forwards to the class's CheckOperand with the same four arguments.
            return CheckOperand(r, part, pin, fldConnectionUId);
        }

        /// <inheritdoc />
        bool PossiblePinTypes.INetCheckForFLDPossiblePinTypes.CheckArrayDimensionsOnMove(IMemberContainer identNavItem, GateCheckExceptionRule gateException)
        {
            // Delegates to SyntaxChecker rather than to a member of this class.
            return SyntaxChecker.CheckArrayDimensionsOnMove(identNavItem, gateException);
        }

        /// <inheritdoc />
        IDisposable PossiblePinTypes.INetCheckForFLDPossiblePinTypes.RecheckMasterIdentWithoutErrorMessage()
        {
            // Returns the disposable from the class's own method as is, so the interface caller
            // gets the same object.
            return RecheckMasterIdentWithoutErrorMessage();
        }
    }
}
