/*
 * Converts a ladder-style network held in an IFLDNet into function-block-style boolean logic,
 * editing the net in place. The public entry LADIecToFBDIec first detaches every part fed by the
 * powerline wire. It then collects the first contact of each series chain and every negation part.
 * Each chain is rebuilt into one multi-input part of gate type A, and each negation is folded into
 * neighbouring negation flags or into a one-input A part. Edits go through NetBuilder,
 * UpdateConnection, ToggleNegated and the wire and part builders, and each rebuild step reports to
 * the net's debug information creator when it supports IDebugInformationLangConvInsideFBD. Chains
 * are rebuilt before negations, and a false result from any step stops the conversion and is
 * passed to the caller.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.AForLAD;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using static Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.NumberedPinID;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADIecToFBDIec
{
    /// <summary>
    /// Works only on the net handed to the constructor and edits it in place; apart from the
    /// checker field it keeps no state between calls.
    /// </summary>
    internal class LADIecToFBDIecLanguageConvert : LangConvertBase
    {
        /// <summary>
        /// Used only by IsFirstContact, to tell whether a wire's first connection is the out of a
        /// contact under IEC wiring.
        /// </summary>
        private readonly CheckAForLAD m_CheckTreeForKop = new CheckAForLAD();
        // The pin through which a contact-like part (compare, trigger contact, range ...) hangs in the
        // series chain; the FBD to LAD conversion hooks such parts into the chain through the same pin.
        private const PinNames cPidForce = PinNames.StdPx;
        // The line-out of a contact or other part in the chain: the wire the debug information steps of this
        // conversion (RebuildAnd_Start, RebuildAnd_InTheRemoveContactLoop, HangOut_DefaultFamily_...) take as the part's out.
        private const PinNames cPidENOOut = PinNames.LineOut;
        // The connection through which the RLO comes into a part: its top connection, the pin the prewiring
        // information (NetObjectBasedStrategy) reads as a contact's "connection to the rlo left" and a negation's input.
        private const PinNames cPidConRlo = PinNames.TopConnection;
        #region LADIecToFBDIec
        /// <summary>
        /// Only passes the net to the base; nothing is converted until LADIecToFBDIec is called.
        /// </summary>
        public LADIecToFBDIecLanguageConvert(IFLDNet net) : base(net)
        {
        }

        /// Make sure the FLD was parsed as contacts and reset.
        /// Powerline rail is deleted, transfer all operands to new and's or not's and delete contacts.
        private bool DeleteContactsAndTransferOperands(IFLDWire wire)
        {
            // A null wire gives false, which the caller treats as a failed conversion.
            if (wire == null)
                return false;

            var result = true;

            IFLDPartConnection partConnection = null;
            // Iterates over a copy because HangOut detaches connections and deletes parts, which
            // changes the wire's connection list during the loop.
            foreach (var conn in wire.AccessHelper.GetConnections().ToList())
            {
                partConnection = conn as IFLDPartConnection;

                if (partConnection?.Part != null)
                {
                    var part = partConnection.Part;
                    // A part of gate type Not on the powerline stops the transfer and yields
                    // false; parts handled earlier in the loop stay changed.
                    if (part.GateFacade.GateType == GateTypeInternal.Not)
                    {
                        result = false;
                        break;
                    }

                    // Detaches the part from the powerline; a Contact entered through its line-in
                    // is removed as a whole rather than just unplugged.
                    HangOut(partConnection);
                    IFLDPartConnection lineIn;
                    // A new temporary reference is wired in only when the connection was left
                    // detached by HangOut, is the part's line-in, is not the StdPx pin, and the
                    // gate is none of the DB, DI and MCR types listed, so that input still has a
                    // source once the powerline is gone.
                    if (partConnection.Wire == null
                        && part.AccessHelper.TryGetLineInConnection(out lineIn) && lineIn == partConnection // if connection is not in the line in pinlist there are errors in some special conditions
                        && partConnection.UId.Name != cPidForce

                        && part.GateFacade.GateType != GateTypeInternal.OpenDB
                        && part.GateFacade.GateType != GateTypeInternal.OpenDI
                        && part.GateFacade.GateType != GateTypeInternal.McrClose
                        && part.GateFacade.GateType != GateTypeInternal.Mcra
                        && part.GateFacade.GateType != GateTypeInternal.Mcrd
                        )
                    {
                        partConnection.ConnectionBuilder.AddReferenceAndWireToConnection(WireDirection.InformationFlowFromReferenceToWireToConnection, ElementLayer.Temporary);
                    }
                }
                else
                    throw new NetElement.WireException("Error Delete contact");

                if (result == false)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Each DI_ helper forwards one rebuild step to the net's debug information creator when it
        /// implements IDebugInformationLangConvInsideFBD and returns that result; with any other
        /// creator it returns true. A false result does not halt the calling step but makes that
        /// step report false.
        /// </summary>
        private Boolean DI_RebuildAnd_Start(IFLDPart start)
        {
            bool result = true;
            if (Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
            {
                result = ((IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).RebuildAnd_Start(start);
            }
            return result;
        }

        private Boolean DI_RebuildAnd_InTheRemoveContactLoop(IFLDPart rightPart)
        {
            bool result = true;
            if (Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
            {
                result = ((IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).RebuildAnd_InTheRemoveContactLoop(rightPart);
            }
            return result;
        }

        private Boolean DI_RebuildAnd_AfterCreationOfNewANDObject(IFLDPart newAndPart)
        {
            bool result = true;
            if (Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
            {
                result = (((IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).RebuildAnd_AfterCreationOfNewANDObject(newAndPart));
            }
            return result;
        }

        private Boolean DI_RebuildAnd_InsideTheConnectInputsOfNewANDLoop(IFLDPart newAndPart, IFLDWire outWire)
        {
            bool result = true;
            if (Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
            {
                result = ((IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).RebuildAnd_InsideTheConnectInputsOfNewANDLoop(newAndPart, outWire);
            }
            return result;
        }

        private Boolean DI_RebuildAnd_UpdatePinOne(IFLDPart newAndPart)
        {
            bool result = true;
            if (Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
            {
                result = (((IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).RebuildAnd_UpdatePinOne(newAndPart));
            }
            return result;
        }

        /// <summary>
        /// Check whether connection is in pin of contact.
        /// </summary>
        private bool IsInOfContact(IFLDPartConnection connection)
        {
            // A null connection throws rather than returning false.
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            } 

            // Only parts that can act as contacts are checked; for those, the connection counts
            // when its UId equals the line-in pin's UId, and a part without a line-in pin never
            // matches.
            if (connection.Part.GateFacade.CanUseAsContact())
            {
                return Object.Equals(connection.UId, connection.Part.GateFacade.GetLineInPin()?.UId);
            }
            return false;
        }

        /// <summary>
        /// Check whether second connection of wire is an in connection to a contact.
        /// </summary>
        private bool IsInOfContact(IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // True only for a plain series link: exactly two connections, the second a part
            // connection on a contact's line-in. A wire joining an out to one contact gives true,
            // while a branch wire with three connections gives false even if one end is a contact.
            var right = wire.AccessHelper.ConnectionCount > 1 ? wire.Connections[1].AsPartConnection : null;
            return right != null && wire.AccessHelper.ConnectionCount == 2 && IsInOfContact(right);
        }

        /// <summary>
        /// Rebuilds and connection from part to and. Negated connections
        /// are regarded including special cases as the case of negated
        /// and connection.
        /// </summary>
        private bool RebuildAnd(IFLDPart start)
        {
            // Walks the series chain from start through out wires that lead into contacts and
            // queues the wires whose second connection becomes an operand. It then creates one
            // part of gate type A with an input per queued wire, plus one for an incoming left
            // wire, rewires the operands and the chain's end onto it, and deletes the chain's
            // contacts. The result is false only when a debug information step fails.
            bool result = true;

            IFLDPart right = null;

            // Objects to delete in the end
            IList<IFLDWire> wiresToDelete = TypedVector<IFLDWire>.Create();
            IList<IFLDPart> partsToDelete = TypedVector<IFLDPart>.Create();
            IList<IFLDWire> emptyWiresToDelete = TypedVector<IFLDWire>.Create();


            bool isContact = start.GateFacade.GateType == GateTypeInternal.Contact;

            int wireIndex = 1;      //wire position of connection increases by one because of new connections from left side above
            int addWireCount = 0;   //number of wires befor the start element
            IFLDPartConnection leftConnectionToUpdate = null;

            IFLDWire leftWireToUpdate;

            start.AccessHelper.TryGetWire((start.GateFacade.GetLineInPin() != null ? start.GateFacade.GetLineInPin().UId : null), out leftWireToUpdate);
            if (leftWireToUpdate != null)
            {
                // Index gives the position of start's line-in connection on its left wire; that
                // slot is later handed to In1 of the new part.
                wireIndex = Index(leftWireToUpdate, start, (start.GateFacade.GetLineInPin() != null ? start.GateFacade.GetLineInPin().UId : null));

                leftConnectionToUpdate = leftWireToUpdate.Connections[wireIndex] as IFLDPartConnection;

                addWireCount = 1;       //before the start element is one wire more
            }
            // The negation flag is read now, before the left connection is replaced, and reapplied
            // to In1 at the end.
            bool negateNewAndConnectionLeft = leftConnectionToUpdate != null && leftConnectionToUpdate.Negated;

            if (!DI_RebuildAnd_Start(start))
                result = false;

            IFLDWire right_wire;
            start.AccessHelper.TryGetWire(cPidOut, out right_wire);
            // A Contact start is removed and its LineOut wire supplies an operand. Any other start
            // only loses its line-in connection and stays in the net, and its out wire becomes an
            // operand when it feeds a contact.
            if (isContact)
            {
                partsToDelete.Add(start);
                wiresToDelete.Add(start.AccessHelper.GetWire(cPidENOOut));
            }
            else
            {
                start.SetConnection((start.GateFacade.GetLineInPin() != null ? start.GateFacade.GetLineInPin().UId : null), null);

                if (IsInOfContact(right_wire))
                    wiresToDelete.Add(right_wire);
            }

            // Each pass moves one part to the right; the walk ends at the first out wire that
            // branches, has no consumer, or feeds something other than a contact's line-in.
            while (right_wire != null && IsInOfContact(right_wire))
            {
                if (isContact)
                    emptyWiresToDelete.Add(right_wire);

                right = right_wire.Connections[1].AsPartConnection.Part;
                isContact = right.GateFacade.GateType == GateTypeInternal.Contact;

                right.AccessHelper.TryGetWire(cPidOut, out right_wire);
                // A part without an out wire gets a fresh one, so right_wire always holds the
                // chain's current end.
                if (right_wire == null)
                {
                    right_wire = NetBuilder.CreateWire();
                    right_wire.AddPart(right, cPidOut);
                }

                if (isContact)
                {
                    right.AccessHelper.TryGetWire(cPidENOOut, out IFLDWire conWire);
                    if (conWire != null)
                        wiresToDelete.Add(conWire);

                    partsToDelete.Add(right);
                }
                else
                {
                    right.SetConnection((right.GateFacade.GetLineInPin() != null ? right.GateFacade.GetLineInPin().UId : null), null);
                    if (IsInOfContact(right_wire))
                        wiresToDelete.Add(right_wire);
                }

                if (!DI_RebuildAnd_InTheRemoveContactLoop(right))
                    result = false;
            }

            IFLDWire leftWire = null;
            // When the chain ends in a non-contact, an extra wire is queued so that part's out
            // connection becomes the last operand of the new part.
            if (!isContact)
            {
                leftWire = NetBuilder.CreateWire();
                wiresToDelete.Add(leftWire);
            } // there is no wire left to the part

            // One input per queued wire plus one for the left wire. For example, a left wire and
            // three contacts in a row give 3 + 1 = 4 pins, and the new part is inserted at start's
            // index in the parts list.
            int pins = wiresToDelete.Count + addWireCount;
            IFLDPart newAnd = NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, pins, ElementAddMode.Insert, start.PartIndexInNetPartsList);


            if (isContact == false)
            {
                // The last part's out connection is copied onto the extra wire, which later hands
                // it to the highest-numbered input.
                IFLDPartConnection outConnection = right_wire.Connections[0].AsPartConnection;
                leftWire.WireBuilder.AddConnection(outConnection, ElementAddMode.Append, -1);
                leftWire.AddPart(newAnd, cPidIn1);
            }
            if (right_wire != null)
            {
                // The new part's Out takes over slot 0 of the chain's end wire; if nothing else is
                // left on that wire, it is emptied and deleted.
                UpdateConnection(right_wire, 0, newAnd, cPidOut);
                if (right_wire.AccessHelper.ConnectionCount <= 1)
                {
                    foreach (IFLDWireConnection connection in right_wire.AccessHelper.GetConnections())
                    {
                        connection.Wire = null;
                    }
                    right_wire.Connections.Clear();
                    right_wire.WireBuilder.Delete(true, false);
                }
            }

            if (!DI_RebuildAnd_AfterCreationOfNewANDObject(newAnd))
            {
                result = false;
            }

            // Fills inputs from the highest number down: with addWireCount 1 and 4 pins, queued
            // wires 2, 1 and 0 go to pins 4, 3 and 2, leaving In1 for the left wire. A negated
            // operand connection is carried over by toggling the matching input before it is
            // moved.
            while (pins > addWireCount)
            {
                right_wire = wiresToDelete[pins - (addWireCount + 1)];
                IFLDPartConnectionInternalUId id = new NumberedPinID(PinNames.PartPinseq1, pins);
                if(right_wire.Connections[1].AsPartConnection != null)
                {
                    if (right_wire.Connections[1].AsPartConnection.Negated)
                    {
                        ToggleNegated(newAnd, id);
                    }
                }
                
                UpdateConnection(right_wire, 1, newAnd, id);

                if (!DI_RebuildAnd_InsideTheConnectInputsOfNewANDLoop(newAnd, right_wire))
                    result = false;

                pins--;
            }

            // The original left feed moves onto In1; without a left wire, slot 1 of start's out
            // wire is used instead.
            if (leftWireToUpdate != null)
                UpdateConnection(leftWireToUpdate, wireIndex, newAnd, cPidIn1);
            else
            {
                IFLDWire leftWireToUpdateFLDTool = start.AccessHelper.GetWire(cPidOut);
                UpdateConnection(leftWireToUpdateFLDTool, wireIndex, newAnd, cPidIn1);
            }

            if (!DI_RebuildAnd_UpdatePinOne(newAnd))
                result = false;

            // Restores the negation the left connection had before it was replaced.
            if (negateNewAndConnectionLeft)
                ToggleNegated(newAnd, cPidIn1);

            // Parts and the wires between contacts are deleted last, after every connection has
            // been moved off them.
            DeleteElements(partsToDelete, emptyWiresToDelete);

            return result;
        }
        #region RebuildNot
        /// <summary>
        /// Rebuilt negation.
        /// </summary>
        private bool RebuildNot(IFLDPart part)
        {
            // Removes one negation part and keeps its inversion by toggling a negation flag on a
            // neighbouring connection or on a one-input part of gate type A. The case is chosen
            // from how many connections the in and out wires have and whether their first
            // connection is a reference or a part connection. x is the negation's position on its
            // in wire, or -1 without one.
            bool result = true;

            part.AccessHelper.TryGetWire(cPidIn, out IFLDWire left);
            part.AccessHelper.TryGetWire(cPidOut, out IFLDWire right);
            int x = left == null ? -1 : Index(left, part, cPidIn);

            IFLDPartConnection c = null;

            // trivial case
            if (right == null && left == null)
            {
                // With neither side wired, only a one-input part with a negated connection stands
                // in its place.
                IFLDPart t = NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, 1, ElementAddMode.Insert, part.PartIndexInNetPartsList);
                t.Connections.Values[1].Negated = true;
            } // input connected and no output connected
            else if (right == null)
            {
                // An in wire with fewer than two connections has no source to fold the inversion
                // into.
                if (left.AccessHelper.ConnectionCount < 2)
                {
                    IFLDPart t = NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, 1, ElementAddMode.Insert, part.PartIndexInNetPartsList);
                    t.Connections.Values[1].Negated = true;
                } // the output is connected to a contact using the powerline as input
                else if (left.AccessHelper.ConnectionCount == 2)
                {
                    // A reference as the source gets a new one-input part, which takes the
                    // negation's slot on the in wire.
                    if (left.Connections[0] is IFLDReference) // powerline
                    {
                        IFLDPart t = NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, 1, ElementAddMode.Insert, part.PartIndexInNetPartsList);
                        t.Connections.Values[1].Negated = true;
                        UpdateConnection(left, x, t, t.Connections.Values[0].UId);
                    }
                    else
                    { // negate the preceding contact
                        // Otherwise the inversion is folded into the preceding connection itself:
                        // its flag flips, and the in wire, which no longer feeds anything, is
                        // deleted.
                        c = (IFLDPartConnection)left.Connections[0];
                        c.Negated = c.Negated == false;
                        c.Wire = null;
                        left.WireBuilder.Delete(true, false);
                        left = null;
                    }
                }
                else
                {
                    // A branching in wire keeps its other consumers; the negation's slot moves to
                    // a new part whose first connection is negated.
                    IFLDPart t = NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, 1, ElementAddMode.Insert, part.PartIndexInNetPartsList);
                    t.Connections.Values[0].Negated = true;
                    c = (IFLDPartConnection)left.Connections[x];
                    UpdateConnection(left, x, t, t.Connections.Values[0].UId);
                }
            } // the output is connected to a contact
            else if (right.AccessHelper.ConnectionCount == 2)
            {
                // An out wire with exactly two connections leads to a single consumer, c.
                c = right.Connections[1] as IFLDPartConnection;
                IFLDPartConnection incon = left.Connections[0] as IFLDPartConnection;

                // When the negation's own first connection is negated and the out side is not, the
                // flag is moved to the preceding connection or, with a reference as the source, to
                // the consumer; BuildAnd then puts a one-input part between the two wires.
                if (part.Connections.Values[0].Negated)
                {
                    if(((IFLDPartConnection)right.Connections[0]).Negated == false)
                    {
                        if (incon != null)
                        { // the preceding contact must be negated
                            ToggleNegated(incon.Part, incon.UId);
                        }
                        else if (left.Connections[0] is IFLDReference)
                        { // the following contact must be negated
                            ToggleNegated(c.Part, c.UId);
                        }
                    }
                    

                    // the remaining termination resistor of the following contact 
                    BuildAnd(left, right, x, ((IFLDPartConnection)left.Connections[x]).Negated);
                } // preceding contact with openbranch to left
                else if (left.Connections[0] is IFLDPartConnection)
                {
                    // Compares the two flags to keep the parity of inversions. If both are unset,
                    // or both are set, an odd count remains and the source is toggled; if only one
                    // is set, the negation cancels it and nothing flips. The consumer then takes
                    // the negation's slot on the in wire, and the out wire is deleted.
                    if (left.AccessHelper.ConnectionCount <= 2)
                    {
                        // remove one of the negation flags
                        if (((IFLDPartConnection)left.Connections[x]).Negated == ((IFLDPartConnection)right.Connections[0]).Negated)
                        {
                            ToggleNegated(incon.Part, incon.UId);
                        }
                        UpdateConnection(left, x, c.Part, c.UId);
                        right.WireBuilder.Delete(true, false);
                        right = null;
                    }
                    else
                    {
                        // With a branching in wire the source stays shared, so the inversion goes
                        // onto the consumer's input instead.
                        ToggleNegated(c.Part, c.UId);
                        UpdateConnection(left, x, c.Part, c.UId);
                        right.WireBuilder.Delete(true, false);
                        right = null;
                    }
                } // the left part is a contact
                else if (left.Connections[0] is IFLDReference)
                {
                    if (left.AccessHelper.ConnectionCount <= 2)
                    {
                        // For a reference source on a plain wire, a one-input part is built
                        // between the wires, and its output connection is negated if it is not
                        // already.
                        BuildAnd(left, right, x, ((IFLDPartConnection)left.Connections[x]).Negated);
                        if (((IFLDPartConnection)right.Connections[0]).Negated == false)
                        {
                            IFLDPartConnection c2 = right.Connections[0] as IFLDPartConnection;
                            ToggleNegated(c2.Part, c2.UId);
                        }
                    }
                    else
                    {
                        // For a branching wire from a reference, the consumer's input is negated
                        // and takes the negation's connection slot on the in wire.
                        IFLDPartConnection c2 = right.Connections[1] as IFLDPartConnection;
                        ToggleNegated(c2.Part, c2.UId);
                        UpdateConnection(left, left.Connections.IndexOf(left.AccessHelper.GetConnection(part).ToList()[0]), c2.Part, c2.UId);
                        right.WireBuilder.Delete(true, false);
                        right = null;
                    }
                }
            }
            else if (left.Connections[0] is IFLDPartConnection && left.AccessHelper.ConnectionCount <= 2)
            {
                // The out wire branches or has one connection, and the in wire is a plain link
                // from a part. The inversion is folded into that source, which then drives the out
                // wire directly, and the in wire is deleted; the same parity check as above
                // decides the toggle.
                c = left.Connections[0] as IFLDPartConnection;

                if (((IFLDPartConnection)left.Connections[x]).Negated == ((IFLDPartConnection)right.Connections[0]).Negated)
                {
                    ToggleNegated(c.Part, c.UId);
                }
                UpdateConnection(right, 0, c.Part, c.UId);
                left.WireBuilder.Delete(true, false);
                left = null;
            }
            else
            {
                // All remaining cases get a one-input part between the wires with its second
                // connection negated, and its first connection toggled too when the negation's
                // first connection was negated.
                IFLDPart and = BuildAnd(left, right, x, false);
                ToggleNegated(and, and.Connections.Values[1].UId);

                if (part.Connections.Values[0].Negated)
                {
                    ToggleNegated(and, and.Connections.Values[0].UId);
                }
            }
            // The negation part is deleted in every case.
            part.PartBuilder.Delete(true, true, false);
            part = null;

            return result;
        }


        #endregion
        #region HangOut
        /// Emmit input connection to output.
        private void HangOut(IFLDPartConnection con)
        {
            // Null throws. A Contact entered through its line-in is removed as a whole by
            // HangOut(IFLDPart); any other connection is only detached from its wire.
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            if (con.Part.GateFacade.GateType == GateTypeInternal.Contact && IsInOfContact(con))
            {
                HangOut(con.Part);
            }
            else
            {
                con.Wire = null;
            }

            return;
        }

        /// <summary>
        /// Same forwarding pattern as the DI_RebuildAnd helpers; its caller ignores the result.
        /// </summary>
        private Boolean DI_HangOut_DefaultFamily_ShortWireOrNotNegatedPart(IFLDPart part)
        {
            bool result = true;
            if (Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
            {
                result = ((IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).HangOut_DefaultFamily_ShortWireOrNotNegatedPart(part);
            }
            return result;
        }   

        private void HangOut(IFLDPart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            // Parts hung into the chain through a side pin are not removed: only that pin is
            // detached, and the part keeps its place.
            switch (part.GateFacade.FamilyFacade.FamilyType)
            {
                case FamilyType.Compare:
                case FamilyType.TriggerContact:
                case FamilyType.Range:
                    {
                        part.AccessHelper.GetConnection(cPidForce).Wire = null;
                        return;
                    }
                case FamilyType.TriggerBox:
                    {
                        // Remove clock input connection
                        part.AccessHelper.GetConnection(PinNames.PartPinseq1).Wire = null;
                        return;
                    }
                case FamilyType.VariantContacts2INs:
                    {
                        part.AccessHelper.GetConnection(cPidForce).Wire = null;
                        return;
                    }
            }

            // Every other part is removed. Its RLO input wire is joined to the wire its LineOut
            // fed, and the LineOut negation flag decides whether an inversion must be kept.
            bool flagNeg = part.AccessHelper.GetConnection(cPidENOOut).Negated;
            IFLDWire right = part.AccessHelper.GetWire(cPidENOOut);
            right.WireBuilder.Remove(1);

            IFLDWire left;
            part.AccessHelper.TryGetWire(cPidConRlo, out left);
            // Without an RLO input, the LineOut wire gets a new one-input part of gate type A
            // whose input stays unconnected.
            if (left == null)
            {
                IFLDPart negation = part.Net.NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, 1, ElementAddMode.Insert, part.PartIndexInNetPartsList);
                right.AddPart(negation, cPidIn1);
            } // wire has not more than 2 connections or the type is a contact with openbranch
            else if (left.AccessHelper.ConnectionCount <= 2 || flagNeg == false)
            {
                // A short RLO wire, or an unnegated out, is merged through EmmitConnections with
                // the negation flag, and the RLO wire is then deleted.
                EmmitConnections(left, right, flagNeg);
                left.WireBuilder.Delete(true, false);

                DI_HangOut_DefaultFamily_ShortWireOrNotNegatedPart(part);
            }
            else
            {
                // A negated out on a branching RLO wire gets a one-input part: its Out takes slot
                // 0 of the RLO wire, and its In1 joins the LineOut wire and is negated.
                IFLDPart negation = part.Net.NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, 1, ElementAddMode.Insert, part.PartIndexInNetPartsList);
                UpdateConnection(left, 0, negation, cPidOut);
                right.AddPart(negation, cPidIn1);
                ToggleNegated(negation, cPidIn1);
            }

            // The part itself is deleted in every case that does not use a side pin.
            part.PartBuilder.Delete(true, true, false);
            part = null;
        }
        #endregion
        /// <summary>
        /// Places a one-input part of gate type A between two wires: slot index of left goes to its
        /// In1, and slot 0 of right goes to its Out. It is inserted just before the right wire's
        /// first consumer in the parts list when there is one; otherwise it is appended (pos -1).
        /// </summary>
        private IFLDPart BuildAnd(IFLDWire left, IFLDWire right, int index, bool negated)
        {
            ElementAddMode mode = ElementAddMode.Append;
            Int32 pos = -1;

            // try to find pre part
            if (right.AccessHelper.ConnectionCount >= 2 && (right.Connections[1] is IFLDPartConnection) && ((IFLDPartConnection)right.Connections[1]).Part != null)
            {
                mode = ElementAddMode.Insert;

                pos = ((IFLDPartConnection)right.Connections[1]).Part.PartIndexInNetPartsList;
            }

            IFLDPart result = NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, 1, mode, pos);
            UpdateConnection(left, index, result, cPidIn1);
            UpdateConnection(right, 0, result, cPidOut);

            if (negated)
                ToggleNegated(result, cPidIn1);

            return result;
        }

        private void ReplaceOpenbranchAsFirstOutputOfTABInFBD()
        {
            // Runs over all wires of the net once every chain and negation has been rebuilt.
            Siemens.Welrator.Lang.FLDiagram.DOL.ReplaceOpenbranchAsFirstOutputOfTABInFBD.Replace(this.Net.Wires.Values);
        }

        /// <summary>
        /// Returns the wire on the part's line-in, or null when the part has no line-in connection
        /// or that connection is unwired; a null part throws.
        /// </summary>
        private IFLDWire GetLeftWire(IFLDPart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            IFLDPartConnection c;
            IFLDWire left = null;
            if(part.AccessHelper.TryGetLineInConnection(out c) && c != null)
                left = c.Wire;
            return left;
        }

        /// <summary>
        /// Decides whether a part heads a series chain, so RebuildAnd runs once per chain instead
        /// of once per contact. A null part gives false.
        /// </summary>
        private bool IsFirstContact(IFLDPart part)
        {
            if (part == null)
            {
                return false;
            }

            IFLDWire left = GetLeftWire(part);

            // the contact is the first in the rung, or it turns a negation to a an and
            if (left == null)
            {
                // An unwired Contact heads nothing; other parts without a line-in wire count only
                // when their RLO input is a plain link into a contact's line-in.
                if (part.GateFacade.GateType == GateTypeInternal.Contact)
                {
                    return false;
                }
                part.AccessHelper.TryGetWire(cPidConRlo, out IFLDWire in1);
                if (in1 != null && in1.AccessHelper.ConnectionCount == 2 && in1.Connections[1].AsPartConnection != null && IsInOfContact(in1.Connections[1].AsPartConnection))
                    return true;
                return false;
            }
            else if (left.AccessHelper.ConnectionCount != 2)
            {
                return true;
            }

            // On a plain two-connection wire, the part is first unless its source is the out of a
            // contact under IEC wiring.
            return !m_CheckTreeForKop.IsOutOfContact(left.Connections[0], null, CheckTreeForKopWiring.IEC);
        }

        /// <summary>
        /// Returns true on success; false means a step failed part way, leaving the net partly
        /// converted.
        /// </summary>
        public Boolean LADIecToFBDIec()
        {
            if (Net.AccessHelper.IsEmpty())
            {
                // An empty net needs no conversion; a single remaining wire is removed and the
                // call succeeds.
                if (Net.Wires.Count == 1) // delete the logicpower line
                    Net.Wires.Delete(Net.Wires.Values[0]);

                return true;
            }

            // Is there the logicpower line
            IFLDWire wire = Net.AccessHelper.GetPowerlineWire();
            // Without a powerline wire, the contact transfer is skipped.
            if (wire != null)
            {
                if (!DeleteContactsAndTransferOperands(wire))
                    return false;

                // Delete the logicpower line if it still exists
                wire.WireBuilder.Delete(true, false);
                wire = null;
            }

            // Both lists are filled before any further edit, so they hold the parts present after
            // the powerline step, and the rebuilds below cannot disturb this loop over Net.Parts.
            IList<IFLDPart> negations = TypedVector<IFLDPart>.Create();
            IList<IFLDPart> contacts = TypedVector<IFLDPart>.Create();
            foreach (IFLDPart part in Net.Parts.Values) // find all negations and first contacts
            {
                // A part offering the StdPx pin is treated as a chain member through that pin
                // whatever its family; other parts are sorted by family.
                if (part.GateFacade.FamilyFacade.GetPins().ContainsKey(PinID.Get(cPidForce)))
                {
                    if (IsFirstContact(part))
                        contacts.Add(part);
                }
                else
                {
                    switch (part.GateFacade.FamilyFacade.FamilyType)
                    {
                        case FamilyType.Negation:
                            {
                                negations.Add(part);
                                break;
                            }
                        case FamilyType.Contact:
                        case FamilyType.Flag:
                            {
                                if (IsFirstContact(part))
                                    contacts.Add(part);
                                break;
                            }
                    }
                }
            }

            // Chains are rebuilt before negations, so RebuildNot sees the wires the new parts of
            // gate type A have created.
            foreach (IFLDPart p in contacts)
            {
                if (!RebuildAnd(p))
                    return false;
            }

            foreach (IFLDPart p in negations)
            {
                if (!RebuildNot(p))
                    return false;
            }

            ReplaceOpenbranchAsFirstOutputOfTABInFBD();

            // Marks the net as unrouted, since its parts and wires have changed.
            Net.Routed = false;

            return true;
        }
        #endregion
    }
}
