/*
 * Turns one network's wires and call parts, plus an optional label, into rungs held by a rung
 * manager. TryConvertTextLadModelToRungs builds a fresh manager and lets ConvertToRungs fill it.
 * It hands the manager out only if conversion succeeded and the rung count stays within the limit.
 * ConvertToRungs repeatedly picks a start point and gathers every wire and call part reachable
 * from it. It places the start rungs through CreateRungFromAllStartPoints, then walks the gathered
 * wires, adding wire, call and open-branch elements and inserting extra rungs for each branch of a
 * fork. A feature toggle adds FBD-only ordering through SplitListAt, IsConnectedToWire and an
 * order manager that may replace the whole manager at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.AutoPo;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Impl
{
    /// <summary>
    /// RungManager is the only state that changes; it is rebuilt at the start of each
    /// TryConvertTextLadModelToRungs call, so repeated calls start from an empty manager.
    /// </summary>
    internal class TextLadModelToRungConverter : ITextLadModelToTextLadConverter
    {
        /// <summary>
        /// Supplies the logger for conversion messages and net read errors, and the language that
        /// selects the LAD-only O-part handling and the FBD-only paths.
        /// </summary>
        public interface IServices
        {
            ITextLadErrorLogger TextLadErrorLogger { get; }
            ProgrammingLanguage Language { get; }
        }

        /// <summary>
        /// Conversion fails only above this count; exactly 300 rungs is still accepted because
        /// MaxNumberOfRungsReached uses a strict greater-than.
        /// </summary>
        private const int MaxAllowedNumberOfRungs = 300;

        /// <summary>
        /// The input collections are not modified here; ConvertToRungs works on sorted or filtered
        /// copies of them.
        /// </summary>
        private IList<IWireData> Wires { get; }
        private IList<ICallPartData> CallParts { get; }
        private INetworkLabelData NetworkLabel { get; }

        /// <summary>
        /// Holds the manager being filled during one conversion; every helper writes into it, and
        /// the FBD reorder at the end of ConvertToRungs may swap it for the manager returned by the
        /// order manager.
        /// </summary>
        private IRungManager RungManager { get; set; }

        private IServices Services { get; }

        private ProgrammingLanguage Language
        {
            get { return Services.Language; }
        }

        /// <summary>
        /// The label may be null and is then skipped; a null wire list, call part list or services
        /// throws ArgumentNullException.
        /// </summary>
        public TextLadModelToRungConverter(
            INetworkLabelData networkLabelData,
            IList<IWireData> wireData,
            IList<ICallPartData> callPartData,
            IServices services)
        {
            NetworkLabel = networkLabelData;
            Wires = wireData ?? throw new ArgumentNullException(nameof(wireData));
            CallParts = callPartData ?? throw new ArgumentNullException(nameof(callPartData));
            Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// The out value stays null unless both ConvertToRungs succeeded and the rung limit holds;
        /// the limit is checked even after a failed conversion, so both errors can be logged in one
        /// call.
        /// </summary>
        public bool TryConvertTextLadModelToRungs(out IRungManager rungManager)
        {
            var success = true;
            rungManager = null;
            RungManager = new RungManager();
            success = success && ConvertToRungs();
            if (MaxNumberOfRungsReached())
            {
                // Logs the actual rung count next to the limit, for example 301 and 300.
                Services.TextLadErrorLogger.LogMessage(
                    TextLadMessageId.TL_INVALID_NUMBER_OF_RUNGS,
                    RungManager.Rungs.Count,
                    MaxAllowedNumberOfRungs);
                success = false;
            }

            if (success)
            {
                rungManager = RungManager;
            }

            return success;
        }

        /// <summary>
        /// If Rungs is null the lifted comparison null &gt; 300 is false, so a missing list does
        /// not count as over the limit.
        /// </summary>
        private bool MaxNumberOfRungsReached()
        {
            return RungManager.Rungs?.Count > MaxAllowedNumberOfRungs;
        }

        /// <summary>
        /// A connection with part uid 0 and kind Name refers to no call part; when its name matches
        /// the open-branch gate type ignoring case, an Open element is added to the rung and true
        /// tells the caller to skip adding a call element.
        /// </summary>
        private bool TryAddOpenForOpenbranch(IRung rung, IConnection connection)
        {
            if (connection != null &&
                connection.PartUid == 0 &&
                connection.ParameterKind == ParameterKind.Name)
            {
                if (string.Equals(
                    GateTypeInternal.Openbranch.ToString(),
                    connection.Name,
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    var rungElement = RungManager.CreateRungElementOpen();
                    RungManager.AddRungElement(rung, rungElement);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Processes one connected component per loop pass and removes its wires and call parts
        /// from the working lists, so the loop ends when GetNextStartPoint finds neither a power
        /// rail nor a call part missing from every rung. Each wire's source part must already sit
        /// in a rung when that wire is walked, otherwise GetRungWhereThisPartBelongs throws.
        /// Returns true only when every wire and call part was consumed.
        /// </summary>
        private bool ConvertToRungs()
        {
            if (NetworkLabel != null)
            {
                // The label is added before any rung is created.
                RungManager.AddLabel(NetworkLabel.Name);
            }

            var sortedCallParts = new List<ICallPartData>();
            var callPartsWithoutConnectedLineIn = new List<ICallPartData>();
            // Power rails first, then by the position of each wire's first connected part in
            // CallParts.
            var usedWires = GetSortedWireDatas();
            // usedWires shrinks after every component, while this copy keeps the full sorted list
            // for IsConnectedToWire and the final FBD reorder.
            List<IWireData> copyOfUsedWires = new List<IWireData>(usedWires);
            var callPartDatas = CallParts.ToList();
            // One order manager serves every component as well as the reorder after the loop.
            FbdRungOrderManager fbdOrder = new FbdRungOrderManager();
            IElementData nextStartPoint;
            for (nextStartPoint = GetNextStartPoint(usedWires, callPartDatas);
                    nextStartPoint != null;
                    nextStartPoint = GetNextStartPoint(usedWires, callPartDatas))
            {
                // The component holds the start point and everything reachable from it through
                // shared part uids.
                var connectedElementDatas = GetAllElementsConnectedToStartPoint(nextStartPoint, usedWires, callPartDatas);
                if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.ZI_Order_In_Branched_Wire) &&
                    (Services.Language == ProgrammingLanguage.FBD || Services.Language == ProgrammingLanguage.FBDXT))
                {
                    var wiresInRung = connectedElementDatas.Where(e => e is IWireData).Select(e => (IWireData)e).ToList();
                    // Uids of parts that receive a LineIn connection from a wire of this
                    // component; the component's parts absent from this set have no incoming line
                    // and start rungs.
                    var callPartIdsLineInWires = wiresInRung.SelectMany(w => w.Connections).Where(c => c.ParameterKind == ParameterKind.LineIn).Select(c=>c.PartUid).ToHashSet();
                    var tmpCallParts = connectedElementDatas.Where(e => e is ICallPartData).Select(e => (ICallPartData)e).ToList();
                    var callPartsWithoutLineIn = tmpCallParts.Where(p => !callPartIdsLineInWires.Contains(p.Uid)).ToList();
                    // Same parts as callPartsWithoutLineIn, but in the order of the remaining call
                    // part list rather than traversal order.
                    var callPartsDataInOneRung = callPartDatas.Where(p => callPartsWithoutLineIn.Contains(p)).ToList();
                    // Unlike the LineIn set, this scans all remaining wires and call parts, not
                    // just the component; the parts with no LineOut mark where SplitListAt cuts.
                    var callPartIdsLineOutWires = usedWires.SelectMany(w => w.Connections).Where(c => c.ParameterKind == ParameterKind.LineOut).Select(c=>c.PartUid).ToHashSet();
                    var callPartsWithoutLineOut = callPartDatas.Where(p => !callPartIdsLineOutWires.Contains(p.Uid)).ToList();
                    IList<IList<IElementData>> splitList = SplitListAt(
                        connectedElementDatas,
                        callPartsWithoutLineOut,
                        usedWires,
                        callPartDatas);

                    List<ICallPartData> sortedCallPartDataFromFork = fbdOrder.SortLineInCallPartsForFBD(
                                callPartsDataInOneRung.ToList(),
                                wiresInRung);
                    // sortedCallParts accumulates over all components, so the check below runs
                    // over every part sorted so far, not only this component's.
                    sortedCallParts.AddRange(sortedCallPartDataFromFork);
                    foreach (ICallPartData callPart in sortedCallParts)
                    {
                        // Parts not reached through a fork's second-or-later branch are collected
                        // for RungOrderChangeForBranchedWireConnections after the loop.
                        if (!IsConnectedToWire(copyOfUsedWires, callPart))
                        {
                            callPartsWithoutConnectedLineIn.Add(callPart);
                        }
                    }
                    // In this path CreateRungFromAllStartPoints uses the order manager's list to
                    // open one call rung per part when the component has no power rail.
                    CreateRungFromAllStartPoints(connectedElementDatas, sortedCallPartDataFromFork, callPartsWithoutLineIn, callPartsDataInOneRung, splitList);
                }
                else
                {
                    // Outside the toggled FBD path only the component is passed, so a component
                    // without a power rail gets no start call rungs here and its parts are placed
                    // only by the wire walk below.
                    CreateRungFromAllStartPoints(connectedElementDatas, new List<ICallPartData>(), new List<ICallPartData>(), new List<ICallPartData>(), new List<IList<IElementData>>());
                }

                // Tracks the latest rung, by index, that took an O-part wire or a Name target in
                // this component. IndexOf(null) gives -1 on a list without null entries, so any
                // rung found in Rungs replaces it on the first comparison.
                IRung rungForCopy = null;
                // Walks the component's wires in sorted order; a power rail start point is skipped
                // because CreateRungFromAllStartPoints already placed its rungs.
                foreach (var wire in usedWires.Where(w => connectedElementDatas.Contains(w)).Where(w => w != nextStartPoint))
                {
                    // Connection 0 is the wire's source and must be a LineOut or a named
                    // parameter, other kinds throw below; connections 1 and up are targets.
                    if (wire.Connections[0].ParameterKind == ParameterKind.LineOut || wire.Connections[0].ParameterKind == ParameterKind.Name)
                    {
                        // A Name source gets a new rung starting with its wire element; otherwise
                        // the rung already tied to the source part is used.
                        var rungForWire = GetRungForConnection(RungManager, wire.Connections[0]);
                        if (wire.Connections.Count > 2) //We have a fork
                        {
                            int wireId;
                            // A LAD O part reuses its existing wire id for the fork; any other
                            // source gets a new fork wire id.
                            if (IsOPartInAnyLad(wire.Connections[0].PartUid))
                            {
                                wireId = RungManager.GetWireIdForLogicOPart(wire.Connections[0].PartUid);
                                RungManager.SetWireIdToForkPart(wire.Connections[0].PartUid, wireId);
                            }
                            else
                            {
                                wireId = RungManager.AssignWireIdToForkPart(wire.Connections[0].PartUid);
                            }

                            // index counts the branches after the first, so their rungs are
                            // inserted in order directly after the anchor rung.
                            int index = 0;
                            for (var i = 1; i < wire.Connections.Count; i++)
                            {
                                var connection = wire.Connections[i];
                                // the first part on every wire needs to be added to the predefined rung
                                if (i == 1)
                                {
                                    // For an O-part source the rung comes from
                                    // GetRungAssignedToPart and receives no extra wire element
                                    // here; the non-fork path adds an O part's wire element when
                                    // it is reached as a target.
                                    if (!IsOPartInAnyLad(wire.Connections[0].PartUid))
                                    {
                                        var wireElement = RungManager.CreateRungElementWire(wireId);
                                        RungManager.AddRungElement(rungForWire, wireElement);
                                    }

                                    // The first target continues in the source's rung: a LineIn
                                    // becomes a call element, a Name parameter is bound to the
                                    // fork wire id, and any other kind throws.
                                    if (connection.ParameterKind == ParameterKind.LineIn)
                                    {
                                        var callElement = RungManager.CreateRungElementCall(connection.PartUid);
                                        RungManager.AddRungElement(rungForWire, callElement);
                                    }
                                    else if (connection.ParameterKind == ParameterKind.Name)
                                    {
                                        RungManager.SetWireIdToPartsParameter(connection.PartUid, connection.Name, wireId);
                                    }
                                    else
                                    {
                                        throw new TextLadException($"Not sure what to do with this connection : {connection.PartUid} -> -> {connection.Name}");
                                    }
                                }
                                else
                                {
                                    // Every later branch gets its own rung starting with the fork
                                    // wire element.
                                    var wireElement = RungManager.CreateRungElementWire(wireId);

                                    IRung targetRung;
                                    var rungForMaxWireOrder = rungForWire;
                                    // The anchor is whichever of the source rung and rungForCopy
                                    // has the higher index.
                                    if (rungForCopy != null)
                                    {
                                        // check which rung has higher rung order
                                        rungForMaxWireOrder = RungManager.Rungs.IndexOf(rungForWire) <
                                                              RungManager.Rungs.IndexOf(rungForCopy)
                                            ? rungForCopy
                                            : rungForWire;
                                    }

                                    index++;
                                    // Example: with the anchor at index 4 of 8 rungs, the second
                                    // target goes to a new rung at 5 and the third to one at 6;
                                    // when the anchor is the last rung, the branch rung comes from
                                    // the single-argument AddRungElement instead.
                                    if (RungManager.Rungs.LastOrDefault() != rungForMaxWireOrder)
                                    {
                                        var indexOfCurrentRung = RungManager.Rungs.IndexOf(rungForMaxWireOrder);
                                        targetRung = RungManager.AddRungAtIndex(indexOfCurrentRung + index);
                                        RungManager.AddRungElement(targetRung, wireElement);
                                    }
                                    else
                                    {
                                        targetRung = RungManager.AddRungElement(wireElement);
                                    }

                                    // An open-branch target gets an Open element instead of a call
                                    // element.
                                    if (!TryAddOpenForOpenbranch(targetRung, connection))
                                    {
                                        var callElement = RungManager.CreateRungElementCall(connection.PartUid);
                                        RungManager.AddRungElement(targetRung, callElement);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With at most two connections this loop handles the single target, if
                            // there is one.
                            for (var i = 1; i < wire.Connections.Count; i++)
                            {
                                var connection = wire.Connections[i];
                                // A LAD O-part target is tied to the source rung, which receives a
                                // wire element carrying the O part's wire id.
                                if (IsOPartInAnyLad(connection.PartUid))
                                {
                                    RungManager.AssignWireIdForLogicOPart(connection.PartUid, rungForWire);
                                    var wireElement = RungManager.CreateRungElementWire(
                                        RungManager.GetWireIdForLogicOPart(connection.PartUid));
                                    RungManager.AddRungElement(rungForWire, wireElement);
                                    if (RungManager.Rungs.IndexOf(rungForWire) >
                                        RungManager.Rungs.IndexOf(rungForCopy))
                                    {
                                        rungForCopy = rungForWire;
                                    }
                                }
                                else if (connection.ParameterKind == ParameterKind.LineIn)
                                {
                                    var callElement = RungManager.CreateRungElementCall(connection.PartUid);
                                    RungManager.AddRungElement(rungForWire, callElement);
                                }
                                else if (connection.ParameterKind == ParameterKind.Name && !IsOPartInAnyLad(connection.PartUid))
                                {
                                    // A Name target also moves rungForCopy forward to the later
                                    // rung.
                                    if (RungManager.Rungs.IndexOf(rungForWire) > RungManager.Rungs.IndexOf(rungForCopy))
                                    {
                                        rungForCopy = rungForWire;
                                    }

                                    // From an O-part source the parameter shares the O part's wire
                                    // id and the rung gets no new element; otherwise a new id is
                                    // assigned to the parameter and its wire element is added to
                                    // the source rung.
                                    if (IsOPartInAnyLad(wire.Connections[0].PartUid))
                                    {
                                        RungManager.SetWireIdToPartsParameter(connection.PartUid, connection.Name,
                                            RungManager.GetWireIdForLogicOPart(wire.Connections[0].PartUid));
                                    }
                                    else
                                    {
                                        var wireId = RungManager.AssignWireIdToPartsParameter(connection.PartUid,
                                            connection.Name);
                                        var wireElement = RungManager.CreateRungElementWire(wireId);
                                        RungManager.AddRungElement(rungForWire, wireElement);
                                    }
                                }
                                else
                                {
                                    throw new TextLadException($"Not sure what to do with this connection : {connection.PartUid} -> -> {connection.Name}");
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new TextLadException($"Not sure what to do with this kind of wire : {wire.Uid}");
                    }
                }

                // Removing the component from the working lists is what lets GetNextStartPoint
                // move on; the lists are rebuilt rather than edited in place.
                usedWires = usedWires.Where(w => !connectedElementDatas.Contains(w)).ToList();
                callPartDatas = callPartDatas.Where(p => !connectedElementDatas.Contains(p)).ToList();
            }

            // The loop only exits when GetNextStartPoint returns null, so this block runs after
            // every component has been placed.
            if (nextStartPoint == null)
            {
                //since in FBD called block can have no input or output it can just stand alone
                if (Wires.Count == 0 && CallParts.Count == 0 && RungManager.Rungs.Count == 0 && Language.IsAnyFBD())
                {
                    RungManager.AddRung();
                }

                if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.ZI_Order_In_Branched_Wire))
                {
                    if (Services.Language == ProgrammingLanguage.FBD || Services.Language == ProgrammingLanguage.FBDXT)
                    {
                        // The reorder needs a first rung with elements and replaces RungManager
                        // with the order manager's result, using the full wire copy and the parts
                        // gathered during the loop.
                        if (RungManager.Rungs[0].Elements.Count != 0)
                        {
                            RungManager =
                                fbdOrder.RungOrderChangeForBranchedWireConnections(RungManager, copyOfUsedWires, callPartsWithoutConnectedLineIn);
                        }
                    }
                }
            }

            if (nextStartPoint == null)
            {
                // Leftovers mean an element was never reached, for example a wire that is not a
                // power rail and touches no known call part; that is reported as a failed net
                // read.
                if (usedWires.Count == 0 && callPartDatas.Count == 0)
                {
                    return true;
                }

                Services.TextLadErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.NetReadFailed);
                return false;
            }

            Services.TextLadErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.NetReadFailed);
            return false;
        }

        /// <summary>
        /// Returns true when target can be reached from the second or later branch of any wire with
        /// more than two connections; connection 1 of a fork is never a starting branch. From each
        /// branch part it follows wires downstream, then for every part on that chain walks
        /// two-connection wires upstream from target to source. Null arguments give false.
        /// </summary>
        private static bool IsConnectedToWire(List<IWireData> wires, ICallPartData target)
        {
            if (wires == null || target == null)
            {
                return false;
            }

            foreach (IWireData wire in wires)
            {
                if (wire.Connections.Count > 2)
                {
                    for (int i = 2; i < wire.Connections.Count; i++)
                    {
                        int branchPartUid = wire.Connections[i].PartUid;
                        if (branchPartUid == target.Uid)
                        {
                            return true;
                        }

                        List<int> pathToRung = new List<int> { branchPartUid };
                        // Chains downstream: the wire whose source is the current part leads to
                        // its connection-1 part, so branch P5 with wires P5 to P6 and P6 to P7
                        // gives the path P5, P6, P7.
                        IWireData backwrdWire = wires.FirstOrDefault(w => w.Connections[0].PartUid == branchPartUid);
                        while (backwrdWire != null)
                        {
                            int prevUid = backwrdWire.Connections[1].PartUid;
                            if (prevUid == target.Uid)
                            {
                                return true;
                            }

                            pathToRung.Add(prevUid);
                            backwrdWire = wires.FirstOrDefault(w => w.Connections[0].PartUid == prevUid);
                        }

                        // The chain is then scanned from its far end back toward the branch.
                        pathToRung.Reverse();
                        foreach (var uid in pathToRung)
                        {
                            // From each chain part, walk upstream over two-connection wires whose
                            // target is that part, checking each source against target.
                            var forwardWire = wires.FirstOrDefault(w => w.Connections.Count == 2 && w.Connections.Last().PartUid == uid);
                            while (forwardWire != null)
                            {
                                int nextUid = forwardWire.Connections[0].PartUid;
                                if (nextUid == target.Uid)
                                {
                                    return true;
                                }

                                forwardWire = wires.FirstOrDefault(w => w.Connections.Count == 2 && w.Connections[1].PartUid == nextUid);
                                if (forwardWire != null)
                                {
                                    // Also accept target when it is the source of another
                                    // two-connection wire into the same part.
                                    if (wires.Where(w => w.Connections.Count == 2 && w.Connections.Last().PartUid == forwardWire.Connections[1].PartUid)
                                            .Any(w => w.Connections[0].PartUid == target.Uid))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gathers the connected component of the start point depth-first: a wire links to every
        /// call part named by its non-zero connection uids, and a call part links to every wire
        /// with any connection to its uid. Neighbours are inserted right after the current element,
        /// which is then removed, so they are visited next. Marked elements are skipped, which
        /// stops cycles and duplicates. Apart from the start point, only elements of the given
        /// lists are reached.
        /// </summary>
        private static IList<IElementData> GetAllElementsConnectedToStartPoint(
            IElementData nextStartPoint,
            IList<IWireData> wires,
            IList<ICallPartData> callParts)
        {
            var marked = new HashSet<IElementData>(); // contents of marked are subsequently added to the rung
            var elements = new List<IElementData> {nextStartPoint};
            while (elements.Count > 0)
            {
                IElementData element = elements.First();
                if (!marked.Contains(element))
                {
                    marked.Add(element);

                    if (element is IWireData wire)
                    {
                        elements.InsertRange(
                            elements.IndexOf(element) + 1,
                            wire.Connections
                                .Where(c => c.PartUid != 0)
                                .Select(c => callParts.FirstOrDefault(p => p.Uid == c.PartUid))
                                .Where(p => p != null && !marked.Contains(p)));
                    }
                    else if (element is ICallPartData currentCallPart)
                    {
                        elements.InsertRange(
                            elements.IndexOf(element) + 1,
                            wires
                                .Where(w => w.Connections.Any(c => c.PartUid == currentCallPart.Uid))
                                .Where(w => !marked.Contains(w)));
                    }
                }

                // Remove drops the first occurrence, which is the element just taken from the
                // front.
                elements.Remove(element);
            }

            return marked.ToList();
        }

        /// <summary>
        /// Builds the ZI order used by SplitListAt: two wires by index in wires, two call parts by
        /// index in callParts, and a mixed pair by the part each stands for, a wire standing for
        /// its source part. Example: with callParts [P1, P2] and wire W from P1, W sorts before P2,
        /// and P1 sorts before W. First throws if a wire's source uid matches no call part.
        /// </summary>
        private static Comparison<IElementData> CompareInZIOrder(
            IList<IWireData> wires,
            IList<ICallPartData> callParts)
        {
            return (a, b) =>
            {
                if (a == b) return 0;
                if (wires.Contains(a) && wires.Contains(b)) return wires.IndexOf((IWireData)a) - wires.IndexOf((IWireData)b);
                if (callParts.Contains(a) && callParts.Contains(b)) return callParts.IndexOf((ICallPartData)a) - callParts.IndexOf((ICallPartData)b);
                ICallPartData callPartA = a as ICallPartData
                                            ?? callParts.First(p => p.Uid == ((IWireData)a).Connections[0].PartUid);
                ICallPartData callPartB = b as ICallPartData
                                            ?? callParts.First(p => p.Uid == ((IWireData)b).Connections[0].PartUid);
                if (callPartA != callPartB) return callParts.IndexOf(callPartA) - callParts.IndexOf(callPartB);
                if (a is ICallPartData) return -1;
                if (a is IWireData) return 1;
                return 0;
            };
        }

        /// <summary>
        /// Copies Wires and sorts power rails to the front, the rest by a 1-based part number.
        /// Example: CallParts [P10, P20] gives a wire from P20 number 2, one from P10 number 1 and
        /// one whose first uid is 0 number 0, so the order is 0, 1, 2. Ties compare equal and
        /// List.Sort is unstable, so their relative order is not kept.
        /// </summary>
        private List<IWireData> GetSortedWireDatas()
        {
            var rval = Wires.ToList();
            // ToDictionary throws ArgumentException if two call parts share a uid; adding 1 keeps
            // 0 free for unknown uids.
            var partUIdToPartNumber =
                CallParts.ToDictionary(a => a.Uid, a => CallParts.IndexOf(a) + 1);
            rval.Sort(
                (a, b) =>
                {
                    if (a == b) return 0;
                    if (a.IsPowerRail) return -1;
                    if (b.IsPowerRail) return 1;
                    var aMinPartNumber = WireMinPartNumber(a);
                    var bMinPartNumber = WireMinPartNumber(b);
                    if (aMinPartNumber == bMinPartNumber)
                    {
                        return 0;
                    }

                    if (aMinPartNumber < bMinPartNumber)
                    {
                        return -1;
                    }

                    if (aMinPartNumber > bMinPartNumber)
                    {
                        return 1;
                    }

                    return 0;
                });
            return rval;

            // Maps each connection to its part number but keeps only the first one, the wire's
            // source, or 0 when the wire has no connections.
            int WireMinPartNumber(IWireData w)
            {
                return w.Connections.Select(
                        a => partUIdToPartNumber.TryGetValue(a.PartUid, out var value) ? value : 0)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Opens the starting rungs of one component. With a power rail, each rail connection gets
        /// a rung beginning with a power rail element followed by an Open or call element, and a
        /// rail without connections gets one bare power rail rung. Without a rail, each part of the
        /// chosen list gets a call element through the single-argument AddRungElement.
        /// </summary>
        private void CreateRungFromAllStartPoints(
            IList<IElementData> allElementsConnectedToStartPoint,
            IList<ICallPartData> sortedCallParts,
            IList<ICallPartData> callPartsWithoutConnectedLineIn,
            IList<ICallPartData> ziSortedCallPartsWithoutConnectedLineIn,
            IList<IList<IElementData>> elementsInRungs)
        {
            if (allElementsConnectedToStartPoint.FirstOrDefault(e => e is IWireData w && w.IsPowerRail) is IWireData powerRail)
            {
                if (powerRail.Connections.Count > 0)
                {
                    foreach (IConnection connection in powerRail.Connections)
                    {
                        var powerrailElement = RungManager.CreateRungElementPowerrail(0);
                        var rung = RungManager.AddRungElement(powerrailElement);
                        if (!TryAddOpenForOpenbranch(rung, connection))
                        {
                            var startCallElement = RungManager.CreateRungElementCall(connection.PartUid);
                            RungManager.AddRungElement(rung, startCallElement);
                        }
                    }
                }
                else
                {
                    var powerrailElement = RungManager.CreateRungElementPowerrail(0);
                    RungManager.AddRungElement(powerrailElement);
                    return;
                }
            }
            else
            {
                // The toggled FBD path uses the order manager's list as is; otherwise the parts
                // are re-sorted, with pairs lacking an incoming line that share a split sublist
                // taking reversed sublist order.
                List<ICallPartData> lineInSortedCallPartsWithoutConnectedLineIn;
                if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.ZI_Order_In_Branched_Wire) &&
                    (Services.Language == ProgrammingLanguage.FBD || Services.Language == ProgrammingLanguage.FBDXT))
                {
                    lineInSortedCallPartsWithoutConnectedLineIn = sortedCallParts.ToList();
                }
                else
                {
                    lineInSortedCallPartsWithoutConnectedLineIn = ziSortedCallPartsWithoutConnectedLineIn.ToList();
                    lineInSortedCallPartsWithoutConnectedLineIn.Sort((a, b) =>
                    {
                        if (a == b)
                        {
                            return 0;
                        }

                        if (callPartsWithoutConnectedLineIn.Contains(a) && callPartsWithoutConnectedLineIn.Contains(b))
                        {
                            // Example: a sublist [A, W, B] puts B before A; pairs without a shared
                            // sublist are compared by their current list positions.
                            var otherRung = elementsInRungs.FirstOrDefault(c => c.Contains(a) && c.Contains(b));
                            if (otherRung != null)
                            {
                                return otherRung.IndexOf(b) - otherRung.IndexOf(a);
                            }
                        }

                        return lineInSortedCallPartsWithoutConnectedLineIn.IndexOf(a) -
                                   lineInSortedCallPartsWithoutConnectedLineIn.IndexOf(b);
                    });
                }

                foreach(var part in lineInSortedCallPartsWithoutConnectedLineIn)
                {
                    var startCallElement = RungManager.CreateRungElementCall(part.Uid);
                    RungManager.AddRungElement(startCallElement);
                }
            }
        }

        //Splits the given list of elements (usually the sort order of the CallParts) at a given position
        //In the FBD Case, we have a list of all elements connected to the start Point, inside this Element we need to split this
        //for every CallPart that doesn't have a ConnectedLineOut (All elements after this get attached to next rungmanager rung)
        private IList<IList<IElementData>> SplitListAt(
            IList<IElementData> allElementsConnectedToStartPoint,
            IList<ICallPartData> callPartsWithoutConnectedLineOut,
            IList<IWireData> wires,
            IList<ICallPartData> callParts)
        {
            // Example: [P1, W1, P2, W2, P3] with P2 lacking a LineOut gives [P1, W1, P2] and [W2,
            // P3]; a trailing empty sublist is dropped below.
            List<List<IElementData>> rval = new List<List<IElementData>>();
            List<IElementData> sublist = new List<IElementData>();
            rval.Add(sublist);
            foreach (IElementData e in allElementsConnectedToStartPoint)
            {
                sublist.Add(e);
                if (callPartsWithoutConnectedLineOut.Contains(e))
                {
                    sublist = new List<IElementData>();
                    rval.Add(sublist);
                }
            }

            if (sublist.Count == 0)
            {
                rval.Remove(sublist);
            }

            //Now we got our split list of all Element connected to one line out,
            //we need to clean it up a little, because not all element from /these/ lists belong together
            List<int> visitedPartUids = new List<int>(); //keeps track of which ICallPartData was already arranged
            // Iterates a snapshot because prefixes are inserted into rval while looping.
            foreach (List<IElementData> singleRung in rval.ToList())
            {
                // Each sublist is put into ZI order before it is split further.
                singleRung.Sort(CompareInZIOrder(wires, callParts));
                //within our single rung
                //go through all wires, find a wire that is connected to an already visited call part
                IWireData splitWire;
                // A wire touching a part from an earlier sublist marks a join: the elements up to
                // it, plus that earlier part, become their own sublist placed before the rest.
                while ((splitWire = singleRung
                            .Where(e => e is IWireData)
                            .Select(e => (IWireData)e)
                            .FirstOrDefault(w => w.Connections.Any(c => visitedPartUids.Contains(c.PartUid))))
                        != null)
                {
                    ICallPartData singleRungCallPart =
                        callParts.First(p => p.Uid == splitWire.Connections.First(c => visitedPartUids.Contains(c.PartUid)).PartUid);
                    // When the joining wire is already last, the earlier part is appended and this
                    // sublist is finished.
                    if (splitWire == singleRung.Last())
                    {
                        singleRung.Add(singleRungCallPart);
                        break;
                    }
                    else
                    {
                        // Example: [P4, W5, P6, W7] where W5 touches visited P1 becomes [P4, W5,
                        // P1] inserted before [P6, W7], and the loop continues on the shortened
                        // sublist.
                        int splitWireIndex = singleRung.IndexOf(splitWire);
                        List<IElementData> originalDataElements = singleRung.GetRange(0, splitWireIndex + 1);
                        singleRung.RemoveRange(0, originalDataElements.Count);
                        originalDataElements.Add(singleRungCallPart);
                        rval.Insert(rval.IndexOf(singleRung), originalDataElements);
                        visitedPartUids.AddRange(
                            originalDataElements
                                .Where(e => e is ICallPartData)
                                .Select(e => e.Uid));
                    }
                }

                // Parts left in the sublist count as visited for the sublists after it.
                visitedPartUids.AddRange(
                    singleRung
                        .Where(e => e is ICallPartData)
                        .Select(e => e.Uid));
            }

            // Cast only changes the element type to IList; the same sublists are returned.
            return rval.Cast<IList<IElementData>>().ToList();
        }

        /// <summary>
        /// A remaining power rail always wins; otherwise the first remaining call part that no rung
        /// holds as a call element is chosen. Null ends the conversion loop.
        /// </summary>
        private IElementData GetNextStartPoint(IList<IWireData> wireDatas, IList<ICallPartData> callPartDatas)
        {
            IElementData nextStartPoint = null;
            var powerrail = wireDatas.FirstOrDefault(w => w.IsPowerRail);
            if (powerrail != null)
            {
                nextStartPoint = powerrail;
            }
            else
            {
                var startingCallPartRung = callPartDatas.FirstOrDefault(p => !RungManager.Rungs.Any(r => r.Contains(p.Uid, RungElementType.Call)));
                if(startingCallPartRung != null)
                {
                    nextStartPoint = startingCallPartRung;
                }
            }

            return nextStartPoint;
        }

        /// <summary>
        /// A Name source opens a new rung with a fresh wire id for that parameter, a LAD O part
        /// uses the rung assigned to it, and any other part must already hold a call element in
        /// some rung. The caller passes the RungManager property, so the parameter and the property
        /// used for CreateRungElementWire are the same manager.
        /// </summary>
        private IRung GetRungForConnection(IRungManager rungManager, IConnection connection)
        {
            var rungs = rungManager.Rungs;
            IRung rung;
            if (connection.ParameterKind == ParameterKind.Name)
            {
                var wireId = rungManager.AssignWireIdToPartsParameter(connection.PartUid, connection.Name);
                var wireElement = RungManager.CreateRungElementWire(wireId);
                rung = rungManager.AddRungElement(wireElement);
            }
            else if (IsOPartInAnyLad(connection.PartUid))
            {
                rung = rungManager.GetRungAssignedToPart(connection.PartUid);
            }
            else
            {
                rung = GetRungWhereThisPartBelongs(connection.PartUid, rungs);
            }

            return rung;
        }

        /// <summary>
        /// True only in LAD languages, for a known call part whose name equals the O gate type name
        /// ignoring case; unknown uids and all other languages give false.
        /// </summary>
        private bool IsOPartInAnyLad(int partUid)
        {
            if (Language.IsAnyLAD())
            {
                var callPart = CallParts.FirstOrDefault(p => p.Uid == partUid);
                if (callPart != null)
                {
                    return string.Equals(callPart.CallPartName, GateTypeInternal.O.ToString(),
                        StringComparison.InvariantCultureIgnoreCase);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first rung holding the part as a call element and throws a TextLadException
        /// when none does.
        /// </summary>
        private static IRung GetRungWhereThisPartBelongs(int partUid, IList<IRung> rungs)
        {
            return rungs.FirstOrDefault(r => r.Contains(partUid, RungElementType.Call)) ??
                   throw new TextLadException($"No Rung with part number :{partUid} found");
        }
    }
}
