/*
 * Reorders the rungs of a text ladder export so that rungs joined by FBD wires, branched wires in
 * particular, end up next to each other, and separately orders call parts that have no connected
 * line-in. RungOrderChangeForBranchedWireConnections splits the rungs into those led by a Wire
 * element and the rest, and groups the rest. It rebuilds the order by appending each group and the
 * rungs reachable from it through wires, moves linked pairs with ConnectRungs, then merges
 * matching wire rungs into non-wire rungs and writes the order back into the manager.
 * SortLineInCallPartsForFBD picks a start part and walks the wire graph from it, and the visit
 * order becomes its result. Its helper FindCallParts keeps a cursor in two static fields shared by
 * every instance, and each sort of more than one part resets them first.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Impl
{
    /// <summary>
    /// Holds no instance state: everything arrives through parameters, except the two static cursor
    /// fields used while call parts are sorted.
    /// </summary>
    internal class FbdRungOrderManager
    {
        /// <summary>
        /// The last group of wires sharing one target part that FindCallParts looked at, ordered
        /// empty names first and then by name. When a new group differs from it element by element,
        /// the cursor below restarts at zero.
        /// </summary>
        private static List<IWireData> _lastAlternateWire;
        /// <summary>
        /// Position inside that group of wires up to which branches have been matched against
        /// visited parts. It only grows while the group stays the same, and
        /// SortLineInCallPartsForFBD resets it together with the group.
        /// </summary>
        private static int _lastIndexChecked;

        /// <summary>
        /// Works on the manager's rungs in place and returns the same manager. The order of steps
        /// matters. Grouping and recursive appending build the base order, and the pairing pass
        /// moves linked rungs inside it. The merge pass runs last because it replaces wire rungs
        /// with merged rungs and, when Rungs is a List&lt;IRung&gt;, refills the manager so that it
        /// holds exactly the rungs in reordered.
        /// </summary>
        public IRungManager RungOrderChangeForBranchedWireConnections(IRungManager RungManager,
            IList<IWireData> wires,
            List<ICallPartData> callPartsWithoutConnectedLineINData)
        {
            (List<IRung> wireRungs, List<IRung> nonWireRungs) = SplitRungs(RungManager.Rungs.ToList());

            // With no rung led by a Wire element there is nothing to attach, so the rung order is
            // left exactly as it was.
            if (wireRungs.Count == 0)
            {
                return RungManager;
            }

            // Sorts wire rungs by the Id of their first element, highest first, using the original
            // index as a tie-breaker so that equal ids keep their order. Example: leading ids 7,
            // 12, 7 come out as 12, then the first 7, then the second 7.
            wireRungs = wireRungs.Select((rung, index) => new
            {
                Rung = rung,
                MaxWireId = rung.Elements[0].RungElementType == RungElementType.Wire ? rung.Elements[0].Id : -1,
                OriginalIndex = index
            }).OrderByDescending(x => x.MaxWireId).ThenBy(x => x.OriginalIndex).Select(x => x.Rung).ToList();

            List<IRung> reordered = new List<IRung>();

            // The groups set the base order. Each group's rungs are appended in group order, and
            // after each rung AddWireRungsRecursive appends the rungs reachable from it, removing
            // the wire rungs it consumes from wireRungs.
            List<List<IRung>> groupedNonWireRungs = GroupNonWireRungsByCallBoundaries(nonWireRungs, wireRungs, wires);

            List<IRung> nonWireRungsConnectedToWireRung = new List<IRung>();

            foreach (IList<IRung> group in groupedNonWireRungs)
            {
                // Appends the whole group first, so every rung of a group comes before the rungs
                // that recursion pulls in from any of its members.
                reordered.AddRange(group.Where(i => !reordered.Contains(i)));

                foreach (IRung currentRung in group)
                {
                    if (!reordered.Contains(currentRung))
                    {
                        reordered.Add(currentRung);
                    }

                    // Appends, depth first, the rungs linked to this rung by wires, skipping any
                    // already in reordered, so a rung reachable from two places keeps its first
                    // position.
                    AddWireRungsRecursive(currentRung, wireRungs, reordered, nonWireRungs, wires);
                }
            }

            (wireRungs, nonWireRungs) = SplitRungs(reordered);
            // Splits again from reordered so that the pairing pass sees the rungs in their new
            // order. checkNWR stays false here, so ConnectRungs uses its two-way placement at the
            // top level.
            bool checkNWR = false;
            // Insert positions claimed by the default placement in ConnectRungs. The list is
            // shared across all wire rungs, so a later move can be pulled to the earliest claimed
            // slot.
            List<int> visList = new List<int>();
            // firstWireRung holds the previous wire rung of the loop (the first one on the first
            // pass), and i1 holds the number of non-wire rungs found linked to that previous rung.
            IRung firstWireRung = wireRungs?.FirstOrDefault();
            int i1 = 0;
            foreach (IRung from in wireRungs)
            {
                // A fresh list for each wire rung, so the count checked below reflects only this
                // rung.
                nonWireRungsConnectedToWireRung = new List<IRung>();
                // Collects the chain of non-wire rungs linked to this wire rung. ConnectRungs
                // searches this chain for a rung to place after to, and the chain's length decides
                // the move below.
                FindPartsConnectedFromWireRungToNonWireRungs(from, nonWireRungs, wires, nonWireRungsConnectedToWireRung);

                foreach (IRung to in nonWireRungs)
                {
                    // Only rungs whose first element is one of the given call parts are paired.
                    // The Count check keeps the helper from reading Elements[0] of an empty rung.
                    if (to.Elements.Count > 0 && isNotInCallPartsWithoutLineInList(callPartsWithoutConnectedLineINData, to))
                    {
                        ConnectRungs(reordered, wires, from, to, nonWireRungs, wireRungs, nonWireRungsConnectedToWireRung, visList, checkNWR);
                    }
                }

                // Moves this wire rung directly in front of the previous one when three conditions
                // hold: the previous rung's third element has this rung's leading wire id, this
                // rung has no linked non-wire rungs, and the previous rung had some. On the first
                // pass i1 is zero, so nothing moves.
                if (firstWireRung.Elements.Count > 2 && firstWireRung.Elements[2].Id == from.Elements[0].Id && nonWireRungsConnectedToWireRung.Count == 0 && i1 != 0)
                {
                    reordered.Remove(from);
                    var index1 = reordered.IndexOf(firstWireRung);
                    reordered.Insert(index1, from);
                }

                firstWireRung = from;
                i1 = nonWireRungsConnectedToWireRung.Count;
            }

            // Runs last because it replaces wire rungs with merged rungs and copies reordered into
            // the manager.
            RemoveExtraBranchedWireRungsAndReorder(RungManager, reordered, wireRungs, nonWireRungs, wires);
            return RungManager;
        }

        /// <summary>
        /// Builds a chain starting at wireRung. A non-wire rung is linked when a wire runs from
        /// wireRung's last Call into any of its elements, or from its own last Call to wireRung's
        /// first element. Only the first linked rung found is added before recursing from it, and
        /// the return after that call ends the scan at this level, so the list holds one path
        /// rather than every neighbour.
        /// </summary>
        private static void FindPartsConnectedFromWireRungToNonWireRungs(IRung wireRung, List<IRung> nonWireRungs, IList<IWireData> wires, List<IRung> nonWireRungsConnectedToWireRungList)
        {
            foreach (IRung fromRung in nonWireRungs)
            {
                if (!wireRung.Elements.Any(e => e.RungElementType == RungElementType.Call))
                {
                    // When the current rung has no Call element, nothing can be linked from it, so
                    // this level returns at once, whatever the candidate.
                    return;
                }

                int fromPartUid = wireRung.Elements.LastOrDefault(e => e.RungElementType == RungElementType.Call).Id;
                foreach (IWireData wr in wires)
                {
                    // This test fails only when the wire does not run from the current rung's last
                    // Call into fromRung. The reverse direction is then tried: from fromRung's
                    // last Call into the current rung's first element.
                    if (wr.Connections[0].PartUid != fromPartUid || !fromRung.Elements.Any(e => e.Id == wr.Connections[1].PartUid))
                    {
                        if (wr.Connections[1].PartUid != wireRung.Elements[0].Id)
                        {
                            continue;
                        }
                        if (wr.Connections[0].PartUid != fromRung.Elements.LastOrDefault(e => e.RungElementType == RungElementType.Call).Id)
                        {
                            continue;
                        }
                    }
                    // Reaching a rung that is already in the list stops the chain, which also ends
                    // any cycle of rungs that link back.
                    if (nonWireRungsConnectedToWireRungList.Contains(fromRung))
                    {
                        return;
                    }
                    nonWireRungsConnectedToWireRungList.Add(fromRung);
                    // The chain continues from the newly added rung, and the return afterwards
                    // means the remaining candidates at this level are never examined.
                    FindPartsConnectedFromWireRungToNonWireRungs(fromRung, nonWireRungs, wires, nonWireRungsConnectedToWireRungList);
                    return;
                }
            }
        }
        /// <summary>
        /// Returns true when the rung's first element has the Uid of one of the listed call parts,
        /// and false for an empty list. The caller uses it as the condition for pairing.
        /// </summary>
        private static bool isNotInCallPartsWithoutLineInList(List<ICallPartData> callPartsWithoutConnectedLineINData, IRung rung)
        {
            foreach (ICallPartData callPart in callPartsWithoutConnectedLineINData)
            {
                if (callPart.Uid == rung.Elements[0].Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Merges matching wire rungs into non-wire rungs through ProcessRungs, copies the new
        /// order into the manager, then writes each recorded wire id to one parameter of the rung
        /// it was merged into.
        /// </summary>
        private static void RemoveExtraBranchedWireRungsAndReorder(IRungManager RungManager, List<IRung> reordered, List<IRung> wireRungs,
            List<IRung> nonWireRungs, IList<IWireData> wires)
        {
            List<int> wireIds = new List<int>();
            List<IRung> modifiedRungs = new List<IRung>();
            ProcessRungs(nonWireRungs, wireRungs, reordered, wireIds, modifiedRungs);
            // The copy happens only when the manager exposes its rungs as a List<IRung>. The index
            // lookup below relies on the manager's list then having the same order as reordered.
            if (RungManager.Rungs is List<IRung> rungsToClear)
            {
                rungsToClear.Clear();
                rungsToClear.AddRange(reordered);
            }
            // Sync connections
            for (int i = 0; i < wireIds.Count; i++)
            {
                // wireIds and modifiedRungs are filled together in UpdateRungCollections, so the
                // same index pairs a wire id with the rung it was merged into.
                int index = reordered.IndexOf(modifiedRungs[i]);
                IRung rung = RungManager.Rungs[index];
                // Scans from the last element backwards and stops at the first element that has a
                // named connection other than LineOut, so at most one parameter per merged rung
                // receives the wire id.
                for (int j = rung.Elements.Count - 1; j > -1; j--)
                {
                    // Takes the first matching connection across all wires, in wire order. A
                    // missing or empty name counts as no match, and the scan moves on to the
                    // previous element.
                    string name = wires
                        .SelectMany(w => w.Connections)
                        .FirstOrDefault(conn => conn.PartUid == rung.Elements[j].Id && conn.ParameterKind != ParameterKind.LineOut)
                        ?.Name ?? "";

                    if (!string.IsNullOrEmpty(name))
                    {
                        RungManager.SetWireIdToPartsParameter(rung.Elements[j].Id, name, wireIds[i]);

                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Tries every wire rung against every non-wire rung, looping over snapshot copies of both
        /// lists. A wire rung is merged into reordered at most once, because after its first merge
        /// it is gone from reordered and UpdateRungCollections skips it. A non-wire rung can still
        /// be merged into several wire rungs.
        /// </summary>
        public static void ProcessRungs(List<IRung> nonWireRungs, List<IRung> wireRungs, List<IRung> reordered, List<int> wireIds, List<IRung> modifiedRungs)
        {
            foreach (IRung wireRung in wireRungs.ToList())
            {
                if (wireRung.Elements.Count == 0)
                    continue;

                // Process each nonWireRung to find matches
                foreach (IRung nonWireRung in nonWireRungs.ToList())
                {
                    if (IsValidRungPair(wireRung, nonWireRung))
                    {
                        IRung mergedRung = MergeRungs(wireRung, nonWireRung);
                        UpdateRungCollections(wireRung, nonWireRung, mergedRung, wireIds, modifiedRungs, reordered);
                    }
                }
            }
        }

        /// <summary>
        /// A pair matches when the wire rung has at least two elements and the non-wire rung
        /// contains an element carrying the wire rung's second element id. Example: a wire rung
        /// [Wire 5, Call 20] pairs with any non-wire rung that has an element with Id 20.
        /// </summary>
        private static bool IsValidRungPair(IRung wireRung, IRung nonWireRung)
        {
            return wireRung.Elements.Count >= 2
                && nonWireRung.Elements.Count > 0
                && nonWireRung.Elements.Any(e => e.Id == wireRung.Elements[1].Id);
        }

        /// <summary>
        /// Builds a new Rung from all of the non-wire rung's elements in their order, followed by
        /// those elements of the wire rung that ShouldSkipElement lets through.
        /// </summary>
        private static IRung MergeRungs(IRung wireRung, IRung nonWireRung)
        {
            // 1. Start with the elements of nonWireRung
            Rung mergedRung = new Rung();

            foreach (IRungElement nElem in nonWireRung.Elements)
            {
                mergedRung.Add(nElem);
            }
            // 2. Add missing elements from wireRung, skipping unwanted parts

            bool isFirstWireSkipped = false;

            foreach (IRungElement wElem in wireRung.Elements)
            {
                // The flag turns true after any skipped element, a skipped duplicate Call
                // included, so once anything has been skipped every later Wire element is kept.
                // Example: with [Wire 5, Call 20, Wire 7], Call 20 already present and no Call
                // with Id 7, Wire 5 and Call 20 are skipped and Wire 7 is added.
                if (ShouldSkipElement(mergedRung, wElem, isFirstWireSkipped))
                {
                    isFirstWireSkipped = true;
                    continue;
                }

                mergedRung.Add(wElem);
            }
            return mergedRung;
        }

        /// <summary>
        /// Returns true for an element whose id the merged rung already holds as a Call, and for a
        /// Wire while nothing has been skipped yet.
        /// </summary>
        private static bool ShouldSkipElement(IRung mergedRung, IRungElement element, bool isFirstWireSkipped)
        {
            // Skip if element is already present as a Call
            if (mergedRung.Contains(element.Id, RungElementType.Call))
                return true;

            // Skip the first 'Wire' element only
            if (element.RungElementType == RungElementType.Wire && !isFirstWireSkipped)
                return true;

            return false;
        }
        /// <summary>
        /// Puts the merged rung into the wire rung's slot and then removes the non-wire rung.
        /// Example: reordered [A, W, N], with W merged with N into M, becomes [A, M].
        /// </summary>
        private static void UpdateRungCollections(IRung wireRung, IRung nonWireRung, IRung mergedRung,
    List<int> wireIds, List<IRung> modifiedRungs, List<IRung> reordered)
        {

            // A wire rung that is no longer in reordered has no slot left, so nothing is changed.
            if (!reordered.Contains(wireRung))
                return;
            // Records the wire rung's leading id, which is later written to a parameter of the
            // merged rung.
            wireIds.Add(wireRung.Elements[0].Id);
            int i = reordered.IndexOf(wireRung);
            reordered.Remove(wireRung);
            reordered.Insert(i, mergedRung);
            modifiedRungs.Add(mergedRung);
            reordered.Remove(nonWireRung);
        }

        /// <summary>
        /// Keeps the input order inside each list and drops rungs without elements, so those never
        /// reach either list or anything built from it.
        /// </summary>
        private static (List<IRung> wireRungs, List<IRung> nonWireRungs) SplitRungs(List<IRung> reordered)
        {
            List<IRung> wireRungs = new List<IRung>();
            List<IRung> nonWireRungs = new List<IRung>();
            foreach (IRung rung in reordered)
            {
                if (rung.Elements.Count != 0)
                {
                    if (rung.Elements[0].RungElementType == RungElementType.Wire)
                    {
                        wireRungs.Add(rung);
                    }
                    else
                    {
                        nonWireRungs.Add(rung);
                    }
                }
            }
            return (wireRungs, nonWireRungs);
        }

        /// <summary>
        /// Moves to next to from in reordered, trying three rules in order. First comes a numeric
        /// offset taken from a link wire's pin name. Next come direct wires from from's last Call
        /// into to. Last is a default rule that places to before from and its connected rung after
        /// to. A successful offset placement and a link into an inner element of to return at once;
        /// otherwise the later rules still run.
        /// </summary>
        private static void ConnectRungs(List<IRung> reordered, IList<IWireData> wires,
                                IRung from, IRung to, List<IRung> nonWireRungs, List<IRung> wireRungs,
                                List<IRung> toRungsLst, List<int> visList, Boolean checkNWR)
        {
            IRungElement lastToCall = to.Elements.Where(e => e.RungElementType == RungElementType.Call).LastOrDefault();
            // Specific handling for linked rung patterns
            if (lastToCall != null)
            {
                // Looks for the first wire leaving to's last Call. The offset rule applies only
                // when this wire has exactly two connections, ends at an element of from, and has
                // a non-empty target name.
                IWireData linkWire = wires.FirstOrDefault(w => w.Connections[0].PartUid == lastToCall.Id);

                if (linkWire?.Connections.Count == 2 &&
                    from.Elements.Any(f => f.Id == linkWire.Connections[1].PartUid) &&
                    !string.IsNullOrEmpty(linkWire.Connections[1].Name))
                {
                    // All digits of the target name are joined and parsed. Example: a name
                    // containing the digits 1 and 2 gives 12, and with from at index 4 after to is
                    // removed, to goes to 4 + 12 - 1 = 15, capped at the list length. A distance
                    // of 1 puts to right before from. A name without digits fails to parse and the
                    // rule is skipped.
                    if (int.TryParse(new string(linkWire.Connections[1].Name.Where(char.IsDigit).ToArray()), out int distance) && distance > 0)
                    {
                        reordered.Remove(to);
                        int fromIndex = reordered.IndexOf(from);
                        if (fromIndex >= 0)
                        {
                            int proposedIndex = fromIndex + distance - 1;
                            // Math.Min keeps the index inside the list, so a large distance puts
                            // to at the end.
                            reordered.Insert(Math.Min(proposedIndex, reordered.Count), to);
                            return;
                        }
                    }
                }
            }
            foreach (IWireData wire in wires)
            {
                // These four look-ups do not depend on the wire. When from or to has no Call
                // element every wire is skipped, so only the default rule below can act.
                IRungElement firstFromCall = from.Elements.FirstOrDefault(e => e.RungElementType == RungElementType.Call);
                IRungElement lastCall = from.Elements.Where(e => e.RungElementType == RungElementType.Call).LastOrDefault();
                IRungElement firstToCall = to.Elements.FirstOrDefault(e => e.RungElementType == RungElementType.Call);
                IRungElement lastToCallLst = to.Elements.Where(e => e.RungElementType == RungElementType.Call).LastOrDefault();

                if (firstFromCall == null || lastCall == null ||
                    firstToCall == null || lastToCallLst == null)
                    continue;

                // isLinked means the wire leaves from's last Call and ends at to's first or last
                // Call. isLinkedKO means it leaves from's last Call and ends at any element of to,
                // so isLinked implies isLinkedKO.
                bool isLinked = wire.Connections[0].PartUid == lastCall.Id && (wire.Connections[1].PartUid == firstToCall.Id || wire.Connections[1].PartUid == lastToCallLst.Id);
                bool isLinkedKO = wire.Connections[0].PartUid == lastCall.Id && to.Elements.Any(t => t.Id == wire.Connections[1].PartUid);
                bool isLinkedOK = (wire.Connections.Count > 2) && wire.Connections[1].PartUid == lastToCallLst.Id && wire.Connections[2].PartUid == firstFromCall.Id;
                // Check for specific linked connection patterns
                if (isLinked)
                {
                    // In the recursive calls below checkNWR is true, and to is simply put right
                    // before from. At the top level both branches also end with to directly before
                    // from, because whichever of the two rungs comes first is the one moved while
                    // the later one keeps its place.
                    if (checkNWR)
                    {
                        reordered.Remove(to);
                        int index = reordered.IndexOf(from);
                        reordered.Insert(index, to);
                    }
                    else
                    {
                        int fromIndex2 = reordered.IndexOf(from);
                        int toIndex = reordered.IndexOf(to);
                        if (fromIndex2 > toIndex)
                        {
                            reordered.Remove(to);
                            toIndex = reordered.IndexOf(from);
                            reordered.Insert(toIndex, to);
                        }
                        else
                        {
                            reordered.Remove(from);
                            toIndex = reordered.IndexOf(to);
                            if (toIndex >= 0)
                            {
                                reordered.Insert(toIndex + 1, from);
                            }
                        }
                    }
                    //Recheck other wires from the rungs connected to remaining end wire of current rung.
                    IWireData wireConnectedTOFirstPartOfRung = wires.FirstOrDefault(w => w.Connections[0].PartUid == firstToCall.Id);
                    // Continues from to: the first wire leaving to's first Call leads to the
                    // non-wire rung whose first Call is that wire's target. That rung is then
                    // handled by a recursive call in which to plays the role of from and checkNWR
                    // is set.
                    if (wireConnectedTOFirstPartOfRung != null)
                    {
                        IRung nonWire = nonWireRungs.FirstOrDefault(n => n.Elements.FirstOrDefault(l => l.RungElementType == RungElementType.Call).Id == wireConnectedTOFirstPartOfRung.Connections[1].PartUid);
                        if (nonWire != null)
                        {
                            ConnectRungs(reordered, wires, to, nonWire, nonWireRungs, wireRungs, toRungsLst, visList, true);
                        }

                    }
                    // Applies to a branched wire that ends at to's first Call and starts in some
                    // wire rung but in no non-wire rung. The wire rung whose second element is the
                    // wire's third connection is moved right after to. The rung whose last Call
                    // feeds to's first Call then goes through a recursive call with to as from.
                    var isWireStartElementInWireRungs = wireRungs.Any(w => w.Elements.Any(e => e.Id == wire.Connections[0].PartUid));
                    var isWireStartAsToElementInNonWireRungs = nonWireRungs.Any(w => w.Elements.Any(e => e.Id == wire.Connections[0].PartUid));
                    if (wire.Connections.Count > 2 && wire.Connections[1].PartUid == firstToCall.Id
                        && isWireStartElementInWireRungs && !isWireStartAsToElementInNonWireRungs)
                    {
                        IRung wireFromIndex0 = wireRungs.FirstOrDefault(w => w.Elements.Count > 1 && w.Elements[1].Id == wire.Connections[2].PartUid);
                        if (wireFromIndex0 != null)
                        {
                            reordered.Remove(wireFromIndex0);
                            int toIndex1 = reordered.IndexOf(to);
                            if (toIndex1 >= 0)
                            {
                                reordered.Insert(toIndex1 + 1, wireFromIndex0);
                            }
                            IWireData wireConnectedTOSecondPartOfRung = wires.FirstOrDefault(w => w.Connections[1].PartUid == firstToCall.Id);
                            if (wireConnectedTOSecondPartOfRung != null)
                            {
                                IRung nonWire = nonWireRungs.FirstOrDefault(n => n.Elements.LastOrDefault(l => l.RungElementType == RungElementType.Call).Id == wireConnectedTOSecondPartOfRung.Connections[0].PartUid);
                                if (nonWire != null)
                                {
                                    ConnectRungs(reordered, wires, to, nonWire, nonWireRungs, wireRungs, toRungsLst, visList, true);
                                }
                            }
                        }
                    }
                }
                // A wire from from's last Call into an element of to other than its first or last
                // Call moves to directly before from and ends the method, skipping the default
                // rule.
                if (isLinkedKO && !isLinked)
                {
                    reordered.Remove(to);
                    int index = reordered.IndexOf(from);
                    reordered.Insert(index, to);

                    return;
                }
            }

            // Default general connection logic
            foreach (IWireData w1 in wires)
            {
                // Default rule: a wire qualifies when one of the linked rungs collected for from
                // starts with the wire's source and to contains the wire's target.
                int fromPartUid = w1.Connections[0].PartUid;
                int toPartUid = w1.Connections[1].PartUid;

                // Find a matching "to" rung
                IRung nextRungToConnect = toRungsLst.FirstOrDefault(rung =>
                    rung.Elements.Count > 0 &&
                    rung.Elements[0].Id == fromPartUid &&
                    to.Elements.Any(e => e.Id == toPartUid));

                if (nextRungToConnect == null)
                    continue;

                // Relocate current rung
                reordered.Remove(to);
                // to goes to from's index, that is, right before from, unless that index or the
                // one below it is already claimed, in which case the smallest claimed index is
                // used. Example: with {3} claimed and from at 4, 4 - 1 = 3 is claimed, so to is
                // inserted at 3.
                int insertIndex = reordered.IndexOf(from);
                if (visList != null)
                {
                    if (visList.Contains(insertIndex) || visList.Contains(insertIndex - 1))
                    {
                        insertIndex = visList.Min();
                    }
                }
                // The index used is recorded even when it came from an earlier claim.
                visList.Add(insertIndex);
                reordered.Insert(insertIndex, to);

                // Insert its connected rung after
                if (!nextRungToConnect.Equals(to))
                {
                    reordered.Remove(nextRungToConnect);
                    visList.Add(insertIndex + 1);
                    reordered.Insert(insertIndex + 1, nextRungToConnect);
                }
            }
        }
        // Function to sort connections of linein call parts for FBD
        public List<ICallPartData> SortLineInCallPartsForFBD(List<ICallPartData> lineInSortedCallPartsWithoutConnectedLineIn, IList<IWireData> wires)
        {
            // Sorting runs only for two or more parts, and with zero or one the input list is
            // returned unchanged. The cursor fields are reset first because FindCallParts reads
            // them.
            if (lineInSortedCallPartsWithoutConnectedLineIn.Count > 1)
            {
                _lastAlternateWire = null;
                _lastIndexChecked = 0;
                ExploreAllParts(FindFirstNode());
            }
            // ExploreAllParts assigns its visited list to the captured parameter, so after a sort
            // this returns that new list rather than reordering the caller's list in place.
            return lineInSortedCallPartsWithoutConnectedLineIn;

            // Method to find the first node (one with no incoming wires or with zero-numbered wire)
            ICallPartData FindFirstNode()
            {
                // Picks the part the walk starts from. It follows the wire chain of several listed
                // parts to its end, collecting pin names on the way, and prefers an end whose pins
                // are all null. It keeps that candidate when a wire ends at it or when the chain
                // from the last listed part meets a branched wire. Otherwise it compares the pin
                // lists of the first and last candidates.
                var (firstCallPart, incomingPins1) = FindCallParts(lineInSortedCallPartsWithoutConnectedLineIn.First(), new List<string>(), checkToFindFirstPart: true, new List<ICallPartData>());

                // Traverse through the wires to determine the first node
                for (int index = 1; index < lineInSortedCallPartsWithoutConnectedLineIn.Count - 2; index++)
                {
                    var (callPart, incomingPins2) = FindCallParts(lineInSortedCallPartsWithoutConnectedLineIn[index], new List<string>(), checkToFindFirstPart: true, new List<ICallPartData>());
                    // All on an empty pin list is true, so a part with no outgoing wires counts as
                    // having all-null pins.
                    bool wire2IsZeroIndex = incomingPins2.All(x => x == null);
                    bool wire1IsZeroIndex = incomingPins1.All(x => x == null);

                    if (wire2IsZeroIndex && !wire1IsZeroIndex)
                    {
                        firstCallPart = callPart; break;
                    }

                    bool isWire2Preferred = wire2IsZeroIndex && incomingPins2.Count < incomingPins1.Count;
                    if (wire1IsZeroIndex && incomingPins1.Count < incomingPins2.Count)
                    {
                        break;
                    }

                    if (isWire2Preferred)
                    {
                        firstCallPart = callPart; break;
                    }
                }

                // The chain from the last listed part gives the second candidate.
                var (lastCallPart, _) = FindCallParts(lineInSortedCallPartsWithoutConnectedLineIn.Last(), new List<string>(), checkToFindFirstPart: true, new List<ICallPartData>());

                // A candidate that some wire ends at, as its second connection, is returned as it
                // is.
                if (wires.Any(w => w.Connections[1].PartUid == firstCallPart.Uid))
                {
                    return firstCallPart;
                }

                // Branched wires are those with more than two connections.
                var wireChecking = wires.Where(ch => ch.Connections.Count > 2).ToList();

                // Follows single wires forward from the last part. If the chain reaches any
                // connection from the third on of a branched wire, the first candidate is kept.
                // The loop ends when no wire leaves the current part or a part is reached again.
                int index1 = lastCallPart.Uid;
                // If the last part itself appears in any connection of a branched wire, the first
                // candidate is kept at once.
                if (wireChecking.Any(w1 => w1.Connections.Any(w2 => w2.PartUid == index1)))
                {
                    return firstCallPart;
                }
                IWireData currentWire = wires.FirstOrDefault(w1 => w1.Connections[0].PartUid == lastCallPart.Uid);
                // visitedUids stops the walk when the chain returns to a part it has already seen,
                // because a repeated part yields null instead of the next wire.
                HashSet<int> visitedUids = new HashSet<int> { index1 };
                while (currentWire != null && (currentWire.Connections.Count > 0))
                {
                    if (currentWire.Connections[0].PartUid == index1)
                    {
                        // Move to the next node
                        index1 = currentWire.Connections[1].PartUid;
                        currentWire = visitedUids.Add(index1) ? wires.FirstOrDefault(w1 => w1.Connections[0].PartUid == index1) : null;
                        foreach (var qw in wireChecking)
                        {
                            for (int j = qw.Connections.Count - 1; j >= 2; j--)
                            {
                                if (qw.Connections[j].PartUid == index1)
                                {
                                    return firstCallPart;
                                }
                            }
                        }
                    }
                }

                List<string> incomingPins3;
                List<string> incomingPins4;
                (firstCallPart, incomingPins3) = FindCallParts(firstCallPart, new List<string>(), checkToFindFirstPart: true, new List<ICallPartData>());

                (lastCallPart, incomingPins4) = FindCallParts(lastCallPart, new List<string>(), checkToFindFirstPart: true, new List<ICallPartData>());

                // Sorts names in descending order with empty names mapped to null. The default
                // string comparer ranks null lowest, so named pins come first and empty or null
                // names last.
                var incomingPinsFirstCallPart = incomingPins3.OrderByDescending(inputConnectionsOfPart => !string.IsNullOrEmpty(inputConnectionsOfPart) ? inputConnectionsOfPart : null).ToList();
                var incomingPinsLastCallPart = incomingPins4.OrderByDescending(inputConnectionsOfPart => !string.IsNullOrEmpty(inputConnectionsOfPart) ? inputConnectionsOfPart : null).ToList();
                // When neither list has an empty or null name, the last candidate is replaced by
                // walking backwards from the second-to-last listed part until a chain with such a
                // name turns up. If none has one, the loop ends on the chain from the first listed
                // part.
                if (incomingPinsFirstCallPart.Any(x => string.IsNullOrEmpty(x)) == false)
                {
                    if (incomingPinsLastCallPart.Any(x => string.IsNullOrEmpty(x)) == false)
                    {
                        (ICallPartData, List<string>) currentPart = default;
                        incomingPinsLastCallPart = new List<string>();
                        for (int index = lineInSortedCallPartsWithoutConnectedLineIn.Count - 2; index >= 0; index--)
                        {
                            currentPart = FindCallParts(lineInSortedCallPartsWithoutConnectedLineIn[index], new List<string>(), checkToFindFirstPart: true, new List<ICallPartData>());
                            incomingPinsLastCallPart = currentPart.Item2.OrderByDescending(inputConnectionsOfPart => !string.IsNullOrEmpty(inputConnectionsOfPart) ? inputConnectionsOfPart : null).ToList();
                            lastCallPart = currentPart.Item1;
                            if (incomingPinsLastCallPart.Any(x => string.IsNullOrEmpty(x)))
                            {
                                break;
                            }
                        }
                    }
                }

                // Decision order: an identical part wins outright, and more pins on the first
                // candidate picks the last. No pins on the first, or a leading null entry with
                // differing lists, picks the first. Equal lists pick the first unless the last
                // candidate is the final listed part, and every other case picks the last.
                if (firstCallPart == lastCallPart)
                    return firstCallPart;
                if (incomingPinsFirstCallPart.Count > incomingPinsLastCallPart.Count)
                {
                    return lastCallPart;
                }


                if (incomingPinsFirstCallPart.Count == 0 || (incomingPinsFirstCallPart.Count == 0 && incomingPinsLastCallPart.Count == 0) || ((incomingPinsFirstCallPart == null || incomingPinsFirstCallPart.First() == null) && !incomingPinsFirstCallPart.SequenceEqual(incomingPinsLastCallPart)))
                {
                    return firstCallPart;
                }


                if (incomingPinsFirstCallPart.SequenceEqual(incomingPinsLastCallPart) && lastCallPart != lineInSortedCallPartsWithoutConnectedLineIn.Last())
                {
                    return firstCallPart;
                }

                if (incomingPinsFirstCallPart.SequenceEqual(incomingPinsLastCallPart))
                {
                    return lastCallPart;
                }
                return lastCallPart;
            }

            // DFS-based graph traversal
            void ExploreGraph(ICallPartData currentPart, List<ICallPartData> visited)
            {
                // A depth-first walk that follows wires backwards: from the current part it visits
                // the listed parts that feed it. The order in which parts enter visited is the
                // sort order being built.
                if (currentPart == null || visited.Contains(currentPart))
                {
                    return;
                }

                visited.Add(currentPart);

                // Wires are taken in target-name order, so a part's inputs are explored in
                // pin-name order.
                foreach (var wire in wires.Where(w => w.Connections[1].PartUid == currentPart.Uid).OrderBy(w => w.Connections[1].Name).ToList())
                {
                    // The wire's first connection is the part that feeds the current one, and it
                    // is looked up among the listed parts.
                    var nextPart = lineInSortedCallPartsWithoutConnectedLineIn.FirstOrDefault(n => n.Uid == wire.Connections[0].PartUid);
                    // When the source is not a listed part, the wires into that intermediate part
                    // are tried instead, empty names first and then by name, and each listed
                    // source found is explored.
                    if (nextPart == null)
                    {
                        var alternateWires = wires.Where(w => w.Connections[1].PartUid == wire.Connections[0].PartUid)
                                                       .OrderBy(w => !string.IsNullOrEmpty(w.Connections[1].Name) ? 1 : 0) // Wires with empty names first, then by name
                                                       .ThenBy(w => w.Connections[1].Name)
                                                       .ToList();

                        foreach (var alt in alternateWires)
                        {
                            nextPart = lineInSortedCallPartsWithoutConnectedLineIn.FirstOrDefault(n => n.Uid == alt.Connections[0].PartUid);
                            if (nextPart != null && !visited.Contains(nextPart))
                            {
                                ExploreGraph(nextPart, visited);
                            }
                        }
                    }

                    // After that inner loop nextPart holds the last alternate's result, and the
                    // visited check keeps any part from being explored twice.
                    if (nextPart != null && !visited.Contains(nextPart))
                    {
                        ExploreGraph(nextPart, visited);
                    }
                }

                // Fallback for unvisited nodes
                foreach (var nodeToCheck in lineInSortedCallPartsWithoutConnectedLineIn)
                {
                    // An unvisited part is pulled in only when two conditions hold. Its first
                    // outgoing wire must reach the same part as the last visited part's first
                    // outgoing wire. The last digit of its pin name must also be one below the
                    // other name's last digit. Example: endings 1 and 2 qualify, while 9 and 10
                    // compare 9 with 0 and do not.
                    if (!visited.Contains(nodeToCheck))
                    {
                        var f1pOut = wires.FirstOrDefault(w => w.Connections[0].PartUid == nodeToCheck.Uid)?.Connections[1];
                        var f2pIn = wires.FirstOrDefault(w => w.Connections[0].PartUid == visited.Last().Uid)?.Connections[1];

                        if (f1pOut?.PartUid == f2pIn?.PartUid)
                        {
                            string name1 = f1pOut?.Name;
                            string name2 = f2pIn?.Name;

                            if (!string.IsNullOrEmpty(name1) && !string.IsNullOrEmpty(name2))
                            {
                                char lastCharA = name1[name1.Length - 1];
                                char lastCharB = name2[name2.Length - 1];

                                if (char.IsDigit(lastCharA) && char.IsDigit(lastCharB))
                                {
                                    // Subtracting '0' from a digit character gives its numeric
                                    // value.
                                    int numA = lastCharA - '0', numB = lastCharB - '0';
                                    if (numA + 1 == numB)
                                    {
                                        ExploreGraph(nodeToCheck, visited);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Main exploration function
            void ExploreAllParts(ICallPartData start)
            {
                // Starts the walk at the chosen part, then keeps checking every listed part.
                // FindCallParts, in following mode, gives the end of each part's chain, and an
                // unvisited end or start is explored when the chain produced pin names. When
                // exactly one part is left unvisited, its chain end is explored and the scan
                // starts over. Parts still unvisited afterwards are placed by a number in their
                // first wire's target name.
                var visited = new List<ICallPartData>();
                var queue = new Queue<ICallPartData>();
                queue.Enqueue(start);

                while (queue.Count > 0)
                {
                    // Parts dequeued here were usually explored when they were queued, so
                    // ExploreGraph returns at once for them. The queue mainly keeps the outer loop
                    // going while new parts are found.
                    ExploreGraph(queue.Dequeue(), visited);

                    foreach (var node in lineInSortedCallPartsWithoutConnectedLineIn)
                    {
                        // Following mode with the shared visited list lets the cursor logic in
                        // FindCallParts decide where each chain stops.
                        var (nextNode, visitedParts) = FindCallParts(node, new List<string>(), checkToFindFirstPart: false, visited);
                        if (!visited.Contains(nextNode) && (visited.Count + 1) == lineInSortedCallPartsWithoutConnectedLineIn.Count)
                        {
                            queue.Enqueue(nextNode);
                            ExploreGraph(nextNode, visited);
                            break;
                        }

                        // Pin names mean the chain crossed at least one wire. Its end is explored
                        // first, and if that is already visited, the starting part itself is
                        // explored.
                        if (visitedParts != null && visitedParts.Count != 0)
                        {
                            if (!visited.Contains(nextNode))
                            {
                                queue.Enqueue(nextNode);
                                ExploreGraph(nextNode, visited);
                            }
                            else if (!visited.Contains(node))
                            {
                                queue.Enqueue(node);
                                ExploreGraph(node, visited);
                            }
                        }
                    }
                }

                // Parts the walk never reached are placed by number: the digits of their first
                // outgoing wire's target name give a 1-based position, capped at the end. Example:
                // digit 3 puts the part at index 2. An inserted part is already in visited, so
                // ExploreGraph then returns at once, and only parts without such a number are
                // explored and appended.
                if (visited.Count != lineInSortedCallPartsWithoutConnectedLineIn.Count)
                {
                    foreach (var node in lineInSortedCallPartsWithoutConnectedLineIn)
                    {
                        if (!visited.Contains(node))
                        {

                            var wire = wires.FirstOrDefault(w => w.Connections[0].PartUid == node.Uid);

                            // Try to parse last digits of seq from name
                            if (wire != null &&
                                !string.IsNullOrEmpty(wire.Connections[1].Name) &&
                                int.TryParse(new string(wire.Connections[1].Name.Where(char.IsDigit).ToArray()), out int seq) &&
                                seq > 0)
                            {
                                // Insert at 0-based index (edge.seq - 1)
                                visited.Insert(Math.Min(seq - 1, visited.Count), node);
                            }

                            // Optionally explore connected nodes as well
                            ExploreGraph(node, visited);
                        }
                    }
                }


                // Reassigns the captured parameter, which is what the outer method returns.
                lineInSortedCallPartsWithoutConnectedLineIn = visited;
            }

            (ICallPartData, List<string>) FindCallParts(ICallPartData currentPart, List<string> inputConnectionsOfPart, Boolean checkToFindFirstPart, List<ICallPartData> visited)
            {
                // Follows wires forward from currentPart, adding each crossed target pin name to
                // inputConnectionsOfPart, and returns the part where the chain ends along with
                // those names. A part that is already visited or has no outgoing wires ends the
                // chain. When a wire ends at a part that is not listed, the wires leaving that
                // part are followed instead. In first-part mode the listed source of the first
                // wire into that part may be returned, while in following mode the static cursor
                // decides whether the walk may pass through.
                if (visited.Contains(currentPart))
                {
                    return (currentPart, inputConnectionsOfPart);
                }

                // Wires whose first connection is the current part, which are the wires the walk
                // follows forward.
                var incomingWires = wires.Where(i => i.Connections[0].PartUid == currentPart.Uid).ToList();

                // A part with no such wire ends its chain and is returned with the names gathered
                // so far.
                if (incomingWires.Count == 0)
                {
                    return (currentPart, inputConnectionsOfPart);
                }

                foreach (var wire in incomingWires)
                {

                    // All wires ending where this wire ends, empty names first and then by name.
                    // The current wire is always among them because it ends at its own target.
                    var alternateWires = wires
                        .Where(w => w.Connections[1].PartUid == wire.Connections[1].PartUid)
                        .OrderBy(w => !string.IsNullOrEmpty(w.Connections[1].Name) ? 1 : 0).ThenBy(w => w.Connections[1].Name).ToList();

                    // The static group and cursor persist across calls, and the cursor restarts
                    // only when the group differs from the last one seen.
                    if (_lastAlternateWire == null)
                    {
                        _lastAlternateWire = alternateWires;
                    }

                    if (_lastAlternateWire != null && !_lastAlternateWire.SequenceEqual(alternateWires))
                    {
                        _lastAlternateWire = alternateWires;
                        _lastIndexChecked = 0;
                    }
                    // Look for a node connected to this wire

                    ICallPartData nextPart = lineInSortedCallPartsWithoutConnectedLineIn.FirstOrDefault(p => p.Uid == wire.Connections[1].PartUid);
                    // A listed target continues the chain there through recursion, and the
                    // remaining outgoing wires of this part are not examined.
                    if (nextPart != null)
                    {
                        inputConnectionsOfPart.Add(wire.Connections[1].Name);

                        return FindCallParts(nextPart, inputConnectionsOfPart, checkToFindFirstPart, visited);
                    }
                    else
                    {
                        if (!checkToFindFirstPart)
                        {
                            bool isAlternateFromCurrentPart = alternateWires.Any(i => i.Connections[0].PartUid == currentPart.Uid);
                            if (!isAlternateFromCurrentPart)
                            {
                                inputConnectionsOfPart.Add(wire.Connections[1].Name);
                                return (currentPart, inputConnectionsOfPart);
                            }else if(isAlternateFromCurrentPart)
                            {
                                // Compares visited parts with the wire group position by position
                                // from the cursor: a visited part at the cursor that is the source
                                // of the wire at the cursor advances it by one. Otherwise it
                                // follows chains of first outgoing wires from the last visited
                                // part and advances the cursor when a chain passes the source of
                                // the wire at the cursor. Each call tries only one step.
                                while (_lastIndexChecked < alternateWires.Count)
                                {
                                    if (_lastIndexChecked < visited.Count)
                                    {
                                        var calpart = visited[_lastIndexChecked];
                                        var alternateWire = alternateWires[_lastIndexChecked];

                                        if (calpart.Uid == alternateWire.Connections[0].PartUid)
                                        {
                                            _lastIndexChecked++;
                                            break;
                                        }
                                        else
                                        {
                                            var lastVisited = visited.Last(); // Last check for finding if we had already checked calparts fully
                                            var outgoingWires = wires.Where(w => w.Connections[0].PartUid == lastVisited.Uid).ToList();
                                            bool matchFound = false;

                                            // Repeat checking interlinked parts of the calpart where possible.
                                            foreach (var currentOut in outgoingWires)
                                            {
                                                var current = currentOut;

                                                // Steps from part to part along each part's first
                                                // outgoing wire until a part has none or the source
                                                // of the wire at the cursor is reached.
                                                while (true)
                                                {
                                                    int nextPartUid = current.Connections[1].PartUid;
                                                    var next = wires.FirstOrDefault(w => w.Connections[0].PartUid == nextPartUid);
                                                    if (next == null)
                                                        break;

                                                    if (alternateWire.Connections[0].PartUid == next.Connections[0].PartUid)
                                                    {
                                                        _lastIndexChecked++;
                                                        matchFound = true;
                                                        break;
                                                    }

                                                    current = next;
                                                }
                                                if (matchFound)
                                                {
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                        
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    
                                }
                                // If the wire at the cursor leaves this part, the cursor moves
                                // past it and the walk goes on through the unlisted part.
                                // Otherwise the chain ends here.
                                if (_lastIndexChecked < alternateWires.Count)
                                {
                                    if (alternateWires[_lastIndexChecked].Connections[0].PartUid == currentPart.Uid)
                                    {
                                        _lastIndexChecked++;
                                    }
                                    else
                                    {
                                        return (currentPart, inputConnectionsOfPart);
                                    }
                                }
                            }
                        }
                    }


                    // Continues through the unlisted part: the target name is kept, then each wire
                    // leaving that part is tried.
                    inputConnectionsOfPart.Add(wire.Connections[1].Name);
                    foreach (var alt in wires
                        .Where(w => w.Connections[0].PartUid == wire.Connections[1].PartUid))
                    {
                        nextPart = lineInSortedCallPartsWithoutConnectedLineIn.FirstOrDefault(p => p.Uid == alt.Connections[1].PartUid);

                        // In first-part mode, a wire from the unlisted part into another unlisted
                        // part returns the source of the first wire into the unlisted part,
                        // provided that source is listed.
                        if (nextPart == null && checkToFindFirstPart)
                        {
                            var firstPart = lineInSortedCallPartsWithoutConnectedLineIn.FirstOrDefault(p => p.Uid == alternateWires[0].Connections[0].PartUid);
                            if (firstPart != null)
                            {
                                inputConnectionsOfPart.Add(alt.Connections[1].Name);
                                return (firstPart, inputConnectionsOfPart);
                            }
                        }
                        // The name is added whether or not the next part is listed, and a listed
                        // next part continues the chain through recursion.
                        inputConnectionsOfPart.Add(alt.Connections[1].Name);
                        if (nextPart != null)
                        {
                            return FindCallParts(nextPart, inputConnectionsOfPart, checkToFindFirstPart, visited);
                        }


                    }
                }

                return (currentPart, inputConnectionsOfPart);
            }
        }

        /// <summary>
        /// Splits the non-wire rungs, in order, into groups that later set the base rung order. A
        /// rung starts a new group when a wire runs from its first element or its last Call to the
        /// second element of a wire rung, or when it shares a Call element id with a wire rung. A
        /// rung whose first and last elements are both Calls also closes the open group. A group
        /// equal element by element to one already stored is not stored again.
        /// </summary>
        private static List<List<IRung>> GroupNonWireRungsByCallBoundaries(List<IRung> nonWireRungs, List<IRung> wireRungs, IList<IWireData> wires)
        {
            List<List<IRung>> groupedNonWireRungs = new List<List<IRung>>();
            List<IRung> currentGroup = null;
            foreach (IRung rung in nonWireRungs)
            {
                // 1) FIRST, check if a Wire connects out from rung => finalize group
                foreach (var wr in wireRungs)
                {
                    // The break below leaves only this wire loop, so a rung that matches several
                    // wire rungs starts a fresh group for each, and the duplicate check keeps
                    // equal groups from being stored twice. sharesCall does not use the wire, so
                    // it only counts when at least one wire exists.
                    foreach (var wire in wires)
                    {
                        IRungElement lastElement = rung.Elements.Where(e => e.RungElementType == RungElementType.Call).LastOrDefault();
                        bool wireStartsWithCall =
                   rung.Elements.Count > 0 &&
                   wr.Elements.Count > 1 &&
                   rung.Elements[0].Id == wire.Connections[0].PartUid &&
                   wr.Elements[1].Id == wire.Connections[1].PartUid;
                        bool wireStartsWithLastCall =
                   lastElement != null &&
                   wr.Elements.Count > 1 &&
                   lastElement.Id == wire.Connections[0].PartUid &&
                   wr.Elements[1].Id == wire.Connections[1].PartUid;
                        bool sharesCall = rung.Elements.Any(element => wr.Elements.Any(wireElement => wireElement.Id == element.Id && wireElement.RungElementType == RungElementType.Call));
                        if (wireStartsWithCall || wireStartsWithLastCall || sharesCall)
                        {
                            if (!groupedNonWireRungs.Any(g => g.SequenceEqual(currentGroup)) && currentGroup != null)
                            {
                                groupedNonWireRungs.Add(currentGroup);
                            }
                            currentGroup = new List<IRung>() { rung };
                            break;
                        }
                    }
                }
                // Guards the Elements indexing below for rungs without elements.
                if (rung.Elements.Count == 0)
                    continue;

                // Check if rung is a "wire" rung => finalize group
                bool isWireRung = rung.Elements[0].RungElementType == RungElementType.Call
                                  && rung.Elements[rung.Elements.Count - 1].RungElementType == RungElementType.Call;

                // isWireRung here means the rung begins and ends with a Call. With no open group,
                // the rung always opens one, either here or in the check further down. With an
                // open group, a rung of that shape first closes it and starts an empty one, and
                // the rung is then added once.
                if (currentGroup == null)
                {
                    if (isWireRung)
                    {
                        currentGroup = new List<IRung> { rung };
                    }
                }
                else
                {
                    // If this rung is a wire rung => start a new group
                    if (isWireRung)
                    {
                        if (!groupedNonWireRungs.Any(g => g.SequenceEqual(currentGroup)))
                        {
                            groupedNonWireRungs.Add(currentGroup);
                        }
                        currentGroup = new List<IRung>();
                    }
                    // Else, add this rung to the current group
                    if (!currentGroup.Contains(rung))
                    {
                        currentGroup.Add(rung);
                    }
                }
                if (currentGroup == null)
                {
                    currentGroup = new List<IRung> { rung };
                }
            }

            // The open group is stored at the end unless it is empty or equal to a stored group,
            // and with no non-wire rungs the result is an empty list.
            bool checkRungExists = groupedNonWireRungs.Any(g => g.SequenceEqual(currentGroup));
            // Last group
            if ((currentGroup != null) && (currentGroup.Count > 0) && !checkRungExists)
            {
                groupedNonWireRungs.Add(currentGroup);
            }

            return groupedNonWireRungs;
        }

        /// <summary>
        /// Appends to reordered, depth first, the rungs linked to this rung by wires, skipping
        /// rungs already there. Rungs are removed from wireRungs before the method recurses from
        /// them, which keeps a wire rung from being processed again and bounds the recursion.
        /// Because wireRungs is the caller's list, this consumes it.
        /// </summary>
        private static void AddWireRungsRecursive(IRung rung, List<IRung> wireRungs,
    List<IRung> reordered, List<IRung> nonWireRungs, IList<IWireData> wires)
        {
            if (rung == null || rung.Elements.Count == 0)
                return;

            // If rung starts with a call, look for a wire starting at rung.Elements[0]
            var callWire = wires.FirstOrDefault(w => rung.Elements.Count > 0 && rung.Elements[0].RungElementType == RungElementType.Call
             && w.Connections[0].PartUid == rung.Elements[0].Id);

            // A branched wire (more than two connections) from the rung's leading Call brings in
            // the non-wire rung that starts at the wire's first target. Otherwise, every wire
            // ending at the rung's last Call brings in the non-wire rung whose last Call is that
            // wire's source.
            if (callWire != null && callWire.Connections.Count > 2)
            {
                var nonWire = nonWireRungs.FirstOrDefault(candidate => candidate.Elements.Count > 0 && candidate.Elements[0].Id == callWire.Connections[1].PartUid);
                if (nonWire != null)
                {
                    if (!reordered.Contains(nonWire))
                    {
                        reordered.Add(nonWire);
                        wireRungs.Remove(nonWire);
                        AddWireRungsRecursive(nonWire, wireRungs, reordered, nonWireRungs, wires);
                    }
                }
            }
            else
            {
                foreach (var wire in wires.Where(w =>
                {
                    var lastCall = rung.Elements
                    .Where(e => e.RungElementType == RungElementType.Call)
                    .LastOrDefault();

                    return lastCall != null && w.Connections[1].PartUid == lastCall.Id;
                }).ToList())
                {
                    var nonWire = nonWireRungs.FirstOrDefault(candidate =>
                    {
                        var lastNonWireCall = candidate.Elements
                        .Where(e => e.RungElementType == RungElementType.Call)
                        .LastOrDefault();

                        return lastNonWireCall != null && lastNonWireCall.Id == wire.Connections[0].PartUid;
                    });
                    if (nonWire != null)
                    {
                        if (!reordered.Contains(nonWire))
                        {
                            reordered.Add(nonWire);
                            wireRungs.Remove(nonWire);
                            AddWireRungsRecursive(nonWire, wireRungs, reordered, nonWireRungs, wires);
                        }
                    }
                }
            }
            // Wire rungs led by any Wire element of this rung are appended next, in the caller's
            // order, which from the main method is highest leading id first.
            var wireIds = rung.Elements.Where(e => e.RungElementType == RungElementType.Wire)
               .Select(e => e.Id).OrderByDescending(e => e).ToList();

            if (wireIds.Count == 0)
                return;

            foreach (var wr in wireRungs.Where(w => w.Elements.Count > 0 && wireIds.Contains(w.Elements[0].Id)).ToList())
            {
                if (!reordered.Contains(wr))
                {
                    reordered.Add(wr);
                }
                // A wire rung with three or more elements also brings in each non-wire rung whose
                // first element is the target of a wire that starts inside that wire rung.
                if (wr.Elements.Count >= 3)
                {
                    foreach (var rungNw in nonWireRungs.ToList())
                    {
                        if (rungNw.Elements.Count == 0)
                        {
                            continue;
                        }

                        foreach (var wire in wires)
                        {
                            if (rungNw.Elements[0].Id == wire.Connections[1].PartUid && wr.Elements.Any(elem => elem.Id == wire.Connections[0].PartUid))
                            {
                                if (!reordered.Contains(rungNw))
                                {
                                    reordered.Add(rungNw);
                                }
                                wireRungs.Remove(rungNw);
                                AddWireRungsRecursive(rungNw, wireRungs, reordered, nonWireRungs, wires);
                                break;
                            }
                        }
                    }
                }
                // The wire rung is removed before the method recurses from it, so its own leading
                // Wire cannot select it again.
                wireRungs.Remove(wr);
                AddWireRungsRecursive(wr, wireRungs, reordered, nonWireRungs, wires);
            }
            // Drops every wire rung led by one of these ids, including any already in reordered,
            // so no other rung can pick them up later.
            wireRungs.RemoveAll(w => wireIds.Contains(w.Elements[0].Id));
        }
    }
}
