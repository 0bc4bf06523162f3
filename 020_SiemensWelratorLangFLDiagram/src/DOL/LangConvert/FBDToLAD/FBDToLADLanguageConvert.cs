/*
 * Converts a function block diagram network into ladder form, using either classic or IEC wiring,
 * by rewriting the parts and wires of the net held by the base class. FBDToLAD is the single
 * driver: it first runs the loop, TAB and convertibility checks, then turns reference-fed input
 * wires into Contact parts and reference-driven output wires into Coil parts. Next it dissolves
 * every AND part found by the check into series chains, merges chained gates of the same type,
 * resolves negations with Not parts or flag toggling, and gathers the open line-in connections
 * onto a new powerline wire. The list of powerline connections is passed through the AND rewriting
 * and pruned as inputs become fed in series. Each DI_ helper forwards one step to the net's
 * debug-information creator when it implements IDebugInformationLangConvInsideFBD and otherwise
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.AForLAD;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.PowerlineToTabToOr;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using DOLExternal = Siemens.Welrator.Lang.Types.DOLExternal;
using BuildingStepResult = Siemens.Welrator.Lang.FLDiagram.DOL.Check.PowerlineToTabToOr.TabBetweenPowerlineAndOrResult;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.FBDToLAD
{
    #region FBDToLADLanguageConvert

    /// <summary>
    /// Represents the concrete <see cref="LangConvertBase"/> for FBD.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Siemens.SLK.Analyzers.ComplexityAnalyzer", "C0452:MethodComplexity")]
    internal class FBDToLADLanguageConvert : LangConvertBase
    {
        #region Instance Constructor/Destructor

        /// <summary>
        /// Every conversion step works on the net handed to the base class here, so one converter
        /// instance serves exactly one net.
        /// </summary>
        public FBDToLADLanguageConvert(IFLDNet net) : base(net) { }

        #endregion


        #region Private Methods

        /// <summary>
        /// Determines if given net is convertable from fd to ld.
        /// </summary>
        /// <param name="wiring"></param>
        /// <param name="ands"></param>
        /// <returns>Whether plus data is convertable or not.</returns>
        private bool IsConvertableFdToLd(CheckTreeForKopWiring wiring, out IFLDList<IFLDPart> ands)
        {
            // CheckAForLAD fills ands with the AND parts that the later steps dissolve; when that
            // check fails the conversion is refused before anything else is inspected.
            if (!(new CheckAForLAD()).Check(Net, wiring, out ands))
            {
                return false;
            }

            // A single X gate anywhere in the net is enough to refuse the conversion.
            foreach (IFLDPart p in Net.Parts.Values)
            {
                if (p.GateFacade.GateType == GateTypeInternal.X)
                {
                    return false;
                }
            }

            // An O part needs at least two inputs plus its output, so a connection count of two or
            // less (for example one input and one output) means the OR cannot become parallel
            // ladder branches.
            foreach (IFLDPart part in Net.Parts.Values)
            {
                if (part.GateFacade.GateType == GateTypeInternal.O)
                {
                    if (part.AccessHelper.ConnectionsCount <= 2)
                    {
                        return false;
                    }
                }
            }

            // (PBT-71258) checks, if in the network a TAB (insert row) is positioned between a PowerLine and an OR block
            #region Check Powerlines and TAB to OR
            CheckForTabBetweenPowerlineAndOr oCheckForTabBetweenPowerlineAndOr = new CheckForTabBetweenPowerlineAndOr();
            // Only the Error result refuses the conversion; any other result of the TAB check lets
            // the remaining checks run.
            if (oCheckForTabBetweenPowerlineAndOr.RunCheck(Net) == BuildingStepResult.Error)
            {
                return false;
            }
            #endregion

            foreach (IFLDPart part in Net.Parts.Values)
            {
                // Call boxes are scanned for negated boolean outputs on pins that IsPartPin does
                // not report as the part's own pin; one such output refuses the conversion.
                if (part.GateFacade.GateType == GateTypeInternal.CallBox)
                {
                    foreach (IFLDPartConnection con in part.AccessHelper.GetConnections())
                    {
                        /* no negation at PbS|PbR to avoid runtime E_INSUFFICIENT_RLO */
                        if (con.Pin.Dir == PinDirection.Out && con.Pin.Type == Types.DOLExternal.TypeSystem.TypeClass.Bool
                            && !con.Part.AsCallPart.IsPartPin(con.Pin) && con.Negated)
                        {
                            return false;
                        }
                    }
                }
            }


            #region Check for Jokers with additional Boolparameter connections.
            // This check changes the net: for RS and SR parts, a wire on the StdPx pin whose first
            // end is an empty reference (no ident, empty display name) is removed together with
            // that reference and the scan goes on, while any other wired StdPx pin refuses the
            // conversion.
            foreach (IFLDPart part in Net.Parts.Values)
            {
                if (part.GateFacade.GateType == GateTypeInternal.Rs ||
                    part.GateFacade.GateType == GateTypeInternal.Sr)
                {
                    IFLDPartConnection connection;
                    part.AccessHelper.TryGetConnection(PinID.Get(PinNames.StdPx), out connection);
                    // An RS or SR part without a StdPx connection, or with an unwired one, passes
                    // this check unchanged.
                    if (connection != null)
                    {
                        if (connection.Wire != null)
                        {
                            IFLDWire wire = connection.Wire;

                            IFLDReference reference = null;

                            if (wire.AccessHelper.ConnectionCount > 0 && wire.Connections[0] is IFLDReference)
                            {
                                reference = wire.Connections[0].AsReference;
                            }
                            else
                            {
                                reference = null;
                                // The wire is deleted here and, because reference is now null,
                                // control falls into the else branch below, so the method returns
                                // false after this deletion.
                                wire.WireBuilder.Delete();
                            }

                            if (reference != null
                                && reference.Ident == null && string.IsNullOrEmpty(reference.DisplayName))
                            {
                                // Only a placeholder reference with neither ident nor display name
                                // is removed; the reference goes first, then the wire that linked
                                // it to the pin.
                                reference.ReferenceBuilder.Delete();
                                reference = null;
                                wire.WireBuilder.Delete();
                                wire = null;
                            }
                            else
                            {
                                // A StdPx pin fed by a named reference, or by anything that is not
                                // a reference, cannot be expressed in ladder form.
                                return false;
                            }
                        }
                    }
                }
            }

            #endregion

            // This overload runs without a tree; RunCheck returning true means nested TABs were
            // found.
            CheckForNestedTABsForKOP oCheckNestedTabs = new CheckForNestedTABsForKOP(Net);
            if (oCheckNestedTabs.RunCheck())
            {
                return false;
            }

            // True is returned only after every check above has passed, including the StdPx
            // cleanup that has already modified the net.
            return true;
        }

        /// <summary>
        /// Each wire handed in starts with a reference at index 0 and a part connection at index 1;
        /// a null list does nothing. An empty, non-negated reference feeding a Joker or Coil is
        /// simply unplugged and deleted, and every other wire gets a Contact part built in front of
        /// its consumer.
        /// </summary>
        private void CreateContactsFromContactWires(IList<IFLDWire> contactWires)
        {
            if (contactWires != null)
            {
                foreach (IFLDWire contactWire in contactWires)
                {
                    var reference = contactWire.Connections[0] as IFLDReference;
                    var connectionRightPart = contactWire.Connections[1] as IFLDPartConnection;
                    if (reference != null
                        && reference.DisplayName == null
                        && reference.Ident == null
                        && connectionRightPart != null
                        && !connectionRightPart.Negated
                        && (connectionRightPart.Part.GateFacade.FamilyFacade
                            .FamilyType == FamilyType.Joker
                        || connectionRightPart.Part.GateFacade.FamilyFacade
                            .FamilyType == FamilyType.Coil))
                    {
                        // The part side is detached and slot 1 cleared before the reference and
                        // wire are deleted, so the Joker or Coil pin is left unconnected rather
                        // than pointing at a removed wire.
                        connectionRightPart.Wire = null;
                        contactWire.Connections[1] = null;
                        reference.ReferenceBuilder.Delete();
                        contactWire.WireBuilder.Delete();
                        continue;
                    }


                    // Insert mode with the index from GetPartInsertIndex places the new contact in
                    // the part list relative to the part it feeds instead of at the end.
                    BuildContact(contactWire,
                        contactAddMode: ElementAddMode.Insert,
                        contactAddIndex: GetPartInsertIndex(contactWire.Connections[1] as IFLDPartConnection));
                }
            }
        }

        /// <summary>
        /// Finds where in the net's part list a new element for this consumer connection should be
        /// inserted. The first part of the list keeps its own index; otherwise the backward search
        /// is tried, then the forward search, and the part's own index is the fallback when both
        /// fail.
        /// </summary>
        private int GetPartInsertIndex(IFLDPartConnection connectionRightPart)
        {
            IFLDWire wireRight = connectionRightPart.Wire;
            IFLDPart partRight = connectionRightPart.Part;

            int contactInsertIndex;
            // When the consumer is the very first part, inserting at its index puts the new
            // element in front of everything.
            if (Net.Parts.Values.FirstOrDefault() == partRight)
            {
                contactInsertIndex = partRight.PartIndexInNetPartsList;
            }
            else if (!TrySearchContextInsertIndexBackward(connectionRightPart, out contactInsertIndex)
                 && !TrySearchContextInsertIndexForward(connectionRightPart, out contactInsertIndex))
            {
                //Don't know what to do here so act like it is the first element.
                contactInsertIndex = partRight.PartIndexInNetPartsList;
            }

            return contactInsertIndex;
        }

        /// <summary>
        /// Checks if there is is an 'Or' or 'Open' block to the left of this wire.
        /// </summary>
        /// <param name="connectionRightPart">This is the connection of the part of the wire we want to connect with.</param>
        /// <param name="contactInsertIndex">The Index of the the part on the left before the wire.</param>
        /// <returns>True the contact should get inserted on a position left, else insert to the right.</returns>
        private static bool TrySearchContextInsertIndexBackward(
            IFLDPartConnection connectionRightPart,
            out int contactInsertIndex)
        {
            // Walks the consumer's connections from the given one down to index 0 and stops at the
            // first wire that is driven by another part's output; the result is that driver's list
            // index plus one, so the new element lands right after the driver. Example: the
            // contact wire feeds pin 2, pin 2 starts at a reference, and pin 1 is driven by the
            // output of the part at list index 3, so the index is 4.
            bool result = false;
            contactInsertIndex = -1;

            IFLDPart partRight = connectionRightPart?.Part;

            for (int leftConIndex = partRight.Connections.Index(connectionRightPart.UId);
                leftConIndex >= 0;
                leftConIndex--)
            {
                IFLDPartConnection leftConnection = partRight?.Connections.Values[leftConIndex];
                IFLDWire wireLeft = leftConnection?.Wire;
                // A wire qualifies when it has at most two ends, or when this connection sits at
                // position 1, directly after the wire's first end.
                if (wireLeft != null
                    && ((wireLeft.AccessHelper.ConnectionCount <= 2)
                    || (wireLeft.Connections.IndexOf(leftConnection) == 1)))
                {
                    IFLDPartConnection leftConnectionLeftPart =
                        wireLeft.Connections[0]?.AsPartConnection;
                    // The first end must be a part connection on a pin that is not an input, that
                    // is, the output that drives this consumer.
                    if (leftConnectionLeftPart != null
                        && !leftConnectionLeftPart.Pin.IsInDir)
                    {
                        contactInsertIndex =
                            leftConnectionLeftPart.Part.PartIndexInNetPartsList
                            + 1;
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks if there is is an 'Or' or 'Open' block to the right of this wire.
        /// </summary>
        /// <param name="connectionRightPart">This is the connection of the part of the wire we want to connect with.</param>
        /// <param name="contactInsertIndex">The Index of the the part on the left before the wire.</param>
        /// <returns>True the contact should get inserted on a position left, else insert to the left.</returns>
        private static bool TrySearchContextInsertIndexForward(
            IFLDPartConnection connectionRightPart,
            out int contactInsertIndex)
        {
            // Walks the connections after the given one, excluding the last connection of the
            // part, and uses the first input pin driven by another part. From that driver it
            // follows the first non-powerline input wire that starts at a part, repeating until a
            // part has no such input; the index of that furthest upstream part is the result.
            // Example: pin 3 is driven by part B at index 7, whose input is driven by A at index
            // 6, whose inputs start at references, so the index is 6.
            bool result = false;
            contactInsertIndex = -1;

            IFLDPart partRight = connectionRightPart?.Part;

            for (int rightConIndex = partRight.Connections.Index(connectionRightPart.UId) + 1;
                rightConIndex < partRight.Connections.Count - 1;
                rightConIndex++)
            {
                IFLDPartConnection rightConnection = partRight.Connections.Values[rightConIndex];

                if (rightConnection.Pin.IsInDir)
                {
                    IFLDPartConnection connectionRightLeftPart = rightConnection?.Wire?
                        .Connections[0]
                        ?.AsPartConnection;
                    if (connectionRightLeftPart != null)
                    {
                        IList<IFLDPart> allDependingPartsList = new List<IFLDPart>();
                        IFLDPart dependingPart = connectionRightLeftPart.Part;
                        
                        // Each round moves one part upstream along the first qualifying input
                        // wire; the loop ends when a part has no input driven by another part over
                        // a non-powerline wire.
                        while (dependingPart != null)
                        {
                            allDependingPartsList.Add(dependingPart);
                            bool isInputPinFound = false;
                            foreach (var item in dependingPart.Connections.Values)
                            {
                                if (item != null && item.Pin.IsInDir)
                                {
                                    var iFLDWire = item.Wire;
                                    if (iFLDWire != null && !iFLDWire.Powerline && iFLDWire.Connections[0].AsPartConnection != null)
                                    {
                                        dependingPart = iFLDWire.Connections[0].AsPartConnection.Part;
                                        isInputPinFound = true;
                                        break;
                                    }
                                }
                            }
                            if (!isInputPinFound)
                            {
                                dependingPart = null;
                            }
                        }
                        // The last collected part is the most upstream one, so the new element is
                        // inserted in front of the whole chain that feeds this input.
                        contactInsertIndex =
                            allDependingPartsList.Last().PartIndexInNetPartsList;
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// </summary>
        /// <returns>False if something wents wrong in process.</returns>
        private bool ReduceChainedLogic()
        {
            // Merges gates that feed a gate of the same type directly into one wider gate.
            // Candidates are collected in a first pass, then each is merged by ReduceChainedGate,
            // which adds consumed parts and cut wires to the two lists; the method returns true
            // when at least one merge happened.
            bool ret = false;

            IList<IFLDPart> oldParts = TypedVector<IFLDPart>.Create();
            IList<IFLDWire> thoseWiresAreCut = TypedVector<IFLDWire>.Create();

            IList<IFLDPart> needsMultiply = TypedVector<IFLDPart>.Create();
            // Candidates are chosen while oldParts is still empty, so every part with an
            // absorbable input is listed; parts consumed by an earlier merge are skipped later by
            // ReduceChainedGate itself.
            foreach (IFLDPart part in Net.Parts.Values)
            {
                if (HasInputGateToAbsorb(part, oldParts))
                {
                    needsMultiply.Add(part);
                }
            }

            foreach (IFLDPart needy in needsMultiply)
            {
                if (ReduceChainedGate(needy, oldParts, thoseWiresAreCut)) //Okay maybe that cant fail, but thats how its declared.
                {
                    ret = true;
                }
            }

            // Consumed parts and cut wires are deleted only after all merges, so the membership
            // checks against oldParts during merging still see those parts in the net.
            DeleteElements(oldParts, thoseWiresAreCut);

            return ret;
        }
        private bool HasInputGateToAbsorb(IFLDPart oldPart, IList<IFLDPart> thingsToDelete)
        {
            // True when this Gate-family part has a non-negated input fed by a two-ended wire from
            // a non-negated connection of another part of the same gate type. Example: the output
            // of A1 wired straight into an input of A2 lets A2 absorb A1. Parts already scheduled
            // for deletion never qualify.
            if (thingsToDelete.Contains(oldPart))
            {
                return false;
            }
            if (oldPart.GateFacade.FamilyFacade.FamilyType == FamilyType.Gate)
            {
                foreach (IFLDPartConnection coupled in oldPart.AccessHelper.GetConnections())
                {
                    IFLDWire wire = coupled.Wire;
                    if (wire != null && wire.AccessHelper.ConnectionCount == 2
                        && wire.Connections[0].AsPartConnection != null
                        && coupled.Pin.Dir == PinDirection.In)
                    {
                        IFLDPartConnection oldCon =
                            wire.Connections[0].AsPartConnection;
                        // The wire's first end is normally the driver; if it is this part itself,
                        // the other end is taken instead.
                        if (oldCon.Part.UId == oldPart.UId)
                        {
                            oldCon = wire.Connections[1].AsPartConnection;
                        }
                        if (oldCon.Part.GateFacade.GateType == oldPart.GateFacade.GateType
                            && !coupled.Negated
                            && !oldCon.Negated) //doable for negated or, too
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        private bool ReduceChainedGate(IFLDPart oldPart, IList<IFLDPart> partsToDelete, IList<IFLDWire> wiresToDelete)
        {
            // Replaces oldPart and the same-type gates feeding it with one new gate whose inputs
            // are all of their inputs. Drivers that can absorb their own drivers are merged first
            // by recursion, and the consumed parts are added to partsToDelete. The new part is
            // then rewired pin by pin in the order of oldPart's connections, and oldPart is itself
            // scheduled for deletion.
            if (partsToDelete.Contains(oldPart))
            {
                return false;
            }
            IList<IFLDPart> things = TypedVector<IFLDPart>.Create();
            IList<IFLDPartConnection> leftIns = TypedVector<IFLDPartConnection>.Create();
            foreach (IFLDPartConnection coupled in oldPart.AccessHelper
                .GetConnections())
            {
                IFLDWire wire = coupled.Wire;
                // Inputs whose wire starts at a reference are left alone, because only a part can
                // be absorbed.
                if (wire != null && wire.AccessHelper.ConnectionCount == 2
                    && coupled.Pin.Dir == PinDirection.In
                    && wire.Connections[0].AsReference == null)
                {
                    IFLDPartConnection oldCon =
                        wire.Connections[0].AsPartConnection;
                    if (oldCon.Part.UId == oldPart.UId)
                    {
                        oldCon = wire.Connections[1].AsPartConnection;
                    }
                    if (oldCon.Part.GateFacade.GateType ==
                            oldPart.GateFacade.GateType
                        && !coupled.Negated
                        && !oldCon.Part.AccessHelper.GetLineOutConnection().Negated
                        )
                    {
                        // Depth-first merging lets a chain of three or more equal gates collapse
                        // into a single part.
                        if (HasInputGateToAbsorb(oldCon.Part, partsToDelete))
                        {
                            ReduceChainedGate(oldCon.Part, partsToDelete, wiresToDelete);
                            // The recursion replaced the driver with a new merged part, so the
                            // driver end is read again from the wire before it is recorded.
                            oldCon = wire.Connections[0].AsPartConnection;  //must refresh (Can Trigger)
                        }
                        things.Add(oldCon.Part);
                        partsToDelete.Add(oldCon.Part);
                        leftIns.Add(coupled);
                    }
                }
            }
            // The new input count is oldPart's connections minus its output and minus the absorbed
            // inputs, plus each absorbed part's connections minus its output. Example: A2 with two
            // inputs absorbing A1 with two inputs gives 3 - 1 - 1 + (3 - 1) = 3 inputs.
            int countMe = oldPart.AccessHelper.ConnectionsCount - 1 - things.Count;
            foreach (IFLDPart bubu in things)
            {
                countMe += bubu.AccessHelper.ConnectionsCount - 1;
            }
            // The new part is inserted at the highest list index among oldPart and the absorbed
            // parts.
            int indexAkutellPart = oldPart.PartIndexInNetPartsList;
            foreach (IFLDPart bu in things)
            {
                if (bu.PartIndexInNetPartsList > indexAkutellPart)
                {
                    indexAkutellPart = bu.PartIndexInNetPartsList;
                }
            }
            IFLDPart newPart = NetBuilder.CreatePartForBooleanLogic(
                partType: oldPart.GateFacade.GateType,
                inputCount: countMe,
                addMode: ElementAddMode.Insert,
                addIndex: indexAkutellPart);
            // currencyIndex walks things, currencyIndexInDone walks leftIns, and
            // wireConnectionIndex walks the new part's connections, which are filled one after
            // another.
            int currencyIndex = 0;
            int currencyIndexInDone = 0;
            int wireConnectionIndex = 0;
            foreach (IFLDPartConnection c in oldPart.AccessHelper.GetConnections())
            {
                int index = 1;
                // leftIns was filled in the same order in which oldPart's connections are
                // enumerated here, so comparing against the next unmatched entry is enough to spot
                // an absorbed input.
                if (currencyIndexInDone < leftIns.Count
                    && c == leftIns[currencyIndexInDone])
                {
                    IFLDPart coupAkutell = things[currencyIndex++];
                    foreach (IFLDPartConnection wCon in coupAkutell
                        .AccessHelper.GetConnections())
                    {
                        if (wCon.Pin.Dir == PinDirection.In)
                        {
                            index = Index(wCon.Wire, coupAkutell, wCon.UId);
                            // The absorbed part's input wires are moved one by one onto
                            // consecutive pins of the new part.
                            UpdateConnection(wCon.Wire, index,
                                newPart, newPart.Connections.Values[wireConnectionIndex].UId);
                            wireConnectionIndex++;
                        }
                        else
                        {
                            // The absorbed part's output wire only linked it to oldPart and is
                            // therefore scheduled for deletion.
                            wiresToDelete.Add(wCon.Wire);
                        }
                    }
                    ++currencyIndexInDone;
                }
                else
                {
                    IFLDWire wire2 = c.Wire;
                    if (wire2 != null)
                    {
                        index = Index(wire2, oldPart, c.UId);
                        // Non-absorbed connections keep their relative order; the pin counter also
                        // advances for unwired connections so later wires land on the matching
                        // pin.
                        UpdateConnection(wire2, index,
                            newPart, newPart.Connections.Values[wireConnectionIndex].UId);

                        // When the target is the output pin cPidOut, the old output's negation is
                        // carried over and the debug information is told about the rewiring.
                        if (newPart.Connections.Values[wireConnectionIndex].UId.Equals(cPidOut))
                        {
                            newPart.Connections.Values[wireConnectionIndex].Negated = c.Negated;
                            DI_ReduceChainedGate_UpdateDIForNewPartDuringRewire(oldPart, newPart, wire2);
                        }
                    }
                    wireConnectionIndex++;
                }
            }
            partsToDelete.Add(oldPart);

            // The net's parts and wires have changed, so Routed is cleared.
            Net.Routed = false;

            return true;
        }
        private bool DI_ReduceChainedGate_UpdateDIForNewPartDuringRewire(IFLDPart oldPart, IFLDPart newPart, IFLDWire oldWire)
        {
            bool couldUpdateDebugInformation = true;
            // The step is reported only when the debug creator implements the FBD conversion
            // interface; otherwise true is returned.
            if (Net.DebugUnitInformationCreator is Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)
            {
                couldUpdateDebugInformation = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).ReduceChainedGate_UpdateDIForNewPartDuringRewire(oldPart, newPart, oldWire);
            }
            return couldUpdateDebugInformation;
        }

        private void DeleteDrawingLayerRemnants(IFLDPartConnection c)
        {
            // Only wires on the drawing layer are removed, together with a reference at their
            // first end, which leaves the line-in connection open so it can join the powerline.
            if (c.Wire != null && c.Wire.Layer.IsLayerDrawing)
            {
                var oldRef = c.Wire.Connections[0] as IFLDReference;
                if (oldRef != null)
                {
                    Net.References.Delete(oldRef);
                }
                Net.Wires.Delete(c.Wire);
            }
        }        
        
        private bool DI_FdToLdDone()
        {
            bool couldUpdateDebugInformation = true;
            // Reports the end of the conversion; FBDToLAD is the only caller that acts on the
            // result and fails when this returns false.
            if (Net.DebugUnitInformationCreator is Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)
            {
                couldUpdateDebugInformation = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).FdToLdDone();
            }
            return couldUpdateDebugInformation;
        }        
        
        private bool DI_FdToLdConvertCheckSucceeded(CheckTreeForKopWiring wiring)
        {
            bool couldUpdateDebugInformation = true;
            if (Net.DebugUnitInformationCreator is Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)
            {
                // The interface receives a flag that is true only for classic wiring.
                bool bkopClassicIEC = (wiring == CheckTreeForKopWiring.Classic);
                couldUpdateDebugInformation = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).FdToLdConvertCheckSucceeded(bkopClassicIEC);
            }
            return couldUpdateDebugInformation;
        }

        /// <summary>
        /// It is direkt called by IEC and it is called by classic for AND blocks inside a network but without an output wire.
        /// </summary>
        /// <param name="wire">The origin wire of the AND block which will be rebuild as a contact.</param>
        /// <param name="iConnection">The input connection of the contact. This contact pin will not be part of the new cutted contact wire.</param>
        /// <returns>The list of cutted wire connections which are not part of the new contact wire.</returns>
        private IList<IFLDWireConnection> Cut(IFLDWire wire, IFLDWireConnection iConnection)
        {
            // Removes iConnection and every connection after it from the wire and returns those
            // that came after it, without iConnection itself. Example: a wire [R, P1, P2, P3] cut
            // at P1 becomes [R] and returns [P2, P3]. A null wire throws, and a connection that is
            // not on the wire returns null without changing anything.
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            int indexCut = wire.Connections.IndexOf(iConnection);

            if (indexCut < 0)
            {
                // No cutting because the given connection is not a part of the wire connections.
                return null;
            }
            IList<IFLDWireConnection> ret = TypedVector<IFLDWireConnection>.Create();

            for (int lNext = indexCut + 1; lNext < wire.AccessHelper.ConnectionCount; lNext++)
            {
                ret.Add(wire.Connections[lNext]);
            }

            // Removal runs from the end back to indexCut so that the remaining indices stay valid
            // while deleting.
            for (int l = wire.AccessHelper.ConnectionCount - 1; l >= indexCut; l--)
            {
                wire.Connections.RemoveAt(l);
            }

            return ret;
        }

        private IFLDPart FirstPart(IFLDWire wire)
        {
            return wire.FirstPart();
        }

        /// <summary>
        /// It is only called by classic and only if the IFLDPart output wire connection is null.
        /// </summary>
        /// <param name="and"></param>
        /// <param name="powerlines"></param>
        /// <returns>False if something goes wrong.</returns>
        private bool TransformAnds(IFLDPart and, IFLDList<IFLDPartConnection> powerlines)
        {
            // Classic conversion of one AND: negated first input and output are split off into Not
            // parts, then the first input's wire becomes the start of a series chain. Each feeder
            // of the middle inputs is placed after the previous one by TransformInner, the chain
            // end takes over the AND's output wiring, and the AND is deleted. Returns false for a
            // null AND or an unwired first input.
            bool result = true;

            if (and == null)
            {
                return false;
            }
            IFLDPartConnection mostLeftConnection = RebuildNegatedConnection(and, 0);
            // The cardinality of the first pin group is the number of inputs, which is also the
            // index of the output connection. Example: three inputs give the output at connection
            // 3.
            int mostRightConnectionIndex = and.FldPins[0].Cardinality;
            IFLDPartConnection mostRightConnection = null;
            IFLDWire outWire;
            and.AccessHelper.TryGetWire(cPidOut, out outWire);
            if (outWire != null)
            {
                // A wired output is rebuilt with a Not only when its wire has at least two ends
                // and the AND's own end is negated.
                if (outWire.AccessHelper.ConnectionCount >= 2 &&
                    outWire.Connections[0].AsPartConnection.Negated)
                {
                    mostRightConnection =
                        RebuildNegatedConnection(and, 
                        mostRightConnectionIndex);
                }
            }
            else
            {
                // An unwired output keeps its negation on the connection itself, so that flag is
                // checked directly.
                if (and.Connections.Values[mostRightConnectionIndex].Negated)
                {
                    mostRightConnection =
                            RebuildNegatedConnection(and, mostRightConnectionIndex);
                }
            }


            // Without a wire on the first input there is nothing to chain from, so the
            // transformation fails.
            IFLDWire wire = mostLeftConnection.Wire;
            if (wire != null)
            {
                var oldLeftFirstCon = wire;
                int iter = wire.Connections.IndexOf(mostLeftConnection);
                IList<IFLDWireConnection> restOfCon;
                restOfCon =
                    Cut(wire, mostLeftConnection);
                mostLeftConnection = null;
                IFLDWire last = oldLeftFirstCon;

                // Indices run from 1 to ConnectionsCount - 2, skipping the first input, which
                // started the chain, and the output. Example: three inputs plus output give i = 1
                // and 2.
                for (int i = 1; i <= and.AccessHelper.ConnectionsCount - 2; i++)
                {
                    IFLDPart first = FirstPart(
                        and.Connections.Values[i].Wire);
                    if (first != null)
                    {
                        // Each call returns the wire leaving the placed element, which becomes the
                        // start for the next one, so the feeders end up in series.
                        last = TransformInner(first,
                            powerlines, last);
                    }
                }

                DI_TransformAnds_AfterTransformInner(and, outWire, mostRightConnection, restOfCon, last);

                IFLDWire niWire;
                and.AccessHelper.TryGetWire(cPidOut, out niWire);
                if (niWire != null)
                {
                    // When the AND's output is wired, that wire and the chain end are joined by
                    // EmmitConnections together with the output's negation flag.
                    EmmitConnections(niWire, last, niWire.Connections[0].AsPartConnection.Negated);
                }
                else if (last.AccessHelper.ConnectionCount <= 1)
                {
                    // Without an output wire, a chain end with at most one connection leads
                    // nowhere, so its remaining end is detached and the wire deleted.
                    if (last.AccessHelper.ConnectionCount == 1)
                    {
                        last.Connections[0].Wire = null;
                    }
                    last.WireBuilder.Delete();
                    last = null;
                }
                if (restOfCon != null && restOfCon.Count > 0)
                {
                    // The connections cut off earlier go back onto the original first wire, so the
                    // other consumers of the first input stay connected.
                    oldLeftFirstCon.WireBuilder.Add(restOfCon);
                }

                if (niWire != null)
                {
                    niWire.WireBuilder.Delete();
                    niWire = null;
                }

                and.PartBuilder.Delete();
                and = null;
            }
            else
            {
                result = false;
            }

            return result;
        }

        private bool DI_TransformAnds_AfterTransformInner(
            IFLDPart and,
            IFLDWire origWireOut,
            IFLDPartConnection negWireCon,
            IList<IFLDWireConnection> connections,
            IFLDWire last)
        {
            bool couldUpdateDebugInformation = true;
            if (Net.DebugUnitInformationCreator is Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)
            {
                couldUpdateDebugInformation = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).TransformAnds_AfterTransformInner(and, origWireOut, negWireCon, connections, last);
            }
            return couldUpdateDebugInformation;
        }

        private IFLDWire TransformInner(
            IFLDPart firstPart,
            IFLDList<IFLDPartConnection> powerlines,
            IFLDWire last)
        {
            // Places firstPart in series after the wire last and returns the wire that leaves it,
            // which becomes the next last. Parts with a StdPx pin and P or N boxes are hooked to
            // last at StdPx, a Contact is hooked at its input and leaves the powerline list, an OR
            // becomes parallel branches from last, and a nested AND is flattened recursively. A
            // null part throws.
            if (firstPart == null)
            {
                throw new ArgumentNullException("firstPart");
            }

            var gfn = firstPart.GateFacade;
            var stdpx = PinID.Get(PinNames.StdPx);
            if (gfn.FamilyFacade.GetPins().ContainsKey(stdpx))
            {
                last.AddPart(firstPart, stdpx);
            }
            else
            {
                var gt = firstPart.GateFacade.GateType;
                switch (gt)
                {
                    case GateTypeInternal.Contact:
                        IFLDPartConnection coup =
                            firstPart.AccessHelper.GetConnection(cPidIn);
                        last.WireBuilder.AddConnection(coup);
                        // A contact fed from last is no longer open on the left, so it must not
                        // become part of the powerline.
                        powerlines.Remove(coup);
                        break;
                    case GateTypeInternal.O:
                        int cardOr = firstPart.FldPins[0].Cardinality;
                        for (int i = 0; i < cardOr; i++)
                        {
                            IFLDPartConnection oe = firstPart.Connections.Values[i];
                            // Each OR input's feeder is placed on last, and the OR input is
                            // attached to the wire leaving that feeder; with two contacts feeding
                            // the OR, both contacts start at last and run in parallel into the OR.
                            TransformInner(FirstPart(oe.Wire), powerlines, last).WireBuilder.AddConnection(oe);
                        }
                        break;
                    case GateTypeInternal.A:
                        int cardAnd = firstPart.FldPins[0].Cardinality;
                        for (int i = 0; i < cardAnd; i++)
                        {
                            // The nested AND's feeders are chained one after another, and last
                            // follows the chain end.
                            last = TransformInner(FirstPart(firstPart.Connections.Values[i].Wire), powerlines, last);
                        }
                        DI_TransformInner_AfterTransformationOfANDConnectionSons(firstPart);
                        {
                            IFLDWire wireOut;
                            firstPart.AccessHelper.TryGetWire(cPidOut, out wireOut);
                            // The nested AND and its output wire are deleted and the chain end is
                            // returned directly, skipping the output handling below.
                            wireOut.WireBuilder.Delete();
                            wireOut = null;
                        }
                        firstPart.PartBuilder.Delete();
                        firstPart = null;
                        return last;
                    case GateTypeInternal.PBox:
                    case GateTypeInternal.NBox:
                        last.AddPart(firstPart, PinID.Get(PinNames.StdPx));
                        break;
                    default:
                        // Any other gate type inside an AND aborts the conversion with a
                        // NetException.
                        throw new NetException("Fehler beim Umwandel von FUP nach KUP: " + firstPart.GateFacade.GateType + " kann nicht innerhalb eines AND sein oder wurde noch nicht implementiert.");
                }
            }

            IFLDWire niLast = firstPart.AccessHelper.GetWire(PinNames.Out);
            // The element's output wire loses its end at index 1, its old link toward the
            // consumer, before it is handed back as the new chain end.
            niLast.Connections.RemoveAt(1);
            return niLast;
        }

        private bool DI_TransformInner_AfterTransformationOfANDConnectionSons(IFLDPart andPart)
        {
            bool couldUpdateDebugInformation = true;
            if (Net.DebugUnitInformationCreator is Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)
            {
                couldUpdateDebugInformation = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).TransformInner_AfterTransformationOfANDConnectionSons(andPart);
            }
            return couldUpdateDebugInformation;
        }

        /// <summary>
        /// It is called by classic and IEC to rebuild one AND block inside the network.
        /// It is called by classic and IEC to rebuild one AND block
        /// which is positioned direct after one input pin.
        /// </summary>
        /// <param name="and"></param>
        /// <param name="powerlines"></param>
        /// <returns>False if something goes wrong.</returns>
        private bool RebuildAnd(
            IFLDPart and,
            IList<IFLDPartConnection> powerlines)
        {
            // IEC conversion of one AND, processing inputs from last to first: the last input's
            // driver takes over the AND's output, and each input to its left is rewired to feed
            // the line-in of the part driving the input to its right. Example: contacts C1, C2 and
            // C3 on inputs 0 to 2 with the output to coil Q become C1 to C2 to C3 to Q. Visited
            // makes a second call for the same AND return at once.
            bool result = true;
            if (and == null)
            {
                return false;
            }

            if (and.Visited)
            {
                return result;
            }

            and.Visited = true;

            int lastIndex = and.FldPins[0].Cardinality;
            int index = lastIndex - 1;
            // The last input is rebuilt first; a negated one gets a Not part in front of it.
            IFLDWire wire = RebuildNegatedConnection(and, index).Wire;

            IFLDWire oldWire;
            and.AccessHelper.TryGetWire(PinNames.Out, out oldWire);
            if (oldWire != null)
            {
                // Here a negated output is rebuilt only when its wire has more than two ends.
                if (oldWire.AccessHelper.ConnectionCount > 2 &&
                    oldWire.Connections[0].AsPartConnection.Negated)
                {
                    oldWire = RebuildNegatedConnection(and, lastIndex).Wire;
                }
            }

            IList<IFLDWireConnection> cutted = null;

            // A two-ended last input wire simply loses its AND end; a wider wire is cut at the
            // AND's end instead, and the connections after it are kept in cutted for reattachment.
            if (wire.AccessHelper.ConnectionCount <= 2)
            {
                wire.Connections.RemoveAt(1);

            }
            else
            {
                /* The display order in wire from bottom to top is the
                    * reverse insert order. So we cut the connection
                    * AFTER the actual and. */
                IFLDWireConnection c = null;
                foreach (IFLDPartConnection coupl in wire.AccessHelper.GetPartConnections())
                {
                    // Cnt pins are skipped when searching for the AND's end on this wire.
                    if (coupl != null && coupl.UId.Name != PinNames.Cnt
                        && coupl.Part.UId == and.UId)
                    {
                        c = coupl;
                        break;
                    }
                }
                cutted = Cut(wire, c);
            }

            if (oldWire != null)
            {
                // The remaining input wire takes over the output wiring through EmmitConnections,
                // with the output's negation flag.
                EmmitConnections(oldWire, wire, oldWire.Connections[0].AsPartConnection.Negated);
            }
            else if (wire.AccessHelper.ConnectionCount <= 1)
            {
                // Without an output wire, an input wire reduced to at most one end is detached and
                // deleted.
                if (wire.AccessHelper.ConnectionCount == 1)
                {
                    wire.Connections[0].Wire = null;
                }

                wire.WireBuilder.Delete();
            }

            if (cutted != null && cutted.Count > 0)
            {
                wire.WireBuilder.Add(cutted);
            }


            while (index > 0)
            {
                // The part at the start of the current wire is about to be fed from the left in
                // series, so its In connection leaves the powerline list.
                if (powerlines.Count > 0)
                {
                    IFLDPartConnection con;
                    if (((IFLDPartConnection)wire.Connections[0]).Part
                        .AccessHelper.TryGetConnection(PinNames.In, out con))
                    {
                        powerlines.Remove(con);
                    }
                }
                index--;
                IFLDPartConnection next =
                    RebuildNegatedConnection(and, index);
                wire = next.Wire;
                // akt is the part driving input index + 1, that is, the element that the signal on
                // input index must now feed.
                IFLDPart akt =
                    and.Connections.Values[index + 1].Wire.Connections[0]
                        .AsPartConnection.Part;
                if (akt.GateFacade.GateType != GateTypeInternal.O)
                {
                    // For a part other than an OR, the AND end of the wire is moved onto akt's
                    // line-in pin, putting the two drivers in series.
                    UpdateConnection(wire, Index(wire, next.Part, next.UId), akt,
                                akt.GateFacade.GetLineInPin()?.UId);
                }
                else
                {
                    // An OR cannot take the series input on a single pin, so the wire is cut at
                    // the AND's input and connected to every leftmost open connection of the OR's
                    // branches, which leave the powerline list; the cut-off rest goes back
                    // afterwards.
                    IList<IFLDWireConnection> leftOver =
                            Cut(wire, next);
                    foreach (IFLDPartConnection coup
                        in GetLeftMostOpenConnections(akt, powerlines))
                    {
                        wire.WireBuilder.AddConnection(coup);
                        powerlines.Remove(coup);
                    }

                    wire.WireBuilder.Add(leftOver);
                }
            }
            // The AND's output wire and the AND itself are deleted only after every input has been
            // rewired.
            if (oldWire != null)
            {
                oldWire.WireBuilder.Delete();
                oldWire = null;
            }

            and.PartBuilder.Delete();
            and = null;

            return result;
        }

        private IList<IFLDPartConnection> GetLeftMostOpenConnections(
            IFLDPart part,
            IList<IFLDPartConnection> powerlines)
        {
            // Returns the leftmost open input connections reachable upstream from each input of
            // the given part, in the order found and without duplicates. Each input is followed to
            // its driver: ORs are searched recursively, ANDs are rebuilt first, contacts yield
            // their In connection, and other parts yield their En or else StdPx connection. A null
            // part throws.
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            IFLDList<IFLDPartConnection> ret = TypedVector<IFLDPartConnection>.Create();
            foreach (IFLDPartConnection inparameter in part.Connections.Values)
            {
                if (inparameter.Pin.Dir == PinDirection.In)
                {
                    IFLDPartConnection me = inparameter;
                    IFLDWire item = inparameter.Wire;
                    while (item != null)
                    {
                        // The wire's first end is treated as a part connection, the driver of this
                        // input.
                        IFLDPart last = ((IFLDPartConnection)item.Connections[0]).Part;
                        switch (last.GateFacade.GateType)
                        {
                            case GateTypeInternal.O:
                                foreach (IFLDPartConnection nt in
                                    GetLeftMostOpenConnections(last, powerlines))
                                {
                                    ret.AddUnique(nt);
                                }

                                // After the recursion, the walk continues from the first collected
                                // connection.
                                me = ret[0];
                                break;
                            case GateTypeInternal.A:
                                // After RebuildAnd the AND is gone, and the walk re-reads me's
                                // wire, which now starts at another part.
                                RebuildAnd(last, powerlines);
                                break;
                            default:
                                {
                                    if (last.GateFacade.GateType == GateTypeInternal.Contact)
                                    {
                                        me = last.AccessHelper.GetConnection(PinNames.In);
                                    }
                                    else
                                    {
                                        if (!last.AccessHelper
                                            .TryGetConnection(PinNames.En, out me))
                                        {
                                            last.AccessHelper
                                                .TryGetConnection(PinNames.StdPx, out me);
                                        }
                                        if (me != null && me.Wire != null)
                                        {
                                            IFLDWire wire = me.Wire;
                                            IFLDWireConnection firstie = wire.Connections[0];
                                            if (firstie is IFLDReference)
                                            {
                                                var oldRef = firstie as IFLDReference;
                                                // A reference without a display name is a
                                                // placeholder: it and its wire are removed so the
                                                // connection becomes open and can be fed from the
                                                // left. A named reference gets a Contact built in
                                                // front of it instead.
                                                if (oldRef.DisplayName == null)
                                                {
                                                    oldRef.Wire = null;
                                                    wire.Connections[0] = null;
                                                    oldRef.ReferenceBuilder.Delete();
                                                    oldRef = null;
                                                    wire.Connections.Clear();
                                                    wire.WireBuilder.Delete();
                                                    wire = null;
                                                    me.Wire = null;
                                                }
                                                else
                                                {
                                                    BuildContact(me.Wire);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                }
                        }
                        // The walk repeats from me's wire until me is an unwired connection, which
                        // is then collected.
                        item = me.Wire;
                    }
                    ret.AddUnique(me);
                }
            }

            return ret;
        }

        /// <summary>
        /// Checks whether the wire represents a 'Contact'.
        /// </summary>
        private bool NegatedInput(IFLDWire wire)
        {
            // True only for a two-ended wire whose end at index 1 is a negated boolean input; as a
            // side effect that input's negation is cleared, so the caller can move it onto a
            // contact. Null or other wires return false without changes.
            if (wire == null)
            {
                return false;
            }
            if (wire.AccessHelper.ConnectionCount != 2
                || !(wire.Connections[1] is IFLDPartConnection))
            {
                return false;
            }

            IFLDPartConnection ipc = wire.Connections[1] as IFLDPartConnection;
            if (ipc.Pin.Dir != PinDirection.In
                || ipc.Pin.Type != Types.DOLExternal.TypeSystem.TypeClass.Bool
                || !ipc.Negated)
            {
                return false;
            }

            ipc.Negated = false;
            return true;
        }

        /// <summary>
        /// </summary>
        /// <param name="start">The wire which should contain the contact.</param>
        /// <param name="contactAddMode">The position of the contact ('Insert' is left and 'Append' is right).</param>
        /// <param name="contactAddIndex">Index for the Contact Operation (as 'Insert').</param>
        /// <returns>Generated 'Contact'.</returns>
        private IFLDPart BuildContact(IFLDWire start,
            ElementAddMode contactAddMode = ElementAddMode.Append,
            int contactAddIndex = -1)
        {
            // Turns the start wire into a contact: the new Contact part is created with the given
            // add mode and index, a new wire leaves its output, EmmitConnections is called with
            // the start wire and the new wire, and the start wire is then attached to the
            // contact's Neg pin. The contact takes the comment ID of the consumer at index 1, so
            // that end must be a part connection.
            IFLDPart contact = Net.NetBuilder
                                .CreatePart(partType: GateTypeInternal.Contact,
                                            addMode: contactAddMode,
                                            addIndex: contactAddIndex);
            contact.Expand(); // namely from one IN pin to 3 pins

            contact.CommentId = (start.Connections[1] as IFLDPartConnection).CommentId;

            // A negated consumer input becomes a negated Neg pin on the contact, and NegatedInput
            // clears the consumer's own flag.
            if (NegatedInput(start))
            {
                contact.SetNegated(PinID.Get(PinNames.Neg));
            }

            IFLDWire wire = NetBuilder.CreateWire();
            DI_BuildContact_AfterContactPartAndWireInstanceCreation(start, contact, wire);
            wire.AddPart(contact, cPidOut);
            EmmitConnections(start, wire);
            start.AddPart(contact, PinID.Get(PinNames.Neg));
            DI_BuildContact_AfterContactPartIsWired(contact);

            return contact;
        }

        private bool DI_BuildContact_AfterContactPartAndWireInstanceCreation(IFLDWire start, IFLDPart contact, IFLDWire wire)
        {
            bool couldUpdateDebugInformation = true;
            if (Net.DebugUnitInformationCreator is Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)
            {
                couldUpdateDebugInformation = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).BuildContact_AfterContactPartAndWireInstanceCreation(start, contact, wire);
            }
            return couldUpdateDebugInformation;
        }

        private bool DI_BuildContact_AfterContactPartIsWired(IFLDPart contact)
        {
            bool couldUpdateDebugInformation = true;
            if (Net.DebugUnitInformationCreator is Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)
            {
                couldUpdateDebugInformation = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).BuildContact_AfterContactPartIsWired(contact);
            }
            return couldUpdateDebugInformation;
        }

        private IFLDPartConnection RebuildNegatedConnection(IFLDPart and, int index)
        {
            // Returns the connection at index; a negated one first gets a Not part wired in by
            // BuildNot, which also clears the flag. A null part throws.
            if (and == null)
            {
                throw new ArgumentNullException("and");
            }

            var output = and.Connections.Values[index];
            if (output.Negated)
            {
                BuildNot(output);
            }
            return output;
        }

        private bool DI_BuildNot_AfterNotPartInstanceCreation(IFLDPartConnection connection, IFLDPart notPart)
        {
            bool couldUpdateDebugInformation = true;
            if (Net.DebugUnitInformationCreator is Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)
            {
                couldUpdateDebugInformation = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).BuildNot_AfterNotPartInstanceCreation(connection, notPart);
            }
            return couldUpdateDebugInformation;
        }

        private bool DI_BuildNot_AfterNotPartIsWired(IFLDPartConnection connection)
        {
            bool couldUpdateDebugInformation = true;
            if (Net.DebugUnitInformationCreator is Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)
            {
                couldUpdateDebugInformation = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).BuildNot_AfterNotPartIsWired(connection);
            }
            return couldUpdateDebugInformation;
        }

        private IFLDPart BuildNot(IFLDPartConnection connection)
        {
            // Replaces the negation of a connection with a Not part between the connection and its
            // wire. For an input, the existing wire is moved to the Not's input and a new wire
            // runs from the Not's output to the connection; for an output, the existing wire is
            // moved to the Not's output and a new wire runs from the connection to the Not's
            // input. A null connection throws.
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            int insertIndexNot;
            // A Not in front of an input is placed by GetPartInsertIndex; a Not behind an output
            // is placed right after the part.
            if (connection.Pin.IsInDir)
            {
                insertIndexNot = GetPartInsertIndex(connection);
            }
            else
            {
                insertIndexNot = connection.Part.PartIndexInNetPartsList + 1;
            }

            IFLDPart newPart = connection.Net.NetBuilder.CreatePartForNot(
                partType: GateTypeInternal.Not,
                addMode: ElementAddMode.Insert,
                addIndex: insertIndexNot);

            DI_BuildNot_AfterNotPartInstanceCreation(connection, newPart);

            IFLDWire wire = connection.Wire;
            // An unwired connection keeps no old wire to move, so only the new wire between the
            // connection and the Not is built.
            if (wire != null)
            {
                int index = Index(wire, connection.Part, connection.UId);
                if (connection.Pin.Dir == PinDirection.In)
                {
                    UpdateConnection(wire, index, newPart, cPidIn);
                }
                else
                {
                    UpdateConnection(wire, index, newPart, cPidOut);
                }
            }

            connection.Negated = false;
            wire = connection.Net.NetBuilder.CreateWire();
            if (connection.Pin.Dir == PinDirection.In)
            {
                wire.AddPart(newPart, cPidOut);
                wire.WireBuilder.AddConnection(connection);
            }
            else
            {
                wire.WireBuilder.AddConnection(connection);
                wire.AddPart(newPart, cPidIn);
            }

            DI_BuildNot_AfterNotPartIsWired(connection);

            return newPart;
        }

        /// <summary>
        /// Checks for invalid negated bool input and saves this connection in connections list.
        /// </summary>
        /// <param name="part">The part which should get checked.</param>
        /// <param name="connections">The list of negated connections.</param>
        private void NegatedBoolInputs(IFLDPart part,
            IFLDList<IFLDPartConnection> connections)
        {
            // Collects the connections of the part whose negation must be handled later by
            // HandleNegatedConnections. Negated boolean pins, wired or not, negated Joker outputs
            // and negated Joker inputs are collected, except that wired Neg pins fall through to
            // the later branches. Unwired negated non-boolean pins have their negation dropped
            // here. A null part throws.
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            foreach (IFLDPartConnection connection in part.Connections.Values)
            {
                // The branch order matters: an unwired negated boolean pin is caught here before
                // the branch below that only clears unwired negations.
                if (connection.Wire == null && connection.Negated
                    && connection.Pin.Type == Types.DOLExternal.TypeSystem.TypeClass.Bool)
                {
                    connections.Add(connection);
                }
                else if (connection.Wire != null && connection.Negated
                    && !connection.Pin.UId.Equals(PinNames.Neg)
                    && (connection.Wire.AccessHelper.ConnectionCount == 2
                            || connection.Wire.AccessHelper.ConnectionCount >= 3)
                    && connection.Pin.Type == Types.DOLExternal.TypeSystem.TypeClass.Bool)
                {
                    connections.Add(connection);
                }
                else if (connection.Part != null
                    && connection.Part.GateFacade.GateType == GateTypeInternal.Joker
                    && connection.Pin.UId.Name == PinNames.Out
                    && connection.Negated)
                {
                    /* this is a joker with additional boolparameter negation
                             * that should result in negated coil:
                             * Instruction: = REAL_Wert1 > "Tag_1Kopie".RealKonstante;
                             *                       = "Tag_1Kopie".BoolKonstante(neg);
                             */
                    connections.Add(connection);
                }
                else if (connection.Wire == null && connection.Negated)
                {
                    // Reached only for unwired negated pins that are not boolean and not a Joker
                    // output, so the negation is simply dropped.
                    connection.Negated = false;
                }
                else if (connection.Negated && connection.Part != null
                    && connection.Part.GateFacade.GateType == GateTypeInternal.Joker
                    && connection.Pin.UId.Name == PinNames.In)
                {
                    connections.Add(connection);
                }
            }
        }

        private bool IsNeglegted(IFLDPartConnection c)
        {
            // True for an unwired connection or one whose wire is not on the code layer, false for
            // null or for a code-layer wire; FBDToLAD uses it to find line-in connections that
            // need the powerline.
            if (c == null)
            {
                return false;
            }
            return c.Wire == null ? true
                : (!c.Wire.Layer.IsLayerCode ? true : false);

        }

        private bool IsContactWireAnyLayer(IFLDWire wire)
        {
            // Narrows IsContactWire: code-layer wires qualify, and so do wires with more than two
            // ends. For other two-ended wires, a Gate-family consumer qualifies; a consumer's
            // line-in pin qualifies unless the reference is empty and the pin is not negated; a
            // CallBox qualifies only for a negated numbered input; everything else is rejected.
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }
            if (IsContactWire(wire))
            {
                if (wire.Layer.IsLayerCode)
                {
                    return true;
                }
                else if (wire.AccessHelper.ConnectionCount == 2
                    && wire.Connections[1] is IFLDPartConnection)
                {
                    var conR = wire.Connections[0] as IFLDReference;
                    var conL = wire.Connections[1] as IFLDPartConnection;
                    var parL = conL.Part;
                    var opL = parL.GateFacade.GetLineInPinID();
                    // An empty reference has no ident and a null or empty display name.
                    bool emptyL = string.IsNullOrEmpty(conR.DisplayName)
                        && conR.Ident == null;

                    if (parL != null && parL.GateFacade.FamilyFacade
                            .FamilyType == FamilyType.Gate)
                    {
                        return true;
                    }
                    else if (conL.Pin.UId == opL)
                    {
                        // An empty, non-negated reference on a line-in pin needs no contact and is
                        // rejected here.
                        if (emptyL && !conL.Negated)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else if (parL != null && parL.GateFacade.FamilyFacade
                        .FamilyType == FamilyType.CallBox)
                    {
                        if (conL.UId is NumberedPinID && conL.Pin.Dir == PinDirection.In
                            && conL.Negated)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                else if (wire.AccessHelper.ConnectionCount > 2)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsContactWire(IFLDWire wire)
        {
            // True when the wire starts at a reference and every later end is an input pin of a
            // part that is neither a TriggerContact family part nor a Contact, and that accepts a
            // boolean unless the part is a Joker. Fewer than two ends returns false, and a null
            // wire throws.
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            //condition: first connection is a reference, second to (x-1) both aren't and equal ConnectionCtype / not (x-1)= in
            if (wire.Connections.Count < 2
                || (!(wire.Connections[0] is IFLDReference)))
            {
                return false;
            }
            for (int i = 1; i < wire.Connections.Count; i++)
            {
                if (!(wire.Connections[i] is IFLDPartConnection))
                {
                    return false;
                }
                var part = wire.Connections[i] as IFLDPartConnection;
                if (part.Pin.Dir != PinDirection.In ||
                        part.Part.GateFacade.FamilyFacade.FamilyType ==
                        FamilyType.TriggerContact || part.Part.GateFacade.GateType == GateTypeInternal.Contact ||
                        (!part.Pin.AcceptsBool()
                            && (part.Part.GateFacade.GateType !=
                                GateTypeInternal.Joker)))
                {
                    return false;
                }
            }

            // With a single consumer, a non-Gate part qualifies only if this wire is its first
            // input or the input is negated. Example: a reference on the second, non-negated input
            // of a box is not a contact wire and stays an operand.
            if (wire.Connections.Count == 2)
            {
                IFLDPartConnection p = wire.Connections[1].AsPartConnection;
                if (p == null)
                {
                    return false;
                }
                IFLDPart part = p.Part;
                if (part.GateFacade.FamilyFacade.FamilyType != FamilyType.Gate
                    && part.GateFacade.GetFirstInputConnection().Wire != wire && !p.Negated)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each wire runs from a part's line-out to a reference. An empty reference is unplugged
        /// and deleted together with its wire; otherwise a Coil is inserted so that the part drives
        /// the coil's line-in while the reference moves onto a new wire that feeds the coil's
        /// operand pin. A null list does nothing.
        /// </summary>
        private void CreateCoilsFromCoilWires(IList<IFLDWire> coilWires)
        {
            if (coilWires != null)
            {
                foreach (IFLDWire coilWire in coilWires)
                {
                    IFLDReference referenceConnection =
                        coilWire.Connections[1].AsReference;
                    if (referenceConnection.Ident == null
                        && string.IsNullOrEmpty(referenceConnection.DisplayName))
                    {
                        coilWire.Connections[0].AsPartConnection.Wire = null;
                        referenceConnection.ReferenceBuilder.Delete();
                        referenceConnection = null;
                        coilWire.WireBuilder.Delete();
                    }
                    else
                    {
                        IFLDPart coil =
                            Net.NetBuilder.CreatePart(partType: GateTypeInternal.Coil);
                        coil.Expand(); // namely from one OUT pin to 2 pins

                        IFLDWire newWire = NetBuilder.CreateWire();
                        // The reference is removed from the old wire before the coil's line-in is
                        // added, so the old wire ends at the coil and the reference can be moved
                        // to the new wire.
                        coilWire.WireBuilder.Remove(connectionIndex: 1);
                        coilWire.WireBuilder.AddConnection(coil.AccessHelper.GetLineInConnection());
                        newWire.WireBuilder
                            .AddConnection(referenceConnection);
                        newWire.AddPart(coil, coil.GateFacade.GetOperandPin().UId); //only works, if we use a reference here.
                    }
                }
            }
        }


        private void ConvertWiresToContacts()
        {
            IList<IFLDWire> contactWires = TypedVector<IFLDWire>.Create();

            //ausgaenge und spulenwires zusammen sammeln

            IList<IFLDWire> coilWires = TypedVector<IFLDWire>.Create();

            // Wires are only classified in this loop and converted afterwards, so Net.Wires is not
            // changed while it is being enumerated. Contact wires are tested first, so a wire that
            // qualifies as both is handled as a contact.
            foreach (IFLDWire wire in Net.Wires.Values)
            {
                if (IsContactWireAnyLayer(wire))
                {
                    contactWires.Add(wire);
                    continue;
                }
                else if (wire.AccessHelper.ConnectionCount == 2
                    && wire.Connections[1] is IFLDReference
                    && wire.Connections[0] is IFLDPartConnection)
                {
                    IFLDPartConnection ct;
                    // A wire counts as a coil wire only when its first end is the driving part's
                    // line-out connection.
                    if (wire.Connections[0].AsPartConnection.Part.AccessHelper
                        .TryGetLineOutConnection(out ct) && ct != null
                        && ct.Pin.UId == wire.Connections[0].AsPartConnection.Pin.UId)
                    {
                        coilWires.Add(wire);
                    }
                }
            }

            CreateContactsFromContactWires(contactWires);
            CreateCoilsFromCoilWires(coilWires);
        }

        /// <summary>
        /// Resolves each collected negation. On a Flag-family part the flag is cleared and the
        /// negation of the flag's first connection is toggled. An unwired Joker connection gets a
        /// Not, other unwired connections lose the negation, an input whose wire's first reference
        /// has a null ident loses it, and all remaining cases get a Not. A null list does nothing.
        /// </summary>
        private void HandleNegatedConnections(
            IList<IFLDPartConnection> negatedConnections)
        {
            if (negatedConnections != null)
            {
                foreach (IFLDPartConnection c in negatedConnections)
                {
                    if (c.Part != null && c.Part.GateFacade.FamilyFacade.FamilyType == FamilyType.Flag)
                    {
                        IFLDPart flagpart = c.Part;
                        c.Negated = false;
                        if (flagpart.Connections.Values[0].Negated)
                        {
                            flagpart.Connections.Values[0].Negated = false;
                        }
                        else
                        {
                            flagpart.Connections.Values[0].Negated = true;
                        }
                    }
                    else if (c.Wire == null && c.Part.GateFacade.GateType == GateTypeInternal.Joker)
                    {
                        BuildNot(c);
                    }
                    else if (c.Wire == null) //normal Negative
                    {
                        c.Negated = false;
                    }
                    else if (c.Pin.Dir == PinDirection.In)
                    {
                        IFLDReference r = c.Wire.AccessHelper.GetReferences().FirstOrDefault();
                        if (r != null && r.Ident == null)
                        {
                            c.Negated = false;
                        }
                        else
                        {
                            BuildNot(c);
                        }
                    }
                    else
                    {
                        BuildNot(c);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one powerline wire holding every given connection and sorts it; a null or empty
        /// list creates nothing and returns false, which FBDToLAD treats as failure.
        /// </summary>
        private bool TryCreatePowerline(IList<IFLDPartConnection> powerlines)
        {
            if (powerlines != null && powerlines.Count > 0)
            {
                IFLDWire powerline =
                    NetBuilder.CreateWire();
                powerline.Powerline = true;
                foreach (IFLDPartConnection iFLDPartConnection in powerlines)
                {
                    powerline.WireBuilder.AddConnection(iFLDPartConnection);
                }
                SortConnectionsInPowerline(powerline);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts the powerline connection list. 
        /// If a part is inbetween the powerlines with a powerline connection at the line in pin, 
        /// this part should get sort at the leftmost position.
        /// </summary>
        /// <param name="powerlineWire">Powerline we want to have sorted.</param>
        private static void SortConnectionsInPowerline(IFLDWire powerlineWire)
        {
            // Moves each powerline connection that is its part's line-in so that it sits just
            // before the first connection whose part has a list index at least as large as that of
            // the part where its feeding chain starts, or at the end if there is none. Example:
            // for [P5, P2, P9] where P5's other input is fed by a chain starting at index 7, P5
            // moves between P2 and P9.
            if (powerlineWire.AccessHelper.ConnectionCount > 1)
            {
                // A snapshot is enumerated because connections are removed and re-inserted inside
                // the loop.
                foreach (IFLDPartConnection con in powerlineWire.Connections.ToArray())
                {
                    IFLDPart conPart = con.Part;
                    IFLDPartConnection conPartLineIn;
                    if (conPart != null && conPart.AccessHelper.TryGetLineInConnection(out conPartLineIn) 
                        && con == conPartLineIn)
                    {
                        IFLDPart nextPart = GetPartConnectedToNextParameterConnection(con);
                        nextPart = MoveToPartConnectedToPowerline(nextPart);

                        if (nextPart != null)
                        {
                            // In this part we search for the insert index.
                            int insertIndex = nextPart.PartIndexInNetPartsList;
                            powerlineWire.Connections.Remove(con);
                            for (int i = 0; i < powerlineWire.AccessHelper.ConnectionCount; i++)
                            {
                                IFLDPartConnection connectionPowerlineConnections =
                                    powerlineWire.Connections[i].AsPartConnection;
                                //This works because connection.Part.PartIndexInNetPartsList cannot be -1 here because is the connected to a wire.
                                if (connectionPowerlineConnections != null
                                    && connectionPowerlineConnections.Part.PartIndexInNetPartsList
                                    >= insertIndex)
                                {
                                    // So we insert the connection at the right index to sort in ascending order.
                                    powerlineWire.Connections
                                        .Insert(i, con);
                                    break;
                                }
                            }
                            // No connection with a larger or equal index was found, so the
                            // connection is appended at the end.
                            if (powerlineWire.Connections.IndexOf(con) < 0)
                            {
                                powerlineWire.Connections
                                    .Insert(powerlineWire.AccessHelper.ConnectionCount, con);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves connection to the first positioned part connected to powerline wire.
        // This is done to handle NOT-GATES which are connected to PowerLines
        /// </summary>
        /// <param name="nextPart">Current next part.</param>
        /// <returns></returns>
        private static IFLDPart MoveToPartConnectedToPowerline(IFLDPart nextPart)
        {
            // Follows line-in wires upstream while they are not powerlines and returns the first
            // part whose line-in is on a powerline or that has no line-in. It returns null when a
            // wire does not start at a part connection or when the input is null.
            bool isLineInConnected;
            do
            {
                isLineInConnected = false;
                IFLDPartConnection lineInConnection;
                if (nextPart != null &&
                    nextPart.AccessHelper.TryGetLineInConnection(out lineInConnection)
                    && lineInConnection != null
                    && !lineInConnection.Wire.Powerline)
                {
                    var part = lineInConnection.Wire?.Connections[0]?.AsPartConnection?.Part;
                    nextPart = part;
                    isLineInConnected = true;
                }
            } while (isLineInConnected);
            return nextPart;
        }
        
        /// <summary>
        /// Get the first part connected to wire connection with another than powerline connection
        /// </summary>
        /// <param name="powerlineCon">Initial powerline connection. The search starts here</param>
        /// <returns></returns>
        private static IFLDPart GetPartConnectedToNextParameterConnection(IFLDPartConnection powerlineCon)
        {
            // Returns the driver of the first wired input, other than the given connection, whose
            // wire starts at a part connection; null when there is none or the input is null.
            return powerlineCon?.Part?.Connections?.Values?
            .Where(pCon => pCon != powerlineCon && pCon.Pin.IsInDir
            && pCon.Wire != null && pCon.Wire.Connections[0]?.AsPartConnection != null)
            .Select(pCon=>pCon.Wire.Connections[0].AsPartConnection.Part)
            .FirstOrDefault();
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// generic method to transform any AND/FBD program into a IEC/KOP program
        /// </summary>
        /// <param name="wiring">the desired wiring style (IEC or KOP)</param>
        /// <returns>Return false, if something goes wrong.</returns>
        private bool FBDToLAD(CheckTreeForKopWiring wiring)
        {
            // A net without parts, wires and references gets only an empty powerline and counts as
            // converted.
            if (Net.Parts.Count == 0
                && Net.Wires.Count == 0
                && Net.References.Count == 0)
            {
                IFLDWire powerline = NetBuilder.CreateWire();
                powerline.Powerline = true;
                Net.Routed = false;
                return true;
            }

            #region Needs at least for(lastgate) translation a tree

            if (Tree == null)
            {
                /* This tries to determine whether there are loops in the graph.
                     * In principle, there is not possible to distinct between
                     * intended loops for a rs/sr latch or loops caused by tabs.
                     **/
                foreach (IFLDPart part in Net.Parts.Values)
                {
                    // A tree is built only when an RS or SR part is present.
                    if (part.GateFacade.GateType == GateTypeInternal.Rs
                        || part.GateFacade.GateType == GateTypeInternal.Sr)
                    {
                        Net.AccessHelper.GetNewFldToTree()
                            .ToTree(true, true, false);
                        break;
                    }
                }
            }

            CheckForNestedTABsForKOP oCheckNestedTabs = new CheckForNestedTABsForKOP(Net);
            if (oCheckNestedTabs.RunCheck(Tree))
            {
                return false;
            }
            Tree = null; // conversion will change net so we invalidate tree 

            #endregion

            // From here on the net is changed, so a failure in a later step leaves a partly
            // converted net.
            if (!IsConvertableFdToLd(wiring, out var ands))
            {
                return false;
            }

            DI_FdToLdConvertCheckSucceeded(wiring);

            ConvertWiresToContacts();
            // IEC rebuilding uses Visited as its guard, so the flag is reset on every collected
            // AND first.
            if (wiring == CheckTreeForKopWiring.IEC)
            {
                foreach (IFLDPart iFLDPart in ands)
                {
                    iFLDPart.Visited = false;
                }
            }
            // This list collects the open connections that end up on the powerline; the AND
            // rewriting fills and prunes it.
            IFLDList<IFLDPartConnection> negatedBoolConnections = TypedVector<IFLDPartConnection>.Create();
            foreach (IFLDPart and in ands)
            {
                switch (wiring)
                {
                    case CheckTreeForKopWiring.Classic:
                        if (!TransformAnds(and, negatedBoolConnections))
                        {
                            return false;
                        }
                        break;
                    case CheckTreeForKopWiring.IEC:
                        if (!RebuildAnd(and, negatedBoolConnections))
                        {
                            return false;
                        }
                        break;
                }
            }

            // Chained gates are merged only after all ANDs have been dissolved; the result is not
            // checked.
            ReduceChainedLogic();

            IFLDList<IFLDPartConnection> negatedConnections = TypedVector<IFLDPartConnection>.Create();
            foreach (IFLDPart ndj in Net.Parts.Values)
            {
                IFLDPartConnection c;
                if (!ndj.AccessHelper.TryGetLineInConnection(out c))
                {
                    c = null;
                }
                // An open or non-code line-in connection is added to the powerline list, and its
                // drawing-layer wire is removed when AddUnique does not return -1.
                if (IsNeglegted(c)
                    && negatedBoolConnections.AddUnique(c) != -1)
                {
                    DeleteDrawingLayerRemnants(c);
                }
                NegatedBoolInputs(ndj, negatedConnections);
            }

            HandleNegatedConnections(negatedConnections);

            if (!TryCreatePowerline(negatedBoolConnections))
            {
                return false;
            }
            // When every part is gone, an empty powerline is still created, as for an empty net.
            if (Net.Parts.Count == 0)
            {
                IFLDWire powerline =
                    NetBuilder.CreateWire();
                powerline.Powerline = true;
            }
            Net.Routed = false;

            if (!DI_FdToLdDone())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts the net with classic wiring, dissolving ANDs through TransformAnds.
        /// </summary>
        public bool FBDClassicToLADClassic()
        {
            return 
            FBDToLAD(CheckTreeForKopWiring.Classic);
        }

        /// <summary>
        /// Converts the net with IEC wiring, dissolving ANDs through RebuildAnd.
        /// </summary>
        public bool FBDIecToLADIec()
        {
            return 
            FBDToLAD(CheckTreeForKopWiring.IEC);
        }

        #endregion
    }

    #endregion
}
