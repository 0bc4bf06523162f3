namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DOL;
    using DOL.TypedLists;
    using DOL.DOLPrivate.GateInterface;
    using NetWrapperV12_0;
    using TreeWrapperV12_0;
    using DOL.DOLPrivate.FLDInterface;
    using DebugInformation;
    using DOL.NetElement;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.BlockLogic.FLDiagram;
    using BlockHandling.DOLExternal;
    using NetWrapper;
    using FLDiagram;

    /// <summary>
    /// Implementation of specific operations for classic target V12.0 debug information needed by class LanguageConvertHelper.
    /// A platform adaption will create accordingly other implementations for other targets (Compact V17).
    /// </summary>
    internal class LanguageConvertHelperImplementationClassicV12_0
    {
        /// <summary>
        /// Debug information creator.
        /// </summary>
        private DebugUnitInformationCreatorFLDAndSTLClassicV12_0 m_DebugUnitInformationCreator;

        /// <summary>
        /// Compile unit.
        /// </summary>
        private ICompileUnit m_CompileUnit;

        /// <summary>
        /// Helper to backup/restore language in TreeToFupBegin/TreeToFupEnd.
        /// </summary>
        private ProgrammingLanguage? m_TreeToFupOrignalLanguage;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageConvertHelperImplementationClassicV12_0"/> class.
        /// </summary>
        /// <param name="debugUnitInformationCreator">The unit information creator.</param>
        /// <param name="compileUnit">Compile unit.</param>
        public LanguageConvertHelperImplementationClassicV12_0(
            DebugUnitInformationCreatorFLDAndSTLClassicV12_0 debugUnitInformationCreator,
            ICompileUnit compileUnit)
        {
            if (debugUnitInformationCreator == null)
            {
                throw new ArgumentNullException("debugUnitInformationCreator");
            }

            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            this.m_DebugUnitInformationCreator = debugUnitInformationCreator;
            this.m_CompileUnit = compileUnit;
        }

        /// <summary>
        /// Gets the compile unit.
        /// </summary>
        /// <value>
        /// The compile unit.
        /// </value>
        public ICompileUnit CompileUnit
        {
            get
            {
                return this.m_CompileUnit;
            }
        }

        /// <summary>
        /// Gets or sets the debug information tree.
        /// </summary>
        /// <value>
        /// The debug information tree.
        /// </value>
        public DebugInformationTreeClassicV12_0 DebugInformationTree
        {
            get
            {
                return (DebugInformationTreeClassicV12_0)this.m_DebugUnitInformationCreator.DebugInformationTree;
            }

            set
            {
                this.m_DebugUnitInformationCreator.DebugInformationTree = value;
            }
        }

        /// <summary>
        /// Gets or sets the debug information net;
        /// </summary>
        public DebugInformationNetClassicV12_0 DebugInformationNet
        {
            get
            {
                return this.m_DebugUnitInformationCreator.DebugInformationNet;
            }

            set
            {
                this.m_DebugUnitInformationCreator.DebugInformationNet = value;
            }
        }

        /// <summary>
        /// Gets the start part for "CollectLogicDIAndStoreItSameAs". It's the most right element of the wire network.
        /// </summary>
        /// <param name="start">The start.</param>
        /// <returns>The start debug information part</returns>
        private DebugInformationPartClassicV12_0 GetStartPartForCollectLogicDIAndStoreIt(DebugInformationPartClassicV12_0 start)
        {
            if (start == null)
            {
                throw new System.ArgumentNullException("start");
            }

            // Falls back to start itself when no logic box to the right qualifies.
            DebugInformationPartClassicV12_0 startPartForCollectLogicDIAndStoreIt = start; // we should be able to use "start" all the time

            DebugInformationPartClassicV12_0 current = start; // current to check element if additional right-positioned elements reachable
            bool currentIsConnectedToLastInputOfNextPartToTheRight;
            DebugInformationPartClassicV12_0 next;

            // The walk only moves right through logic parts whose output is not negated, because a
            // negated output must keep its own status.
            while (current != null
                && current.FamilyType == FamilyType.Logic
                && !current.GetDebugInformationConnection(current.GetOutPinID()).Negated)
            {
                next = this.GetNextPartToTheRight(current, out currentIsConnectedToLastInputOfNextPartToTheRight);

                // ensure: we are only using LD elements on the right side
                if (!currentIsConnectedToLastInputOfNextPartToTheRight)
                {
                    current = null;
                    break;
                }

                // we found a replacement for (startPartForCollectLogicDIAndStoreIt...)
                if (next.GateType == GateTypeInternal.LogicBox)
                {
                    startPartForCollectLogicDIAndStoreIt = next;
                }

                current = next;
            }

            return startPartForCollectLogicDIAndStoreIt;
        }

        /// <summary>
        /// Retrieves the following debug information part element to the right (that's a logic element on pin 6).
        ///
        /// Optionally retrurns the info, if the current element is wired to the pin 2 of the next part.
        /// </summary>
        /// <param name="current">Part to which we are currently looking to the right.</param>
        /// <param name="currentIsConnectedToLastInputOfNextPartToTheRight">Save: if the current element is wired to the pin 2 of the next part.</param>
        /// <returns>Following debug information part element to the right. Null if no part is connected towards the right.</returns>
        private DebugInformationPartClassicV12_0 GetNextPartToTheRight(
            DebugInformationPartClassicV12_0 current,
            out bool currentIsConnectedToLastInputOfNextPartToTheRight)
        {
            // The out flag is always set, even when current is null or no part follows.
            currentIsConnectedToLastInputOfNextPartToTheRight = false;
            DebugInformationPartClassicV12_0 next = null;

            if (current != null)
            {
                // (current -> wire -> other end)
                var wire = current.GetDebugInformationWire(current.GetOutPinID());

                // connection to the right
                if (wire != null && wire.DebugInformationConnections.Length == 2
                    && wire.DebugInformationConnections[1] is DebugInformationConnectionClassicV12_0)
                {
                    next = ((DebugInformationConnectionClassicV12_0)wire.DebugInformationConnections[1]).DebugInformationPart;
                    // The flag is true only when this very wire is the right part's last input
                    // wire.
                    var firstWireHopingLeft = next.GetLastWireIn();
                    if (firstWireHopingLeft != null)
                    {
                        currentIsConnectedToLastInputOfNextPartToTheRight = firstWireHopingLeft == wire;
                    }
                }
            }

            return next;
        }

        /// <summary>
        /// Collects the logic debug information for the logic part and store it in its child debug information.
        /// </summary>
        /// <param name="start">Starting part.</param>
        /// <remarks>
        /// Called from LanguageConvertHelper in TreeToFupEnd. In opposite to COMPACT V17 handling, this is implemented here in order to avoid
        /// additional flag system for Net or Part.
        /// </remarks>
        private void CollectLogicDIAndStoreIt(DebugInformationPartClassicV12_0 start)
        {
            // Null, non-box and already visited starts are ignored, so the caller may pass every
            // logic box of the net in any order.
            if (start == null)
            {
                return;
            }

            if (start.GateType != GateTypeInternal.LogicBox)
            {
                return;
            }

            if (start.Visited)
            {
                return;
            }

            // Collection starts at the rightmost logic box reachable through unnegated logic
            // outputs that feed the last input of the next part, not at the box handed in.
            // Starting further left would split one chain into several child groups.
            var currentPart = this.GetStartPartForCollectLogicDIAndStoreIt(start);

            // The list holds the collected parts from right to left: index 0 is the rightmost, and
            // the last entry is the part reached most recently.
            IFLDList<DebugInformationPartClassicV12_0> list = TypedVector<DebugInformationPartClassicV12_0>.Create(16); // 16: optimum 2^n -> easier calculation on adding
            IFLDList<DebugInformationPartClassicV12_0> addAfterToForAllPreviousDI = TypedVector<DebugInformationPartClassicV12_0>.Create(16); // 16: optimum 2^n -> easier calculation on adding
            bool stepUp = false;

            while (true)
            {
                // A part that is already in the list means the backward walk has come round to
                // itself again, so the loop stops here instead of running forever.
                if (list.IndexOf(currentPart) >= 0)
                {
                    break;
                }

                // The first part decides whether there is anything to collect at all. Each early
                // return below leaves the debug information untouched because the chain needs no
                // nested child entries.
                if (list.Count == 0)
                {
                    // first element of wire network.
                    if (currentPart.GateType == GateTypeInternal.LogicBox && currentPart.DebugInformationConnections.Length == 2)
                    {
                        var outConnectionAssigned = currentPart.GetDebugInformationConnection(currentPart.GetOutPinID());

                        if (outConnectionAssigned == null)
                        {
                            throw new PartException("This logic box does not define/have an output pin.");
                        }

                        // A negated output must keep its own status, so the box always starts a
                        // list in that case.
                        if (outConnectionAssigned.Negated)
                        {
                            list.Add(currentPart);
                        }
                        else
                        {
                            // Only an output wire that branches to more than one consumer forces
                            // the chain to be split. A plain two-ended wire just continues the
                            // same logic.
                            if (outConnectionAssigned.DebugInformationWire != null
                                && outConnectionAssigned.DebugInformationWire.DebugInformationConnections.Length > 2)
                            {
                                var inConnectionAssigned = currentPart.GetDebugInformationConnection(((IHasKey<IFLDPartConnectionInternalUId>)currentPart.GetLineInPin()).UId);
                                if (inConnectionAssigned == null)
                                {
                                    throw new PartException("This logic box does not define/have an input pin.");
                                }

                                // With no input wire, or with an input wire that itself branches,
                                // nothing to the left can be folded into this box, so the walk
                                // stops without writing anything.
                                if (inConnectionAssigned.DebugInformationWire == null
                                    || inConnectionAssigned.DebugInformationWire.DebugInformationConnections.Length > 2)
                                {
                                    return;
                                }
                                else
                                {
                                    list.Add(currentPart);
                                }
                            }
                            else
                            {
                                // everything alright...
                                // single logic element without preceeding logic element.
                                return;
                            }
                        }
                    }
                    else
                    {
                        // This branch runs for a multi-input gate or a non-box part. It follows
                        // the last connection to the right across unnegated single-input boxes to
                        // find the gate this part feeds.
                        var tempPart = currentPart;
                        bool validNoOrInversion;

                        do
                        {
                            validNoOrInversion = false;
                            // The last connection is taken to be the output pin, so the wire found
                            // here leads to the right.
                            var tempWire = tempPart.DebugInformationConnections[tempPart.DebugInformationConnections.Length - 1].DebugInformationWire;
                            if (tempWire != null && tempWire.DebugInformationConnections.Length == 2)
                            {
                                var dbgInfoCon = tempWire.DebugInformationConnections[1] as DebugInformationConnectionClassicV12_0;
                                if (dbgInfoCon != null && dbgInfoCon.DebugInformationPart != null)
                                {
                                    tempPart = dbgInfoCon.DebugInformationPart;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                tempPart = null;
                                break;
                            }

                            // The walk only carries on through single-input logic boxes with an
                            // unnegated output, because those add no logic of their own.
                            if (tempPart != null && tempPart.GateType == GateTypeInternal.LogicBox && tempPart.DebugInformationConnections.Length == 2 && !tempPart.DebugInformationConnections[1].Negated)
                            {
                                validNoOrInversion = true;
                            }
                        }
                        while (tempPart != null && validNoOrInversion);

                        bool negated = currentPart.DebugInformationConnections[currentPart.DebugInformationConnections.Length - 1].Negated;

                        // A null result means the chain ends on a wire that is missing or
                        // branches, so this part is kept as the start.
                        if (tempPart == null)
                        {
                            list.Add(currentPart);
                        }
                        else if (negated)
                        {
                            list.Add(currentPart);
                        }
                        else
                        {
                            // Same gate type with no negation between means the two gates merge
                            // into one gate in the statement list. Their status is already shared,
                            // so collection is left out.
                            if (!negated && currentPart.GateType == tempPart.GateType)
                            {
                                return;
                            }

                            list.Add(currentPart);
                        }
                    }
                }
                else
                {
                    // Despite its name, this flag is set for an unnegated single-input box. Such a
                    // box is skipped and never added to the list.
                    bool isNegated = false;

                    if (currentPart.GateType == GateTypeInternal.LogicBox && currentPart.DebugInformationConnections.Length == 2)
                    {
                        var output = currentPart.GetDebugInformationConnection(currentPart.GetOutPinID());
                        if (output == null)
                        {
                            throw new DebugInformationException("This logic box does not define/have an output pin.");
                        }

                        if (!output.Negated)
                        {
                            isNegated = true;
                        }
                    }

                    if (!isNegated)
                    {
                        var lastPartInList = list[list.Count - 1];

                        // A change of gate type always opens a new level of nesting and so needs
                        // its own child entry.
                        if (lastPartInList.GateType != currentPart.GateType)
                        {
                            list.Add(currentPart);
                        }
                        else
                        {
                            // Two non-logic parts of the same type are assignments. They are kept
                            // apart, so each one is added.
                            if (lastPartInList.GateType == currentPart.GateType && lastPartInList.FamilyType != FamilyType.Logic && currentPart.FamilyType != FamilyType.Logic)
                            {
                                // Assignments are not allowed to combine!
                                // This is an assigment (e.g. W to W or B to B): we move the previous debug information to the next element of the list (shift right).
                                list.Add(currentPart);
                            }
                            else if (lastPartInList.GateType == currentPart.GateType && lastPartInList.FamilyType == FamilyType.Logic && currentPart.FamilyType == FamilyType.Logic)
                            {
                                // A to A or O to O
                                var output = currentPart.GetDebugInformationConnection(currentPart.GetOutPinID());
                                if (output == null)
                                {
                                    throw new PartException("This logic box does not define/have an output pin.");
                                }

                                if (output.Negated)
                                {
                                    // we need to have all the gates, otherwise the negation is not at the right spot!
                                    list.Add(currentPart);
                                }
                            }
                            else
                            {
                                // Only the combinations above are handled. Any other pairing of
                                // family types with equal gate types ends conversion with an
                                // exception.
                                throw new NotImplementedException("Unsure whether to add the current part to the child debug information generation list.");
                            }
                        }
                    }
                }

                // A non-logic part such as a contact or flag ends the chain. The code after the
                // loop hangs the collected levels below it.
                if (currentPart.FamilyType != FamilyType.Logic)
                {
                    stepUp = true;
                    break;
                }

                // A logic box met a second time marks the point where an OR contact with negated
                // wire content re-enters the chain. From there the code switches to the flag route
                // below.
                if (currentPart.GateType == GateTypeInternal.LogicBox)
                {
                    if (!currentPart.Visited)
                    {
                        currentPart.Visited = true;
                    }
                    else
                    {
                        // NtGetDCSToFuOptimized: "if (PopTraversing(part2))"
                        currentPart.Visited = true;

                        // OR contact with negated wire content occured.
                        // go on collection but....
                        var flagList = TypedVector<DebugInformationPartClassicV12_0>.Create();
                        var partTemp = currentPart;
                        DebugInformationWireClassicV12_0 wireTemp;
                        // This walks backwards from the revisited box and records every part
                        // passed in flagList, until it reaches a non-logic part, a reference or a
                        // branching wire.
                        while (true) // NtGetDCSToFuOptimized: while (i < k)
                        {
                            flagList.Add(partTemp);

                            // stop backward processing.
                            // contacts are always preceded by logic gates
                            // unless we have OR connected contact. If this is the case we go on backward processing, but set the flat in the WLSTAA0 instruction instead.
                            if (partTemp.FamilyType != FamilyType.Logic)
                            {
                                break;
                            }

                            // GetLastWireIn is used as the single input that leads further left. A
                            // logic box without it has no left side, and nothing is written.
                            wireTemp = partTemp.GetLastWireIn();
                            if (partTemp.GateType == GateTypeInternal.LogicBox && wireTemp == null)
                            {
                                return;
                            }

                            if (wireTemp != null)
                            {
                                // A wire with one or no connection has no source on the left, so
                                // there is nothing to attach the collected levels to.
                                if (wireTemp.DebugInformationConnections.Length <= 1)
                                {
                                    return;
                                }

                                // A branching input wire keeps the nested entries under child keys
                                // made from part ids. The stored chain is only reused if it
                                // already contains this part.
                                if (wireTemp.DebugInformationConnections.Length > 2)
                                {
                                    // this needs to be checked against WLSTA0 instructions in the child debug information
                                    // this is done the other way round as in the COMPACT V17 version.
                                    // We are checkin whether current debug information is already in child debug information.
                                    var debugInfo = wireTemp.FldDIElementClassic;

                                    if (debugInfo == null || debugInfo.GetLookAtPointStatus() == null || debugInfo.GetLookAtPointStatus().ChildDebugInformation.Count == 0)
                                    {
                                        return;
                                    }

                                    DebugInformationFLDClassicV12_0.LookAtPoint childDebugInfo = null;
                                    if (!debugInfo.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyUId(partTemp.UId), out childDebugInfo))
                                    {
                                        return;
                                    }

                                    // The last entry in flagList is the part that stopped the
                                    // walk, so matching starts one before it (Count - 2). Each
                                    // step goes one level deeper under the key of that gate type;
                                    // A, O and X have their own keys.
                                    for (int readBackwards = flagList.Count - 2; readBackwards >= 0 && childDebugInfo != null; readBackwards--) // NtGetDCSToFuOptimized: for (int k = j-2; k >= 0; k--)
                                    {
                                        partTemp = flagList[readBackwards];
                                        if (partTemp != null && childDebugInfo != null && childDebugInfo.ChildDebugInformation.Count > 0)
                                        {
                                            // Check DI always regards of gates.
                                            switch (partTemp.GateType)
                                            {
                                                case GateTypeInternal.A:
                                                    if (!childDebugInfo.ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicA(), out childDebugInfo))
                                                    {
                                                        childDebugInfo = null;
                                                    }

                                                    break;
                                                case GateTypeInternal.O:
                                                    if (!childDebugInfo.ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicO(), out childDebugInfo))
                                                    {
                                                        childDebugInfo = null;
                                                    }

                                                    break;
                                                case GateTypeInternal.X:
                                                    if (!childDebugInfo.ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicX(), out childDebugInfo))
                                                    {
                                                        childDebugInfo = null;
                                                    }

                                                    break;
                                                // Any gate type other than A, O or X cannot be
                                                // matched against a nested child, so the whole
                                                // collection is dropped.
                                                default:
                                                    return;
                                            }
                                        }
                                    }

                                    // A null here means some level of the stored nesting was
                                    // missing. Writing anything would then attach the list at the
                                    // wrong depth.
                                    if (childDebugInfo == null)
                                    {
                                        return;
                                    }

                                    // insert a logic element.
                                    list.RemoveAt(list.Count - 1);

                                    // push this partial list down to the child debug information.
                                    var dbgInfo = new DebugInformationFLDClassicV12_0(-1);
                                    // The child's old keys are cleared before the new container's
                                    // status key is added, so the child is found only through its
                                    // new owner.
                                    childDebugInfo.Keys.Clear();
                                    childDebugInfo.Keys.Add(dbgInfo.GetLookAtKeyStatus());
                                    dbgInfo.LookAtPoints.Add(childDebugInfo);

                                    dbgInfo = WriteChildDIsFromParts(list, dbgInfo);
                                    return;
                                }
                                else
                                {
                                    if (wireTemp.DebugInformationConnections[0] == null)
                                    {
                                        return;
                                    }

                                    // we must always have a connection on the first input pin.
                                    // it can either be a reference or a FLD part like contacts.
                                    if (wireTemp.DebugInformationConnections[0] is DebugInformationReferenceClassicV12_0)
                                    {
                                        // reference as start + flag
                                        var reference = ((DebugInformationReferenceClassicV12_0)wireTemp.DebugInformationConnections[0]).FldDIElementClassic;
                                        if (reference == null)
                                        {
                                            return;
                                        }

                                        DebugInformationFLDClassicV12_0 initialChildDebugInfo = reference;
                                        for (int readBackwards = flagList.Count - 1; readBackwards >= 0 && initialChildDebugInfo != null; readBackwards--)
                                        {
                                            partTemp = flagList[readBackwards];
                                            if (partTemp != null && initialChildDebugInfo.GetLookAtPointStatus() != null && initialChildDebugInfo.GetLookAtPointStatus().ChildDebugInformation.Count > 0)
                                            {
                                                DebugInformationFLDClassicV12_0.LookAtPoint childDebugInfo = null;

                                                switch (partTemp.GateType)
                                                {
                                                    case GateTypeInternal.A:
                                                        if (initialChildDebugInfo.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicA(), out childDebugInfo) == false)
                                                        {
                                                            initialChildDebugInfo = null;
                                                            childDebugInfo = null;
                                                        }

                                                        break;
                                                    case GateTypeInternal.O:
                                                        if (initialChildDebugInfo.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicO(), out childDebugInfo) == false)
                                                        {
                                                            initialChildDebugInfo = null;
                                                            childDebugInfo = null;
                                                        }

                                                        break;
                                                    case GateTypeInternal.X:
                                                        if (initialChildDebugInfo.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicX(), out childDebugInfo) == false)
                                                        {
                                                            initialChildDebugInfo = null;
                                                            childDebugInfo = null;
                                                        }

                                                        break;
                                                    default:
                                                        return;
                                                }

                                                if (childDebugInfo != null)
                                                {
                                                    // Each matched level is wrapped in a fresh
                                                    // container, so the next level is looked up in the
                                                    // child just found.
                                                    initialChildDebugInfo = new DebugInformationFLDClassicV12_0();
                                                    childDebugInfo.Keys.Clear();
                                                    childDebugInfo.Keys.Add(initialChildDebugInfo.GetLookAtKeyStatus());
                                                    initialChildDebugInfo.LookAtPoints.Add(childDebugInfo);
                                                }
                                            }
                                        }

                                        if (initialChildDebugInfo == null)
                                        {
                                            return;
                                        }

                                        list.RemoveAt(list.Count - 1); // "remove the first): as we do not need to spread the virtual logic sequence..."

                                        // push this partial list down to the child debug information.
                                        DebugInformationFLDClassicV12_0 dbgInfo = initialChildDebugInfo;
                                        dbgInfo = WriteChildDIsFromParts(list, dbgInfo);
                                        return;
                                    }
                                    else if (wireTemp.DebugInformationConnections[0] is DebugInformationConnectionClassicV12_0)
                                    {
                                        // more than one Logic element as start
                                        partTemp = ((DebugInformationConnectionClassicV12_0)wireTemp.DebugInformationConnections[0]).DebugInformationPart;
                                        wireTemp = null;
                                    }
                                }
                            }
                        } // "partTemp is Logic"

                        // we found a contact as start logic element -> just flag...
                        // iterate backwards...
                        DebugInformationFLDClassicV12_0 debugInfo2 = partTemp.FldDIElementClassic;
                        if (debugInfo2 != null)
                        {
                            DebugInformationFLDClassicV12_0 childDebugInfo = debugInfo2;

                            for (int readBackwards = flagList.Count - 2; readBackwards >= 0 && childDebugInfo != null; readBackwards--)
                            {
                                partTemp = flagList[readBackwards];
                                if (partTemp != null && childDebugInfo.GetLookAtPointStatus() != null && childDebugInfo.GetLookAtPointStatus().ChildDebugInformation.Count > 0)
                                {
                                    DebugInformationFLDClassicV12_0.LookAtPoint dbgInfo = null;
                                    switch (partTemp.GateType)
                                    {
                                        case GateTypeInternal.A:
                                            if (childDebugInfo.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicA(), out dbgInfo) == false)
                                            {
                                                childDebugInfo = null;
                                                dbgInfo = null;
                                            }

                                            break;
                                        case GateTypeInternal.O:
                                            if (childDebugInfo.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicO(), out dbgInfo) == false)
                                            {
                                                childDebugInfo = null;
                                                dbgInfo = null;
                                            }

                                            break;
                                        case GateTypeInternal.X:
                                            if (childDebugInfo.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicX(), out dbgInfo) == false)
                                            {
                                                childDebugInfo = null;
                                                dbgInfo = null;
                                            }

                                            break;
                                        default:
                                            return;
                                    }

                                    if (dbgInfo != null)
                                    {
                                        childDebugInfo = new DebugInformationFLDClassicV12_0();
                                        dbgInfo.Keys.Clear();
                                        dbgInfo.Keys.Add(childDebugInfo.GetLookAtKeyStatus());
                                        childDebugInfo.LookAtPoints.Add(dbgInfo);
                                    }
                                }
                            }

                            if (childDebugInfo != null)
                            {
                                // The search above resolved the newest list entry already, so it
                                // is removed before the rest is written underneath.
                                list.RemoveAt(list.Count - 1); // "remove the first): as we do not need to spread the virtual logic sequence..."

                                // push this partial list down to the child debug information.
                                DebugInformationFLDClassicV12_0 writeDbgInfo = childDebugInfo;
                                writeDbgInfo = WriteChildDIsFromParts(list, writeDbgInfo);
                            }
                        }

                        // The pop-traversal route always ends collection for this chain. The
                        // stepUp and wire handling below never run for it.
                        return;
                    } // pop traversal
                }
                else if (currentPart.FldDIElementClassic != null && currentPart.FldDIElementClassic.GetLookAtPointStatus() != null && currentPart.FldDIElementClassic.GetLookAtPointStatus().DIInvalidForKop && list.Count >= 2)
                {
                    // Save additional copy of info for children, which need our info (kop) tough we might not be part of our
                    // own generated CHILD_DIs (self removing or transformation changes).
                    addAfterToForAllPreviousDI.Add(currentPart);
                }

                var wire = currentPart.GetLastWireIn();
                // A logic box without an input wire ends the walk without writing any child
                // entries.
                if (currentPart.GateType == GateTypeInternal.LogicBox && wire == null)
                {
                    break;
                }

                if (wire != null)
                {
                    if (wire.DebugInformationConnections.Length <= 1)
                    {
                        break;
                    }

                    // A branching input wire owns the child entries of every consumer. The newest
                    // entry is stored there under a key made from the current part's id, so each
                    // consumer can find its own entry.
                    if (wire.DebugInformationConnections.Length > 2)
                    {
                        // save current logic part to the child debug information group of all elements already processed and not duplicated in other elemetns.

                        // "start copy"
                        var dbgInfo = new DebugInformationFLDClassicV12_0(0);
                        if (list[list.Count - 1].FldDIElementClassic != null)
                        {
                            // copy complete (not only invalid from point)
                            list[list.Count - 1].FldDIElementClassic.CopyDIInfoTo(dbgInfo, false);
                            // NegResult is cleared on the copy because a negation belongs to the
                            // part's own output and must not show on the nested level.
                            var vertOut = dbgInfo.GetOrCreateLookAtPointStatus();
                            vertOut.StatusFlags &= ~(DebugInformationFLDClassicV12_0StatusFlag.NegResult);
                            vertOut.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyUId(currentPart.UId);

                            if (wire.FldDIElementClassic == null)
                            {
                                wire.FldDIElementClassic = new DebugInformationFLDClassicV12_0(wire.UId);
                            }

                            var vertOutOfMine = wire.FldDIElementClassic.GetOrCreateLookAtPointStatus();
                            // A stale entry under the same key is removed first, because the
                            // dictionary Add would otherwise fail on a duplicate key.
                            if (vertOutOfMine.ChildDebugInformation.ContainsKey(vertOut.ChildKey))
                            {
                                vertOutOfMine.ChildDebugInformation.Remove(vertOut.ChildKey);
                            }

                            vertOutOfMine.ChildDebugInformation.Add(vertOut.ChildKey, vertOut);
                        }

                        // The entry just stored on the wire is removed from the list, so it is not
                        // written a second time as a nested child.
                        list.RemoveAt(list.Count - 1);

                        // push this partial list down to the child debug information.
                        var writeDbgInfo = dbgInfo;
                        writeDbgInfo = WriteChildDIsFromParts(list, writeDbgInfo);
                        break; // out of while
                    }
                    else
                    {
                        // A two-ended wire must always have a source on its first connection. A
                        // missing one is treated as broken debug information.
                        if (wire.DebugInformationConnections[0] == null)
                        {
                            throw new DebugInformationException("no wire found");
                        }

                        var connectionLineIn = wire.DebugInformationConnections[0];

                        // we must always have a connection on the first input pin. it can either be a reference or a FLD part like contacts.
                        if (connectionLineIn is DebugInformationReferenceClassicV12_0)
                        {
                            // reference as start
                            var reference = (DebugInformationReferenceClassicV12_0)connectionLineIn;

                            // "start copy")
                            var dbgInfo = new DebugInformationFLDClassicV12_0(0);
                            // The newest part gets debug information created here if it has none,
                            // so the reference always receives an entry for it.
                            if (list[list.Count - 1].FldDIElementClassic == null)
                            {
                                list[list.Count - 1].FldDIElementClassic = new DebugInformationFLDClassicV12_0(list[list.Count - 1].UId);
                            }

                            if (list[list.Count - 1].FldDIElementClassic != null)
                            {
                                list[list.Count - 1].FldDIElementClassic.CopyDIInfoTo(dbgInfo, false);
                                if (dbgInfo.GetLookAtPointStatus() != null)
                                {
                                    dbgInfo.GetLookAtPointStatus().StatusFlags &= ~(DebugInformationFLDClassicV12_0StatusFlag.NegResult);
                                }

                                DebugInformationFLDClassicV12_0.ChildKeyBase childKey = null;
                                // The child key shows the gate type of the newest entry, so
                                // readers can go from the reference to the A, O or X level. Other
                                // gate types end with an exception.
                                switch (list[list.Count - 1].GateType)
                                {
                                    case GateTypeInternal.A:
                                        childKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicA();
                                        break;
                                    case GateTypeInternal.O:
                                        childKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicO();
                                        break;
                                    case GateTypeInternal.X:
                                        childKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicX();
                                        break;
                                    default:
                                        throw new NetException();
                                }

                                dbgInfo.GetOrCreateLookAtPointStatus().ChildKey = childKey;

                                // This call creates the reference's debug information if it is
                                // missing, so the later calls on FldDIElementClassic do not find
                                // null.
                                if (reference.GetOrCreateClassicFldDIVersionIndependent().GetLookAtPointStatus() != null
                                    && reference.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(dbgInfo.GetLookAtPointStatus().ChildKey))
                                {
                                    reference.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(dbgInfo.GetLookAtPointStatus().ChildKey);
                                }

                                // Any older entry under the same key was removed just above, so
                                // this Add cannot hit a duplicate key.
                                reference.FldDIElementClassic.GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(dbgInfo.GetLookAtPointStatus().ChildKey, dbgInfo.GetLookAtPointStatus());
                            }

                            list.RemoveAt(list.Count - 1);

                            // push this partial list down to the child debug information.
                            var writeDbgInfo = dbgInfo;
                            writeDbgInfo = WriteChildDIsFromParts(list, writeDbgInfo);
                            break; // out of while
                        }
                        else if (connectionLineIn is DebugInformationConnectionClassicV12_0)
                        {
                            // more than one Logic element as start
                            currentPart = ((DebugInformationConnectionClassicV12_0)connectionLineIn).DebugInformationPart;
                        }
                        else
                        {
                            throw new DebugInformationException("unhandled connection type");
                        }
                    }
                }
            } // while

            // stepUp means the walk ended on a non-logic part. That part becomes the root, and the
            // two newest list entries are replaced by one entry under it.
            if (stepUp)
            {
                // we found either a single logic part or come along a flag owner -> step 'up'
                // remove flag indicating child
                if (currentPart.FldDIElementClassic != null && currentPart.FldDIElementClassic.GetLookAtPointStatus() != null && currentPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Count > 0)
                {
                    if (currentPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyNegation()))
                    {
                        currentPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyNegation());
                    }

                    if (currentPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicA()))
                    {
                        currentPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicA());
                    }

                    if (currentPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicO()))
                    {
                        currentPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicO());
                    }

                    if (currentPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicX()))
                    {
                        currentPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicX());
                    }
                }

                var dbgInfo2 = new DebugInformationFLDClassicV12_0(0);
                // The entry at Count - 2 is the gate next to the root. The entry at Count - 1 is
                // the root itself, so both are taken out of the list below.
                if (list[list.Count - 2].FldDIElementClassic != null)
                {
                    list[list.Count - 2].FldDIElementClassic.CopyDIInfoTo(dbgInfo2, false);
                    if (dbgInfo2.GetLookAtPointStatus() != null)
                    {
                        dbgInfo2.GetLookAtPointStatus().StatusFlags &= ~(DebugInformationFLDClassicV12_0StatusFlag.NegResult);
                    }

                    switch (list[list.Count - 2].GateType)
                    {
                        case GateTypeInternal.A:
                            dbgInfo2.GetOrCreateLookAtPointStatus().ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicA();
                            break;
                        case GateTypeInternal.O:
                            dbgInfo2.GetOrCreateLookAtPointStatus().ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicO();
                            break;
                        case GateTypeInternal.X:
                            dbgInfo2.GetOrCreateLookAtPointStatus().ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicX();
                            break;
                        default:
                            throw new NetException();
                    }

                    // The key was only set when the gate had debug information. When it had none,
                    // nothing is attached and the chain below hangs on a detached container.
                    if (currentPart.FldDIElementClassic == null)
                    {
                        currentPart.FldDIElementClassic = new DebugInformationFLDClassicV12_0(currentPart.UId);
                    }

                    currentPart.FldDIElementClassic.GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(dbgInfo2.GetLookAtPointStatus().ChildKey, dbgInfo2.GetLookAtPointStatus());
                }

                list.RemoveAt(list.Count - 1);
                list.RemoveAt(list.Count - 1);

                // push this partial list down to the child debug information.
                DebugInformationFLDClassicV12_0 writeDbgInfo2 = dbgInfo2;
                writeDbgInfo2 = WriteChildDIsFromParts(list, writeDbgInfo2);
            }

            // Add copies for elements which need our info (kop) tough we might not in list.
            if (addAfterToForAllPreviousDI.Count > 0)
            {
                foreach (DebugInformationPartClassicV12_0 part in addAfterToForAllPreviousDI)
                {
                    // IndexOf returns -1 for a part that is no longer in the list, so -2 is the
                    // case where the part was removed. It then takes the status of the last
                    // remaining entry.
                    var indexInList = list.IndexOf(part) - 1;

                    // element is first element
                    if (indexInList == -2)
                    {
                        indexInList = list.Count - 1;
                    }

                    // The copied status drops NegResult, because the copy stands for the left
                    // neighbour's value and not for this part's negated output.
                    if (list[indexInList].FldDIElementClassic != null)
                    {
                        list[indexInList].FldDIElementClassic.CopyDIInfoTo(part.FldDIElementClassic, false);
                        if (part.FldDIElementClassic.GetLookAtPointStatus() != null)
                        {
                            part.FldDIElementClassic.GetLookAtPointStatus().StatusFlags &= ~(DebugInformationFLDClassicV12_0StatusFlag.NegResult);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the child DIs from parts.
        /// </summary>
        /// <param name="parts">The parts (all kinds of connections (logic/FB...).</param>
        /// <param name="lastDI">Last debug information.</param>
        /// <returns>Return the last debug information.</returns>
        private static DebugInformationFLDClassicV12_0 WriteChildDIsFromParts(IFLDList<DebugInformationPartClassicV12_0> parts, DebugInformationFLDClassicV12_0 lastDI)
        {
            // step in and write DI from self to low level.
            foreach (DebugInformationPartClassicV12_0 part in parts.GetBackwardEnumerator())
            {
                // Each level gets a new container with id 0, so the parts' own debug information
                // is never changed. Only copies are nested.
                var dbgInfo = new DebugInformationFLDClassicV12_0(0);

                if (part.FldDIElementClassic != null)
                {
                    part.FldDIElementClassic.CopyDIInfoTo(dbgInfo, false);
                }

                if (dbgInfo.GetLookAtPointStatus() != null)
                {
                    dbgInfo.GetLookAtPointStatus().StatusFlags &= ~(DebugInformationFLDClassicV12_0StatusFlag.NegResult);
                }

                DebugInformationFLDClassicV12_0.ChildKeyBase childKey = null;
                switch (part.GateType)
                {
                    case GateTypeInternal.A:
                        childKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicA();
                        break;
                    case GateTypeInternal.O:
                        childKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicO();
                        break;
                    case GateTypeInternal.X:
                        childKey = DebugInformationFLDClassicV12_0.GetChildKeyLogicX();
                        break;
                    default:
                        // Only A, O and X gates can be nested levels. Any other part type in the
                        // list ends with an exception.
                        throw new NetException();
                }

                dbgInfo.GetOrCreateLookAtPointStatus().ChildKey = childKey;
                // Add throws if lastDI already has a child under the same gate key. This is why
                // callers clear old gate children before writing.
                lastDI.GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(
                    dbgInfo.GetLookAtPointStatus().ChildKey,
                    dbgInfo.GetLookAtPointStatus());
                // The deepest entry written is returned, or lastDI itself when parts is empty.
                lastDI = dbgInfo;
            }

            return lastDI;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.TreeToFupBegin in the beginning of conversion process.
        /// </summary>
        /// <returns>True if precondition for language conversion are checked valid.</returns>
        public bool TreeToFupBegin()
        {
            // test prerequisites
            bool successfulChecked = true;

            if (this.DebugInformationTree == null)
            {
                successfulChecked = false;
            }
            else
            {
                // tmp saving HANGOUT structure if for wire if any
                using (new SaveAndRestoreAwlDIFromDIDictionaryV12_0((this.m_DebugUnitInformationCreator.DIElementsDictionary)))
                {
                    // The dictionary is cleared so that building the temporary diagram net starts
                    // without entries from the statement-list view.
                    m_DebugUnitInformationCreator.DIElementsDictionary.Clear(); 

                    // temporarily create a FLD net
                    this.DebugInformationNet.UpdateNet();

                    // set language to FLD
                    this.m_TreeToFupOrignalLanguage = this.DebugInformationTree.GetProgrammingLanguageFromNet();
                    this.DebugInformationTree.SetProgrammingLanguageToNet(ProgrammingLanguage.FLD);
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.TreeToFupEnd in the ending of conversion process.
        /// </summary>
        /// <returns>True if postcondition for new (FLD) language conversion are ok?.</returns>
        public bool TreeToFupEnd()
        {
            bool successfulChecked;

            if (this.DebugInformationTree == null)
            {
                successfulChecked = false;
            }
            else
            {
                // The net must be updated before CreateDIClassic, because debug information is
                // built from the net's current parts and wires.
                this.m_DebugUnitInformationCreator.UpdateNet(this.DebugInformationTree.Net);

                successfulChecked = this.m_DebugUnitInformationCreator.CreateDIClassic(this.DebugInformationTree.Net);

                // set language back to FUP
                if (this.m_TreeToFupOrignalLanguage.HasValue)
                {
                    this.DebugInformationTree.SetProgrammingLanguageToNet(this.m_TreeToFupOrignalLanguage.Value);
                }

                // Always try to remove AWL debug information for virtual element (not in tree).
                // They are no longer needed, because all AWL DI is rebound in TreeToFupFinalize!
                foreach (IDebugInformationCollectionKeyProvider element in this.m_DebugUnitInformationCreator.DIElementsDictionary.Values.ToArray())
                {
                    if (element is DebugInformationSTLClassicV12_0)
                    {
                        this.m_DebugUnitInformationCreator.DIElementsDictionary.Remove(new DIInfoPair(element));
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.KopToFupDone after KOP conversion process is done.
        /// </summary>
        /// <returns>True if post-conditions after KOP -> FUP language conversions are fullfilled?.</returns>
        /// <remarks>See COMPACTV17.LanguageConvertHelperImplementationCompactV17</remarks>
        public bool KopToFupDone()
        {
            bool successfulChecked = true;

            // The net is refreshed first, so the reference list reflects the parts after the view
            // change.
            this.DebugInformationNet.UpdateNet();

            // Analog to V17, remove nested logic DI also for (temporary) nested references.
            if (this.DebugInformationNet.DebugInformationReferences.Count > 0)
            {
                foreach (DebugInformationReferenceClassicV12_0 reference in this.DebugInformationNet.DebugInformationReferences.Values)
                {
                    if (reference.FldDIElementClassic != null && reference.FldDIElementClassic.GetLookAtPointStatus() != null && reference.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Count > 0)
                    {
                        // Removing a key that is not there does nothing, so all three gate keys
                        // can be removed without checking.
                        reference.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicA());
                        reference.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicO());
                        reference.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyLogicX());
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.FdToLdDone in the end of conversion process.
        /// </summary>
        /// <returns>True if post condition for FLD -> LAD language conversion are fulfilled?.</returns>
        /// <remarks>See COMPACTV17.LanguageConvertHelperImplementationCompactV17</remarks>
        public bool FdToLdDone()
        {
            var successfulChecked = true;

            if (this.DebugInformationNet != null)
            {
                successfulChecked = this.DebugInformationNet.UpdateNet();
                foreach (var element in this.DebugInformationNet.DebugInformationParts.Values)
                {
                    if (element.FamilyType == FamilyType.FlipFlop)
                    {
                        // The second numbered input pin of the flip-flop is checked. The contact
                        // child on its wire becomes the wire's own status point.
                        var netConnection7 = element.GetDebugInformationWire((IFLDPartConnectionInternalUId)new NumberedPinID(PinNames.PinIn, 2));

                        // Only process flip flop parts connected to any debug information
                        if (netConnection7 != null)
                        {
                            var childDIContainer = netConnection7.FldDIElementClassic;
                            var childKey = DebugInformationFLDClassicV12_0.GetChildKeyContact();

                            // In the child DI convert the contact of the second input net into debug information, because this case is existing in AWL, but not existing in FUP
                            if (childDIContainer != null && childDIContainer.GetLookAtPointStatus() != null && childDIContainer.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(childKey))
                            {
                                var childDI = netConnection7.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[childKey];
                                DebugInformationFLDClassicV12_0 newChildDI;
                                // The contact child loses its child key and gets a new container
                                // key, because it now stands as a top-level status rather than a
                                // nested entry.
                                childDI.ChildKey = null;
                                childDI.Keys.Clear();
                                newChildDI = new DebugInformationFLDClassicV12_0(-1);
                                childDI.Keys.Add(newChildDI.GetLookAtKeyStatus());
                                // The old status point is replaced, so the wire shows the
                                // contact's value instead of its former own status.
                                childDIContainer.LookAtPoints.Delete(childDIContainer.GetLookAtPointStatus());
                                childDIContainer.LookAtPoints.Add(childDI);
                            }
                        }
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.BuildNot_AfterNotPartInstanceCreation at the end of that method.
        /// </summary>
        /// <param name="connection">Connection to the not part (same pin as existing connection).</param>
        /// <param name="notPart">New created not part.</param>
        /// <returns>True on successful check.</returns>
        public bool BuildNot_AfterNotPartInstanceCreation(DebugInformationConnectionClassicV12_0 connection, DebugInformationPartClassicV12_0 notPart)
        {
            bool successfulChecked = false;
            if (connection != null && notPart != null)
            {
                successfulChecked = true;
                // A failed Synchronise only sets the result to false. Processing still goes on.
                if (!connection.Synchronise())
                {
                    successfulChecked = false;
                }

                // link out wire of not part at the out pin of the current net

                if (notPart.FldDIElementClassic == null)
                {
                    notPart.FldDIElementClassic = new DebugInformationFLDClassicV12_0(notPart.UId);
                }

                var part = connection.DebugInformationPart;
                // A branching output wire keeps its nested status per consumer, under keys made
                // from part ids. That is where the new NOT part finds its data.
                if (part != null && connection.DebugInformationWire != null && connection.DebugInformationWire.DebugInformationConnections.Length > 2)
                {
                    var outWire = connection.DebugInformationWire;

                    if (outWire != null)
                    {
                        if (outWire.FldDIElementClassic == null)
                        {
                            // create a new one
                            outWire.FldDIElementClassic = new DebugInformationFLDClassicV12_0(outWire.UId);
                        }

                        if (outWire.FldDIElementClassic.GetLookAtPointStatus() != null && outWire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyUId(part.UId)))
                        {
                            // Negation newly created
                            // We won't get a DI for negation if negation has been done implicitly with two tailing ORs
                            // in COMPACTV17 we take the (wrong) DI space for the not line instruction.
                            var oldDI = new DebugInformationFLDClassicV12_0(-1);
                            var child = outWire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyUId(part.UId)];

                            // Copy virtual logic part as DI of not-part for actual FLD connections
                            child.ChildKey = null;
                            child.Keys.Clear();

                            child.Keys.Add(oldDI.GetLookAtKeyStatus());
                            oldDI.LookAtPoints.Add(child);

                            if (oldDI != null)
                            {
                                oldDI.CopyDIInfoTo(notPart.FldDIElementClassic, false);

                                // remove virtual logic part DI as DI of not-part for actual FLD connections
                                outWire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyUId(part.UId));
                            }
                        }
                        else if (outWire.FldDIElementClassic.GetLookAtPointStatus() != null && outWire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyNegation()))
                        {
                            // Negation is already existing
                            // Remove network negation (can be present if we build up the AWL network with negated and)
                            var negation = new DebugInformationFLDClassicV12_0(-1);

                            var child = outWire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyNegation()];
                            child.ChildKey = null;
                            child.Keys.Clear();

                            child.Keys.Add(negation.GetLookAtKeyStatus());
                            negation.LookAtPoints.Add(child);

                            // remove virtual logic part DI as DI of not-part for actual FLD connections
                            outWire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyNegation());

                            negation.CopyDIInfoTo(notPart.FldDIElementClassic, false);
                        }
                        else if (connection.Negated && connection.Pin.Dir == PinDirection.Output)
                        {
                            // Forward wire previous DI info to new not part as COMPACT V17 route.
                            // If not-part is implicit negation: forward DI from wire, where we get it later on...
                            var negatedOutWire = connection.DebugInformationWire;
                            if (negatedOutWire != null && negatedOutWire.FldDIElementClassic != null)
                            {
                                negatedOutWire.FldDIElementClassic.CopyDIInfoTo(notPart.FldDIElementClassic, false);
                            }
                        }
                    }
                }
                else if (part != null && part.FldDIElementClassic != null && part.FldDIElementClassic.GetLookAtPointStatus() != null)
                {
                    // Negation newly created
                    if (part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyPinID(connection.UId)))
                    {
                        var child = part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyPinID(connection.UId)];
                        // This replaces the NOT part's debug information, including any container
                        // created above.
                        notPart.FldDIElementClassic = new DebugInformationFLDClassicV12_0();
                        child.Keys.Clear();
                        child.Keys.Add(notPart.FldDIElementClassic.GetLookAtKeyStatus());
                        child.ChildKey = null;
                        notPart.FldDIElementClassic.LookAtPoints.Add(child);

                        part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyPinID(connection.UId));
                    }
                    else if (connection.Negated && connection.Pin.Dir == PinDirection.Output)
                    {
                        // Use DI from wire for new not part
                        var outWire = connection.DebugInformationWire;
                        if (outWire != null && outWire.FldDIElementClassic != null)
                        {
                            outWire.FldDIElementClassic.CopyDIInfoTo(notPart.FldDIElementClassic, false);
                        }
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.BuildNot_AfterNotPartIsWired at the end of that method.
        /// </summary>
        /// <param name="connection">Connection to the not part.</param>
        /// <returns>True on successful check.</returns>
        public bool BuildNot_AfterNotPartIsWired(DebugInformationConnectionClassicV12_0 connection)
        {
            bool successfulChecked = false;
            if (connection != null)
            {
                successfulChecked = true;
                if (!connection.Synchronise())
                {
                    successfulChecked = false;
                }

                var netWireOfNot = connection.DebugInformationWire;
                if (!netWireOfNot.Synchronise())
                {
                    successfulChecked = false;
                }

                DebugInformationPartClassicV12_0 partOtherSite;
                // An input connection means the other part sits on the wire's first connection. An
                // output connection means it sits on the second.
                if (connection.Pin.Dir == PinDirection.Input)
                {
                    partOtherSite = ((DebugInformationConnectionClassicV12_0)netWireOfNot.DebugInformationConnections[0]).DebugInformationPart;
                }
                else
                {
                    var dbgInfoCon = (DebugInformationConnectionClassicV12_0)netWireOfNot.DebugInformationConnections[1];
                    dbgInfoCon.Synchronise();
                    partOtherSite = dbgInfoCon.DebugInformationPart;
                }

                // Forward DI from wire with part to wire of not (implementation only set flags, but no object instances!)
                if (netWireOfNot.FldDIElementClassic == null)
                {
                    netWireOfNot.FldDIElementClassic = new DebugInformationFLDClassicV12_0(netWireOfNot.UId);
                }

                // The other part's status is copied to the NOT wire first. For an output with a
                // two-ended wire it may be replaced below.
                if (partOtherSite.FldDIElementClassic != null)
                {
                    partOtherSite.FldDIElementClassic.CopyDIInfoTo(netWireOfNot.FldDIElementClassic, false);
                }

                if (connection.Pin.Dir != PinDirection.Input && netWireOfNot.DebugInformationConnections.Length <= 2)
                {
                    // "forward DI from wire where we had the value before negotiation"
                    // "get debug information from the wire (if at all existing)"
                    var dbgPartContainer = netWireOfNot.DebugInformationConnections[0] as DebugInformationConnectionClassicV12_0;
                    var dbgWirePrevNegContent = dbgPartContainer == null ? null : dbgPartContainer.DebugInformationPart;
                    if (dbgWirePrevNegContent != null && dbgWirePrevNegContent.FldDIElementClassic != null)
                    {
                        // A trigger contact keeps its value in a contact child, not in its own
                        // status. That child is moved to the wire so the OR flag travels with it.
                        if (dbgWirePrevNegContent.FamilyType != FamilyType.TriggerContact)
                        {
                            // for directly wired NOT part (without NW: not part DI
                            dbgWirePrevNegContent.FldDIElementClassic.CopyDIInfoTo(netWireOfNot.FldDIElementClassic, false);
                        }
                        else if (dbgWirePrevNegContent.FamilyType == FamilyType.TriggerContact)
                        {
                            // We must set in the AWL generation a invalid OR contact in case of leading NOT, because the virtual wire debug
                            // information request AND-combination debug information based on the contact workaround.
                            // Take the DI directly from the contact and link the child DI to the wire instead. This will also give us a needed OR flag.
                            var parentInfo = dbgWirePrevNegContent.FldDIElementClassic.GetLookAtPointStatus();
                            if (parentInfo != null && parentInfo.ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyContact()))
                            {
                                var origChild = parentInfo.ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyContact()];
                                var dbgContainer = new DebugInformationFLDClassicV12_0(netWireOfNot.UId /* Wire id for debugging purposes, see DebugInformationPartsDictionary in 'GetWire(Net)' where we get our wire (Sync..) */);
                                // The second argument false is passed when the child point is
                                // copied. The original is removed from the contact below, so the
                                // value exists in one place only.
                                var child = new DebugInformationFLDClassicV12_0.LookAtPoint(origChild, false);
                                child.ChildKey = null;
                                child.Keys.Add(dbgContainer.GetLookAtKeyStatus());
                                dbgContainer.LookAtPoints.Add(child);
                                netWireOfNot.FldDIElementClassic = dbgContainer;

                                parentInfo.ChildDebugInformation.Remove(origChild.ChildKey);
                            }
                        }
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.BuildContact_AfterContactPartAndWireInstanceCreation at the end of that method.
        /// </summary>
        /// <param name="start">Start wire (first wire).</param>
        /// <param name="contact">Contact part.</param>
        /// <param name="wire">Wire pin 6 (connected to pin 6).</param>
        /// <returns>If successful checked.</returns>
        public bool BuildContact_AfterContactPartAndWireInstanceCreation(DebugInformationWireClassicV12_0 start, DebugInformationPartClassicV12_0 contact, DebugInformationWireClassicV12_0 wire)
        {
            bool successfulChecked = false;
            if (start != null && contact != null && wire != null)
            {
                successfulChecked = true;

                // forward part info to new contact/wire part/wire
                if (start.FldDIElementClassic != null)
                {
                    if (contact.FldDIElementClassic == null)
                    {
                        contact.FldDIElementClassic = new DebugInformationFLDClassicV12_0(contact.UId);
                    }

                    start.FldDIElementClassic.CopyDIInfoTo(contact.FldDIElementClassic, false);

                    var haystackLookAt = contact.FldDIElementClassic.GetLookAtPointStatus();
                    var needleLookAt = start.FldDIElementClassic.GetLookAtPointStatus();
                    if (haystackLookAt != null && needleLookAt != null)
                    {
                        // NegResult is cleared first and then set again only when the contact's
                        // line output is negated, so a negation from the start wire is not carried
                        // over twice.
                        haystackLookAt.StatusFlags = needleLookAt.StatusFlags & ~DebugInformationFLDClassicV12_0StatusFlag.NegResult;
                        // A contact shows the status bit and not the result of logic operation.
                        haystackLookAt.StatusTarget = DebugInformationSTLClassicV12_0StatusTarget.STA;

                        var negatedContent = contact.GetDebugInformationConnection(PinNames.LineOut);
                        if (negatedContent != null && negatedContent.Negated)
                        {
                            haystackLookAt.StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.NegResult;
                        }
                    }
                }

                if (wire.FldDIElementClassic == null)
                {
                    wire.FldDIElementClassic = new DebugInformationFLDClassicV12_0(wire.UId);
                }

                if (start.FldDIElementClassic != null)
                {
                    var childKey = DebugInformationFLDClassicV12_0.GetChildKeyContact();

                    // You have to move the DI from start through the contact to the wire to support the FLD link art (start to wire)
                    if (start.FldDIElementClassic.GetLookAtPointStatus() != null && start.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(childKey))
                    {
                        var originalStartDO = start.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[childKey];

                        var startDO = new DebugInformationFLDClassicV12_0(-1);
                        originalStartDO.ChildKey = null;
                        originalStartDO.Keys.Clear();

                        originalStartDO.Keys.Add(startDO.GetLookAtKeyStatus());

                        startDO.LookAtPoints.Add(originalStartDO);

                        startDO.CopyDIInfoTo(wire.FldDIElementClassic, false);

                        // The child is removed from the start wire, so the value is not shown both
                        // before and after the contact.
                        start.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(childKey);
                    }
                    else
                    {
                        start.FldDIElementClassic.CopyDIInfoTo(wire.FldDIElementClassic, false);
                    }

                    // Again add a negation flag for processed negation contacts
                    if (wire.FldDIElementClassic.GetLookAtPointStatus() != null && wire.FldDIElementClassic.GetLookAtPointStatus().StatusTarget == DebugInformationSTLClassicV12_0StatusTarget.STA && contact.FldDIElementClassic.GetLookAtPointStatus() != null && contact.FldDIElementClassic.GetLookAtPointStatus().NegatedResult)
                    {
                        wire.FldDIElementClassic.GetLookAtPointStatus().StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.NegResult;
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.BuildContact_AfterContactPartIsWired at the end of that method.
        /// </summary>
        /// <param name="contact">Contact part.</param>
        /// <returns>True on successful check.</returns>
        public bool BuildContact_AfterContactPartIsWired(DebugInformationPartClassicV12_0 contact)
        {
            bool successfulChecked = false;
            if (contact != null)
            {
                successfulChecked = true;
                if (contact.FldDIElementClassic != null)
                {
                    DebugInformationWireClassicV12_0 wire6 = contact.GetDebugInformationWire(PinNames.LineOut);
                    DebugInformationWireClassicV12_0 wire1 = contact.GetDebugInformationWire(PinNames.PinOut);

                    // Backforward DI from contact/wire to part
                    contact.FldDIElementClassic.CopyDIInfoTo(wire6.FldDIElementClassic, false);

                    // Remove a possible valid bit (property copy contact -> wire, because valid bit depends on the other LD connections (here: right side) 
                    if (wire6.FldDIElementClassic.GetLookAtPointStatus() != null)
                    {
                        // All flags are cleared, because whether the copied value is valid depends
                        // on the ladder connections to the right.
                        wire6.FldDIElementClassic.GetLookAtPointStatus().StatusFlags = 0;
                    }

                    // We need to copy the ValidDI no OR bit to the contact because after processing the start contact of the network
                    // the DI by default shows validness for all FLD bit logics...
                    if (wire1.FldDIElementClassic.GetLookAtPointStatus() != null && wire1.FldDIElementClassic.GetLookAtPointStatus().ValidIfNoOR)
                    {
                        if (contact.FldDIElementClassic.GetLookAtPointStatus() != null && (contact.FldDIElementClassic.GetLookAtPointStatus().StatusTarget & DebugInformationSTLClassicV12_0StatusTarget.STA) == 0)
                        {
                            contact.FldDIElementClassic.GetLookAtPointStatus().StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.ValidIfNoOR;
                        }
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.ReduceChainedGate_UpdateDIForNewPartDuringRewire after deleting oldPart and inserting newPart
        /// before connecting newPart to oldWire. Inform about new part (e.g. ANDPrepare, ANDTransform), about the OldPart (old might be zero if
        /// no OldWire is given e.g. used in TransformAnds, TransformInner), and old wire created in before steps.
        /// </summary>
        /// <param name="oldPart">Part before operation (e.g. removed and part, part with connections instead of just part's name..)</param>
        /// <param name="newPart">New part.</param>
        /// <param name="oldWire">Old wire.</param>
        /// <returns>Success.</returns>
        public bool ReduceChainedGate_UpdateDIForNewPartDuringRewire(
            DebugInformationPartClassicV12_0 oldPart,
            DebugInformationPartClassicV12_0 newPart,
            DebugInformationWireClassicV12_0 oldWire)
        {
            // The result is true only when old part, new part and old wire are all given.
            bool successfulChecked = false;

            if (oldPart != null && newPart != null && oldWire != null)
            {
                successfulChecked = true;

                // Forward the debug information of the old part to the new logic part.
                if (newPart.FamilyType == FamilyType.Logic)
                {
                    if (oldPart.FldDIElementClassic != null)
                    {
                        if (newPart.FldDIElementClassic == null)
                        {
                            newPart.FldDIElementClassic = new DebugInformationFLDClassicV12_0(newPart.UId);
                        }

                        oldPart.FldDIElementClassic.CopyDIInfoTo(newPart.FldDIElementClassic, false);
                    }
                }
                else
                {
                    // "cannot remove everytime....child must be set to empty"
                    if (oldWire.FldDIElementClassic != null)
                    {
                        oldWire.FldDIElementClassic.Reset();
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.HangOut_DefaultFamily_ShortWireOrNotNegatedPart.
        /// </summary>
        /// <param name="part">Not negated contact or e.g. a coil or assignment.</param>
        /// <returns>If successful checked.</returns>
        public bool HangOut_DefaultFamily_ShortWireOrNotNegatedPart(DebugInformationPartClassicV12_0 part)
        {
            bool successfulChecked = false;
            if (part != null)
            {
                successfulChecked = true;

                var wire6 = part.GetDebugInformationWire(PinNames.LineOut);
                // A contact's out wire shows the result of logic operation, as a coil assignment
                // would.
                if (part.FamilyType == FamilyType.Contact)
                {
                    if (wire6.FldDIElementClassic != null && wire6.FldDIElementClassic.GetLookAtPointStatus() != null)
                    {
                        // statement copy was a coil
                        wire6.FldDIElementClassic.GetLookAtPointStatus().StatusTarget = DebugInformationSTLClassicV12_0StatusTarget.RLO;
                    }
                }

                // If the following part already has debug information, its status flags are taken over for the out wire.
                if (((DebugInformationConnectionClassicV12_0)wire6.DebugInformationConnections[1]).DebugInformationPart.FldDIElementClassic != null)
                {
                    if (wire6.FldDIElementClassic == null)
                    {
                        wire6.FldDIElementClassic = new DebugInformationFLDClassicV12_0(wire6.UId);
                    }

                    var wire6PartsStatus = wire6.FldDIElementClassic.GetLookAtPointStatus();
                    var nextPartsStatus = ((DebugInformationConnectionClassicV12_0)wire6.DebugInformationConnections[1]).DebugInformationPart.FldDIElementClassic.GetLookAtPointStatus();

                    if (wire6PartsStatus != null && nextPartsStatus != null)
                    {
                        // Only the flags are taken over from the following part. Address, target
                        // and children of the wire stay as they are.
                        wire6PartsStatus.StatusFlags = nextPartsStatus.StatusFlags;
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.TransformInner_AfterTransformationOfANDConnectionSons.
        /// </summary>
        /// <param name="andPart">And part.</param>
        /// <returns>At end true, if checked successful.</returns>
        public bool TransformInner_AfterTransformationOfANDConnectionSons(DebugInformationPartClassicV12_0 andPart)
        {
            bool successfulChecked = false;
            if (andPart != null)
            {
                successfulChecked = true;
                var incomingConnections = andPart.GetDebugInformationConnections(PinNames.PinIn);

                // Anything incoming anyway?
                if (incomingConnections.Length > 1)
                {
                    var checkNetwork = andPart.GetDebugInformationWire(PinNames.PinOut);
                    var lastConnection = incomingConnections[incomingConnections.Length - 1];
                    lastConnection.Synchronise();

                    var rightSide = lastConnection.DebugInformationWire;
                    if (checkNetwork.FldDIElementClassic != null && rightSide.FldDIElementClassic != null)
                    {
                        // Both status points are read before the copy. ourLookAt keeps the flag
                        // and contact children that the copy would drop, so they can be added
                        // back.
                        var ourLookAt = rightSide.FldDIElementClassic.GetLookAtPointStatus();
                        var theirLookAt = checkNetwork.FldDIElementClassic.GetLookAtPointStatus();
                        checkNetwork.FldDIElementClassic.CopyDIInfoTo(rightSide.FldDIElementClassic, false);

                        // For SPL_ON (flag in NW is active)
                        if (ourLookAt != null && ourLookAt.ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyFlag()) && theirLookAt != null && theirLookAt.ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyFlag()) == false)
                        {
                            // A new point is created from the old child, so the wire and its
                            // former status do not share one object.
                            rightSide.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Add(DebugInformationFLDClassicV12_0.GetChildKeyFlag(), new DebugInformationFLDClassicV12_0.LookAtPoint(ourLookAt.ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyFlag()], false));
                        }

                        // Keep the contact child, otherwise it would get lost by the copy above.
                        if (ourLookAt != null && ourLookAt.ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyContact()) && theirLookAt != null && theirLookAt.ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyContact()) == false)
                        {
                            rightSide.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Add(DebugInformationFLDClassicV12_0.GetChildKeyContact(), new DebugInformationFLDClassicV12_0.LookAtPoint(ourLookAt.ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyContact()], false));
                        }
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.TransformAnds_AfterTransformInner at the end of the method.
        /// </summary>
        /// <param name="and">And part.</param>
        /// <param name="origWireOut">Original wire behind and part (created by TransformInner logic).</param>
        /// <param name="negWireCon">Negated wire connection.</param>
        /// <param name="connections">Original connections.</param>
        /// <param name="last">Last logic part.</param>
        /// <returns>On successful check.</returns>
        public bool TransformAnds_AfterTransformInner(
            DebugInformationPartClassicV12_0 and, 
            DebugInformationWireClassicV12_0 origWireOut,
            DebugInformationConnectionClassicV12_0 negWireCon,
            IList<IFLDWireConnection> connections,
            DebugInformationWireClassicV12_0 last)
        {
            // no old wire in because this one is transformed into an AND instruction in any case.
            var successfulChecked = false;
            if (and != null && origWireOut != null && last != null)
            {
                successfulChecked = true;

                // Has one input (leftSide)
                if (and.DebugInformationConnections.Length == 2)
                {
                    // Removal tasks due to connections were removed (TransformInner)
                    // just make sure that we have something on the right side.
                    if (last.DebugInformationConnections.Length + (connections != null ? connections.Count : 0) >= 2) 
                    {
                        if (origWireOut != null)
                        {
                            var originalPart = ((DebugInformationConnectionClassicV12_0)origWireOut.DebugInformationConnections[1]).DebugInformationPart;
                            var childKey = DebugInformationFLDClassicV12_0.GetChildKeyUId(and.UId);
                            var rightSide = last;

                            // Still an item in list? and remove AND child.
                            if (rightSide.FldDIElementClassic != null && rightSide.FldDIElementClassic.GetLookAtPointStatus() != null && rightSide.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(childKey) == true)
                            {
                                // The child stored under the AND part's id is stored again under
                                // the id of the part that now holds the value: the NOT part when
                                // one follows, else the original part behind the AND.
                                var newRightKey = rightSide.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[childKey];

                                if (negWireCon != null)
                                {
                                    // The original wire was connected to a (NOT part). In the NOT part we have debug information we need to use.
                                    newRightKey.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyUId(((DebugInformationConnectionClassicV12_0)negWireCon.DebugInformationWire.DebugInformationConnections[1]).DebugInformationPart.UId);
                                }
                                else
                                {
                                    // If we are not linked to a NOT part: Link the original AND part.
                                    newRightKey.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyUId(originalPart.UId); // NW DI
                                }

                                // Remove comes before Add, so the new key cannot clash with the
                                // old entry.
                                rightSide.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(childKey);
                                rightSide.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Add(newRightKey.ChildKey, newRightKey);
                            }
                        }
                    }
                }

                // Copy final DI to tmp. last wire..
                var lastWire = and.GetDebugInformationWire(PinNames.PinOut);
                if (lastWire != null)
                {
                    var previousPart = last.GetDebugInformationPart(PinNames.PinOut);

                    // A NOT part keeps its own status, so the final status is not copied onto the
                    // wire in front of it.
                    if (lastWire.FldDIElementClassic != null && previousPart != null && previousPart.GateType != GateTypeInternal.Not)
                    {
                        // Show DI flag on wire itself. (Better: ReWire&Recalculate NW in AWLGnerator.)
                        if (and.GetDebugInformationConnections(PinNames.PinIn).Length > 1 ||
                            previousPart.GateType == GateTypeInternal.Coil &&
                                lastWire.DebugInformationConnections.Length +
                                last.DebugInformationConnections.Length <= 3 ||
                                    lastWire.DebugInformationConnections.Length > 2)
                        {
                            if (last.FldDIElementClassic == null)
                            {
                                last.FldDIElementClassic = new DebugInformationFLDClassicV12_0(last.UId);
                            }

                            var lastPartsStatus = last.FldDIElementClassic.GetLookAtPointStatus();
                            var lastWiresStatus = lastWire.FldDIElementClassic.GetLookAtPointStatus();

                            // A branching out wire copies with the second argument true. A
                            // two-ended wire is only copied when address, flags or target differ.
                            if (lastWire.DebugInformationConnections.Length > 2)
                            {
                                // This copy passes true, unlike the false used everywhere else in
                                // this class.
                                lastWire.FldDIElementClassic.CopyDIInfoTo(last.FldDIElementClassic, true);
                            }
                            else if (lastPartsStatus == null || lastWiresStatus == null ||
                                lastPartsStatus.SAC != lastWiresStatus.SAC ||
                                lastPartsStatus.RefId != lastWiresStatus.RefId ||
                                lastPartsStatus.StatusFlags != lastWiresStatus.StatusFlags ||
                                lastPartsStatus.StatusTarget != lastWiresStatus.StatusTarget)
                            {
                                lastWire.FldDIElementClassic.CopyDIInfoTo(last.FldDIElementClassic, false);
                                
                                // For SPL_ON
                                if (previousPart.FamilyType == FamilyType.Flag && lastPartsStatus != null && lastPartsStatus.ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyFlag()) && lastWiresStatus != null && lastWiresStatus.ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyFlag()) == false)
                                {
                                    last.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Add(DebugInformationFLDClassicV12_0.GetChildKeyFlag(), new DebugInformationFLDClassicV12_0.LookAtPoint(lastPartsStatus.ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyFlag()], false));
                                }
                            }

                            // Keep the contact child of trigger contacts.
                            if (previousPart.FamilyType == FamilyType.TriggerContact && lastPartsStatus != null && lastPartsStatus.ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyContact()) && lastWiresStatus != null && lastWiresStatus.ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyContact()) == false)
                            {
                                last.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Add(DebugInformationFLDClassicV12_0.GetChildKeyContact(), new DebugInformationFLDClassicV12_0.LookAtPoint(lastPartsStatus.ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyContact()], false));
                            }
                        }
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.RebuildAnd_Start.
        /// </summary>
        /// <param name="start">Start part.</param>
        /// <returns>Success.</returns>
        public bool RebuildAnd_Start(DebugInformationPartClassicV12_0 start)
        {
            bool successfulChecked = false;
            if (start != null)
            {
                successfulChecked = true;

                if (start.GateType == GateTypeInternal.Contact)
                {
                    // The contact's line-out wire is set to show the result of logic operation, as
                    // a start contact does in the statement list.
                    var wireIn = start.GetDebugInformationWire(DOL.NetElement.PinID.Get(PinNames.LineOut));
                    if (wireIn.FldDIElementClassic == null)
                    {
                        wireIn.FldDIElementClassic = new DebugInformationFLDClassicV12_0(wireIn.UId);
                    }

                    wireIn.FldDIElementClassic.GetOrCreateLookAtPointStatus().StatusTarget = DebugInformationSTLClassicV12_0StatusTarget.RLO; 
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.RebuildAnd_InTheRemoveContactLoop.
        /// </summary>
        /// <param name="rightPart">Right AWL part.</param>
        /// <returns>True on success</returns>
        public bool RebuildAnd_InTheRemoveContactLoop(DebugInformationPartClassicV12_0 rightPart)
        {
            bool successfulChecked = false;
            if (rightPart != null)
            {
                successfulChecked = true;

                if (rightPart.GateType == GateTypeInternal.Contact)
                {
                    // The part is synchronised first, so the wire lookup sees the current wiring.
                    rightPart.Synchronise();
                    var wireIn = rightPart.GetDebugInformationWire(DOL.NetElement.PinID.Get(PinNames.LineOut));

                    // Predecessor is contact -> In AWL code we have a RightPart LAD element
                    if (wireIn != null && wireIn.FldDIElementClassic != null && wireIn.FldDIElementClassic.GetLookAtPointStatus() != null)
                    {
                        wireIn.FldDIElementClassic.GetLookAtPointStatus().StatusTarget = DebugInformationSTLClassicV12_0StatusTarget.RLO;
                    }
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.RebuildAnd_AfterCreationOfNewANDObject.
        /// </summary>
        /// <param name="newAndPart">New AND element.</param>
        /// <returns>True on success</returns>
        public bool RebuildAnd_AfterCreationOfNewANDObject(DebugInformationPartClassicV12_0 newAndPart)
        {
            bool successfulChecked = false;
            if (newAndPart != null)
            {
                successfulChecked = true;

                if (newAndPart.FldDIElementClassic == null)
                {
                    newAndPart.FldDIElementClassic = new DebugInformationFLDClassicV12_0(newAndPart.UId);
                }

                var newAndOutWire = newAndPart.GetDebugInformationWire(newAndPart.GetOutPinID());
                if (newAndOutWire != null && newAndOutWire.FldDIElementClassic != null)
                {
                    // forward visualization ("ValidDI")
                    newAndOutWire.FldDIElementClassic.CopyDIInfoTo(newAndPart.FldDIElementClassic, false);
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.RebuildAnd_InsideTheConnectInputsOfNewANDLoop.
        /// </summary>
        /// <param name="newAndPart">New AND element.</param>
        /// <param name="outWire">Out wire of new AND element.</param>
        /// <returns>True on success</returns>
        public bool RebuildAnd_InsideTheConnectInputsOfNewANDLoop(DebugInformationPartClassicV12_0 newAndPart, DebugInformationWireClassicV12_0 outWire)
        {
            bool successfulChecked = false;
            if (newAndPart != null && outWire != null)
            {
                successfulChecked = true;

                if (newAndPart.FldDIElementClassic != null && newAndPart.FldDIElementClassic.GetLookAtPointStatus() != null)
                {
                    // We need to show the "SpezialNONEValidWireDI" if we are following a OR... 
                    outWire.GetOrCreateClassicFldDIVersionIndependent().GetOrCreateLookAtPointStatus().StatusFlags =
                        newAndPart.FldDIElementClassic.GetLookAtPointStatus().StatusFlags &
                        DebugInformationFLDClassicV12_0StatusFlag.ValidIfNoOR; // only the valid (SPEZIAL_NONE_VALIDWIRE_DBG_ID) flag is important.
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Is called by LanguageConvertHelper.RebuildAnd_UpdatePinOne.
        /// </summary>
        /// <param name="newAndPart">new And element.</param>
        /// <returns>True on success</returns>
        public bool RebuildAnd_UpdatePinOne(DebugInformationPartClassicV12_0 newAndPart)
        {
            bool successfulChecked = false;

            if (newAndPart != null)
            {
                successfulChecked = true;
                var pinOne = newAndPart.GetDebugInformationConnection((IFLDPartConnectionInternalUId)new NumberedPinID(PinNames.PinIn, 1));
                // Synchronise is called before the null check on the next line, so pin 1 must
                // exist.
                pinOne.Synchronise();

                var wireLeft = pinOne == null ? null : pinOne.DebugInformationWire;
                if (wireLeft != null && wireLeft.FldDIElementClassic != null && wireLeft.FldDIElementClassic.GetLookAtPointStatus() != null)
                {
                    wireLeft.FldDIElementClassic.GetLookAtPointStatus().StatusTarget =
                        DebugInformationSTLClassicV12_0StatusTarget.RLO;
                }
            }

            return successfulChecked;
        }

        /// <summary>
        /// Checks postconditions after FD to LD conversion. If check fails, the LAD conversion should be aborted.
        /// (Must be created after LAD part instances are created in FD->LD conversion.)
        /// </summary>
        /// <param name="kop">True if we have a KOP object.</param>
        /// <returns>True if all is ok.</returns>
        public bool FdToLdConvertCheckSucceeded(bool kop)
        {
            var debugInformationOkay = true;

            if (this.DebugInformationNet == null)
            {
                debugInformationOkay = false;
            }
            else if (kop)
            {
                IFLDList<DebugInformationPartClassicV12_0> orderList = TypedVector<DebugInformationPartClassicV12_0>.Create();
                foreach (DebugInformationPartClassicV12_0 part in this.DebugInformationNet.DebugInformationParts.Values)
                {
                    switch (part.FamilyType)
                    {
                        case FamilyType.TriggerContact:
                            {
                                // Connection index 3 of a trigger contact is taken as its start
                                // wire. Parts without valid status on that wire are skipped.
                                var startNetWire = part.DebugInformationConnections[3].DebugInformationWire;
                                if (startNetWire == null || startNetWire.FldDIElementClassic == null || startNetWire.FldDIElementClassic.IsValid == false)
                                {
                                    continue;
                                }

                                var hit = false;
                                if (startNetWire.DebugInformationConnections.Length == 2)
                                {
                                    var startWireConnection = startNetWire.DebugInformationConnections[1] as DebugInformationConnectionClassicV12_0;
                                    var earlyLogicPart = startWireConnection == null ? null : startWireConnection.DebugInformationPart;
                                    // The walk only goes ahead when the contact feeds the
                                    // second-to-last connection of a logic box, the box's last
                                    // input. It then follows box outputs to the right.
                                    if (earlyLogicPart != null && (earlyLogicPart.GateType == GateTypeInternal.LogicBox) && (earlyLogicPart.DebugInformationConnections[earlyLogicPart.DebugInformationConnections.Length - 2] == startWireConnection))
                                    {
                                        var ptrWireCurrentConnection = earlyLogicPart.DebugInformationConnections[earlyLogicPart.DebugInformationConnections.Length - 1];
                                        while (ptrWireCurrentConnection != null)
                                        {
                                            // A negation, a missing or branching wire, or a
                                            // non-box part ends the walk with a hit. Feeding a box
                                            // input other than its last ends it without one.
                                            if (ptrWireCurrentConnection.Negated)
                                            {
                                                hit = true;
                                                ptrWireCurrentConnection = null;
                                                break;
                                            }

                                            var searchWire = ptrWireCurrentConnection.DebugInformationWire;
                                            switch (searchWire == null ? -1 : searchWire.DebugInformationConnections.Length)
                                            {
                                                case -1:
                                                case 0:
                                                case 1:
                                                    hit = true;
                                                    ptrWireCurrentConnection = null;
                                                    break;

                                                case 2:
                                                default:
                                                    if (searchWire.DebugInformationConnections.Length > 2)
                                                    {
                                                        hit = true;
                                                        ptrWireCurrentConnection = null;
                                                        break;
                                                    }

                                                    var nextSearchConnection = searchWire.DebugInformationConnections[1] as DebugInformationConnectionClassicV12_0;
                                                    var nextSearchPart = nextSearchConnection == null ? null : nextSearchConnection.DebugInformationPart;
                                                    if (nextSearchPart != null && nextSearchPart.GateType == GateTypeInternal.LogicBox)
                                                    {
                                                        if (nextSearchPart.DebugInformationConnections[nextSearchPart.DebugInformationConnections.Length - 2] == nextSearchConnection)
                                                        {
                                                            ptrWireCurrentConnection = nextSearchPart.DebugInformationConnections[nextSearchPart.DebugInformationConnections.Length - 1];
                                                        }
                                                        else
                                                        {
                                                            ptrWireCurrentConnection = null;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        hit = true;
                                                        ptrWireCurrentConnection = null;
                                                    }

                                                    break;
                                            }
                                        }
                                    }
                                }

                                if (hit == false)
                                {
                                    continue;
                                }

                                DebugInformationFLDClassicV12_0.LookAtPoint parentLookAt = startNetWire.FldDIElementClassic.GetLookAtPointStatus();
                                // A copy of the wire's status becomes its own contact child, so
                                // the contact value stays visible once the gates merge.
                                DebugInformationFLDClassicV12_0.LookAtPoint childLookAt = new DebugInformationFLDClassicV12_0.LookAtPoint(parentLookAt, false);
                                childLookAt.Keys.Clear();

                                childLookAt.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyContact();
                                parentLookAt.ChildDebugInformation.Add(childLookAt.ChildKey, childLookAt);
                            }

                            continue;

                        case FamilyType.Logic:
                            if (part.GateType == GateTypeInternal.LogicBox)
                            {
                                orderList.Add(part);
                            }

                            continue;

                        case FamilyType.Flag:
                            {
                                // Connection index 2 of a flag part is the wire whose flag child
                                // changes place with its parent.
                                DebugInformationWireClassicV12_0 wire3 = part.DebugInformationConnections[2].DebugInformationWire;
                                if ((wire3 != null) && (wire3.FldDIElementClassic != null) && (wire3.FldDIElementClassic.GetLookAtPointStatus() != null) && (wire3.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyFlag()) == true))
                                {
                                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointParent = wire3.FldDIElementClassic.GetLookAtPointStatus();
                                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = wire3.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyFlag()];

                                    // The parent and the flag child swap places: the flag child
                                    // becomes the wire's status, and the former status is nested
                                    // under it with the flag key.
                                    wire3.FldDIElementClassic.LookAtPoints.Delete(wire3.FldDIElementClassic.GetLookAtKeyStatus(), true);
                                    lookAtPointParent.ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyFlag());

                                    // The former status becomes the flag child of the former flag debug information.
                                    lookAtPointParent.Keys.Clear();
                                    lookAtPointParent.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyFlag();

                                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointChild = lookAtPoint;
                                    lookAtPointChild.ChildKey = null;
                                    lookAtPointChild.Keys.Clear();
                                    lookAtPointChild.Keys.Add(wire3.FldDIElementClassic.GetLookAtKeyStatus());
                                    lookAtPointChild.ChildDebugInformation.Add(lookAtPointParent.ChildKey, lookAtPointParent);

                                    wire3.FldDIElementClassic.LookAtPoints.Add(lookAtPointChild);
                                }

                                // A negated flag connection sets NegResult on the flag's own
                                // status, so the inverted value is shown.
                                if (((part.DebugInformationConnections[2].Negated == true)) && (part.FldDIElementClassic != null) && (part.FldDIElementClassic.GetLookAtPointStatus() != null))
                                {
                                    part.FldDIElementClassic.GetLookAtPointStatus().StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.NegResult;
                                }
                            }

                            continue;
                    }
                }

                // Visited is cleared on all logic boxes before collection, because
                // CollectLogicDIAndStoreIt uses it to spot boxes reached twice.
                foreach (DebugInformationPartClassicV12_0 element in orderList)
                {
                    element.Visited = false;
                }

                foreach (DebugInformationPartClassicV12_0 element in orderList)
                {
                    // Boxes reached while collecting an earlier chain are marked visited and
                    // skipped here, so no chain is written twice.
                    if (element.Visited == false)
                    {
                        this.CollectLogicDIAndStoreIt(element);
                    }
                }
            }

            return debugInformationOkay;
        }

        /// <summary>
        /// Creates an ICopyDIFromNetToTree based on the corresponding target.
        /// </summary>
        /// <returns>An ICopyDIFromNetToTree or null.</returns>
        public ICopyDIFromNetToTree GetCopyDIFromNetToTreeInstance()
        {
            ICopyDIFromNetToTree ret = null;

            // Without a debug information tree no copier is created, and null is returned.
            if (this.DebugInformationTree != null)
            {
                ret = new CopyDIFromNetToTreeOnClassicTargetV12_0(this.DebugInformationTree, this.DebugInformationNet);
            }

            return ret;
        }

        /// <summary>
        /// Gets the instance used for the language conversion to FUP.
        /// </summary>
        /// <returns>The debug unit information creator.</returns>
        public IDebugInformationLangConvToFup GetLanguageConvertToFupInstance()
        {
            return this.m_DebugUnitInformationCreator;
        }
    }
}
