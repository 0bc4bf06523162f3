/*
 * Reorders the parts of an FLD net after operand pre-wiring has been disconnected during PLC
 * migration, so that the net's ZI order stays valid. The public entry point builds a tree from the
 * net and rearranges the net's Parts list only when the tree's root is a multi-rung root. For LAD
 * it joins whole rungs in the order their parts sit on the powerline. For FBD it moves each rung
 * holding a left-behind input or output to the left or right of a rung that surrounds it. After
 * any rearrangement the tree is rebuilt and passed to the ZI order check, which may fix the order
 * further; parts are addressed by UId throughout.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PLCMigration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Class which makes sure that the ZI order of the filled net is still valid.
    /// </summary>
    internal class PLCMigrationZIOrder
    {
        /// <summary>
        /// Net whose Parts list is reordered in place; every helper reads and writes it.
        /// </summary>
        private readonly IFLDNet m_Net;
        /// <summary>
        /// Read once from the compile unit's target and passed for both PLC-dependent flags of
        /// ToTree.
        /// </summary>
        private readonly bool m_IsPlusPLC;

        /// <summary>
        /// Initializes a new instance of the <see cref="PLCMigrationZIOrder"/> class.
        /// </summary>
        /// <param name="net">The current FLD net.</param>
        public PLCMigrationZIOrder(IFLDNet net)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }

            this.m_Net = net;
            // The cast requires the compile unit's parent to provide target info, otherwise the
            // constructor throws an InvalidCastException.
            this.m_IsPlusPLC = ((ITargetInfoProvider)this.m_Net.Dependency.CompileUnit.Parent).PLC.IsPlusPLC;
        }

        private bool TryGetNewTreeFromNet(out IFLDTree tree)
        {
            // The converter itself is handed out as the tree, so the caller gets it even when
            // conversion fails; only the bool reports success.
            var f = this.m_Net.AccessHelper.GetNewFldToTree();
            var success = f.ToTree(true, this.m_IsPlusPLC, this.m_IsPlusPLC);
            tree = f;
            return success;
        }

        private void UpdatePartOrder(IList<int> newPartOrder)
        {
            if (newPartOrder != null)
            {
                // Each UId in turn is moved to position i, so the listed parts form a prefix in
                // the given order and unlisted parts stay behind them in their previous relative
                // order. Example: Parts [A,B,C] with order [C,A] gives [C,A,B].
                for (int i = 0; i < newPartOrder.Count; i++)
                {
                    // The Parts indexer takes a UId, not a position.
                    this.m_Net.Parts.MoveElementToIndex(i, this.m_Net.Parts[newPartOrder[i]]);
                }
            }
        }

        private IEnumerable<IFLDPartConnection> GetAllPartConnectionsFromPowerline()
        {
            // Null when the net has no wire flagged as powerline.
            return this.GetPowerline()?.AccessHelper.GetPartConnections();
        }

        private IFLDWire GetPowerline()
        {
            // Only the first powerline wire found is used.
            return this.m_Net.Wires.Values.Where(a => a.Powerline).FirstOrDefault();
        }

        private static IList<int> GetAllUIdsOfRungContainingPart(IList<IList<int>> uidsPerRungs, IFLDPart part)
        {
            IList<int> uidsOfRung = null;

            if (part != null && uidsPerRungs != null)
            {
                // The first rung containing the UId wins; null is returned for a null part, a null
                // rung list or when no rung contains it.
                foreach (IList<int> uids in uidsPerRungs)
                {
                    if (uids.Contains(part.UId))
                    {
                        uidsOfRung = uids;
                        break;
                    }
                }
            }

            return uidsOfRung;
        }

        private static IList<IList<int>> GetUIdsPerPowerflow(IFLDTree tree)
        {
            // One entry per son of the root, so the list index doubles as the rung index used by
            // the FBD helpers.
            var uidsPerRungs = new List<IList<int>>(tree.Root.CountSons());

            foreach (var son in tree.Root.GetSonNodes())
            {
                // UIds of each rung are stored in that powerflow's ZI order.
                uidsPerRungs.Add(son.GetZIOrder(false).GetUIdsOfPartsInZIOrder().ToList());
            }

            return uidsPerRungs;
        }

        /// <summary>
        /// Rungs are appended in the order their parts sit on the powerline. A rung touched by two
        /// powerline connections is appended only once, at its first connection.
        /// </summary>
        private IList<int> GetPartsOrderFromPowerline(IList<IList<int>> uidsPerRungs)
        {
            var uidsInOrder = new List<int>();

            foreach (var fldPowerlinePartConnection in this.GetAllPartConnectionsFromPowerline())
            {
                IList<int> pl = GetAllUIdsOfRungContainingPart(uidsPerRungs, fldPowerlinePartConnection?.Part);

                // A rung counts as already added when its first UId is present; the list is never
                // empty because it contains the connected part. Example: powerline parts 5, 7, 3
                // with rungs [[3,4],[5,6,7]] give [5,6,7,3,4], the second hit on [5,6,7] being
                // skipped.
                if (pl != null && !uidsInOrder.Contains(pl[0]))
                {
                    uidsInOrder.AddRange(pl);
                }
            }

            return uidsInOrder;
        }

        private bool UpdateFLDZIOrder(IFLDTree tree)
        {
            // Fixing is enabled, so the check may itself reorder the net; parts on an OR wire are
            // sorted, ORs within a TAB wire are not.
            var result = ZIOrderCheck.RunZIOrderCheck(
                new ZIOrderDependency(this.m_Net, tree)
                {
                    FixZIOrderIfPossible = true,
                    SortPartsConnectedToORWire = true,
                    SortORInTABWire = false
                });

            // True means the check reported no error, with any fixes already applied.
            return !result.Error;
        }

        private void UpdatePLCMigrationZIOrder(ref IFLDTree tree, IList<IFLDPartConnection> leftBehindInputPartsOut, IList<IFLDPartConnection> leftBehindOutputPartsOut)
        {
            // Single-rung trees and trees without a root are left unchanged.
            if (tree?.Root?.GateType == GateTypeInternal.MultiRungRoot)
            {
                if (this.m_Net.Language.IsAnyLAD())
                {
                    // LAD can't build rung networks, so a rung that is split needs to be merged to an single powerflow.
                    // The order of the parts is the ZI-Order of the powerflow tree.
                    // The powerflow tree might not exists and therefore need to be build before using tree.ToFLD fabric.
                    var uidsPerRungs = GetUIdsPerPowerflow(tree);
                    // The left-behind lists are not consulted for LAD; the whole net is reordered
                    // rung by rung.
                    var newOrderOfParts = this.GetPartsOrderFromPowerline(uidsPerRungs);
                    this.UpdatePartOrder(newOrderOfParts);
                    // The return value is ignored; tree is replaced by the rebuilt converter
                    // whatever the outcome, and the ZI check then runs on it.
                    this.TryGetNewTreeFromNet(out tree);
                }
                else if (this.m_Net.Language.IsAnyFBD())
                {
                    if (leftBehindInputPartsOut.Count > 0 || leftBehindOutputPartsOut.Count > 0)
                    {
                        // Rung membership is taken once before any move; moves change positions
                        // but not which UIds share a rung, and positions are always read from the
                        // live Parts list.
                        var uidsPerRungs = GetUIdsPerPowerflow(tree);

                        foreach (var con in leftBehindInputPartsOut)
                        {
                            this.MoveLeftBehindInputParts(uidsPerRungs, con, true);
                        }

                        // Inputs are handled first to last, outputs last to first in their given
                        // list.
                        foreach (var con in leftBehindOutputPartsOut.Reverse())
                        {
                            this.MoveLeftBehindInputParts(uidsPerRungs, con, false);
                        }

                        // Update the tree
                        this.TryGetNewTreeFromNet(out tree);
                    }
                }
            }
        }

        private void MoveLeftBehindInputParts(IList<IList<int>> uidsPerRungs, IFLDPartConnection aCon, bool isLeftBehindInputPart)
        {
            var uid = aCon.Part.UId;

            // The whole first rung holding the part is what gets moved.
            var rungEnumerator = uidsPerRungs.Where(a => a.Contains(uid)).FirstOrDefault();
            int surroundingRungIndex;
            // Nothing moves unless another rung has parts both before and after this rung in the
            // Parts list.
            if (this.TryGetSurroundingRungIndex(uidsPerRungs, rungEnumerator, out surroundingRungIndex))
            {
                // aCon is not a parameter and is not connected to an input or output.
                // We can't sort the net to the left if it is an input and we can't sort it to the right, because we do not know.
                var affectedRung = this.GetPartsFromUIdAndRemoveThemFromPartsList(rungEnumerator);

                if (isLeftBehindInputPart)
                {
                    // If it is a left behind input we need to sort it to the left.
                    int minimumIndex = int.MaxValue;

                    // Positions are read after the rung was removed, so they refer to the
                    // shortened list.
                    foreach (var partIndex in uidsPerRungs[surroundingRungIndex])
                    {
                        var index = this.m_Net.Parts[partIndex].PartIndexInNetPartsList;
                        if (index < minimumIndex)
                        {
                            minimumIndex = index;
                        }
                    }

                    // Rung parts are inserted consecutively in their ZI order directly before the
                    // earliest part of the surrounding rung. Example: Parts [1,2,3,4,5], rungs
                    // [[1,2,5],[3,4]]; moving [3,4] as input leaves [1,2,5], minimum index 0,
                    // result [3,4,1,2,5].
                    int currentInsertIndex = minimumIndex;

                    foreach (var part in affectedRung)
                    {
                        this.m_Net.Parts.Insert(part, currentInsertIndex);
                        currentInsertIndex++;
                    }
                }
                else
                {
                    // If it is a left behind output we need to sort it to the right.
                    int maximumIndex = int.MinValue;
                    foreach (var candidate in uidsPerRungs[surroundingRungIndex])
                    {
                        var index = this.m_Net.Parts[candidate].PartIndexInNetPartsList;
                        if (index > maximumIndex)
                        {
                            maximumIndex = index;
                        }
                    }

                    // Insertion point is just after the surrounding rung's last part. In the same
                    // example as an output, the maximum index is 2 (UId 5), so 3 equals Count and
                    // AddBulk gives [1,2,5,3,4].
                    var surroundingRungPartIndex = maximumIndex + 1;
                    if (surroundingRungPartIndex >= this.m_Net.Parts.Count)
                    {
                        // the element is at the end of the network, add it to the end
                        this.m_Net.Parts.AddBulk(affectedRung.ToArray());
                    }
                    else
                    {
                        var currentInsertIndex = surroundingRungPartIndex;
                        foreach (var part in affectedRung)
                        {
                            this.m_Net.Parts.Insert(part, currentInsertIndex);
                            currentInsertIndex++;
                        }
                    }
                }
            }
        }

        private IList<IFLDPart> GetPartsFromUIdAndRemoveThemFromPartsList(IList<int> aRung)
        {
            var parts = new List<IFLDPart>();

            // Returned parts follow the order of aRung, which is ZI order when it comes from
            // GetUIdsPerPowerflow.
            foreach (int uid in aRung)
            {
                var part = this.m_Net.Parts[uid];
                parts.Add(part);
                this.m_Net.Parts.Delete(part);
            }

            return parts;
        }

        private bool TryGetSurroundingRungIndex(IList<IList<int>> uidsPerRungs, IList<int> aRung, out int surroundingRungIndex)
        {
            IList<int> rungOfElementsBeforeCurrentRung;
            IList<int> rungOfElementsAfterCurrentRung;
            this.GetRungOfElementsBeforeAndAfterCurrentRung(uidsPerRungs, aRung, out rungOfElementsBeforeCurrentRung, out rungOfElementsAfterCurrentRung);
            // Rungs on the right are checked in order of first encounter; the first also found on
            // the left is returned as a rung index, otherwise 0 with false.
            foreach (var s in rungOfElementsAfterCurrentRung)
            {
                if (rungOfElementsBeforeCurrentRung.Contains(s))
                {
                    surroundingRungIndex = s;
                    return true;
                }
            }

            surroundingRungIndex = 0;
            return false;
        }

        private void GetRungOfElementsBeforeAndAfterCurrentRung(IList<IList<int>> uidsPerRungs, IList<int> aRung, out IList<int> rungOfElementsToTheLeft, out IList<int> rungOfElementsToTheRight)
        {
            IList<int> uidOfElementsToTheLeft;
            IList<int> uidOfElementsToTheRight;
            this.GetElementsBeforeAndAfterCurrentRung(aRung, out uidOfElementsToTheLeft, out uidOfElementsToTheRight);
            rungOfElementsToTheLeft = ConvertPartUIdToRungIndex(uidsPerRungs, uidOfElementsToTheLeft);
            rungOfElementsToTheRight = ConvertPartUIdToRungIndex(uidsPerRungs, uidOfElementsToTheRight);
        }

        private static IList<int> ConvertPartUIdToRungIndex(IList<IList<int>> uidsPerRungs, IList<int> uidOfElementsToTheLeft)
        {
            IList<int> rungsOfElementsToTheLeft = new List<int>();
            // A UId found in several rungs adds each of them; each rung index appears once, in
            // order of first encounter.
            foreach (int uidOfElementsBeforeRung in uidOfElementsToTheLeft)
            {
                for (int rung = 0; rung < uidsPerRungs.Count; rung++)
                {
                    if (uidsPerRungs[rung].Contains(uidOfElementsBeforeRung) && !rungsOfElementsToTheLeft.Contains(rung))
                    {
                        rungsOfElementsToTheLeft.Add(rung);
                    }
                }
            }

            return rungsOfElementsToTheLeft;
        }

        private void GetElementsBeforeAndAfterCurrentRung(IList<int> aRung, out IList<int> uidOfElementsToTheLeft, out IList<int> uidOfElementsToTheRight)
        {
            uidOfElementsToTheLeft = new List<int>();
            // Left side: every part listed before the first part that belongs to aRung.
            foreach (IFLDPart fldPart in this.m_Net.Parts.Values)
            {
                if (aRung.Contains(fldPart.UId))
                {
                    break;
                }

                uidOfElementsToTheLeft.Add(fldPart.UId);
            }

            uidOfElementsToTheRight = new List<int>();
            // Right side: every part after the position of aRung's last UId, which is its last in
            // ZI order and not necessarily its rightmost in the list.
            for (int i = this.m_Net.Parts[aRung.Last()].PartIndexInNetPartsList + 1; i < this.m_Net.Parts.Count; i++)
            {
                uidOfElementsToTheRight.Add(this.m_Net.Parts.Values.ElementAt(i).UId);
            }
        }

        private void UpdatePLCMigrationZIOrder(ref IFLDTree tree, IList<VELVOTROMigrationPartConnection> leftBehindInputPartsOut, IList<VELVOTROMigrationPartConnection> leftBehindOutputPartsOut)
        {
            // Null lists count as empty so the FBD branch can read Count and iterate.
            if (leftBehindInputPartsOut == null)
            {
                leftBehindInputPartsOut = new List<VELVOTROMigrationPartConnection>(0);
            }

            if (leftBehindOutputPartsOut == null)
            {
                leftBehindOutputPartsOut = new List<VELVOTROMigrationPartConnection>(0);
            }

            // ToList builds new lists, so the later steps work on copies of the caller's lists.
            this.UpdatePLCMigrationZIOrder(ref tree, leftBehindInputPartsOut.Select(a => (IFLDPartConnection)a).ToList(), leftBehindOutputPartsOut.Select(a => (IFLDPartConnection)a).ToList());
        }

        /// <summary>
        /// SortPartsAfterDisconnectingOperandPreWiring
        /// </summary>
        /// <param name="leftBehindInputPartsOut">leftBehindInputPartsOut</param>
        /// <param name="leftBehindOutputPartsOut">leftBehindOutputPartsOut</param>
        /// <returns>true if no problem occured, otherwise false</returns>
        public bool SortPartsAfterDisconnectingOperandPreWiring(IList<VELVOTROMigrationPartConnection> leftBehindInputPartsOut, IList<VELVOTROMigrationPartConnection> leftBehindOutputPartsOut)
        {
            // Nothing to do.
            if (this.m_Net.AccessHelper.IsEmpty())
            {
                // An empty net has nothing to order and counts as success.
                return true;
            }

            // A failed tree build returns false without touching the net.
            var goodInput = this.TryGetNewTreeFromNet(out var tree);

            if (goodInput)
            {
                // Refresh the tree, so that we have the ZI-Order of the powerflows
                this.UpdatePLCMigrationZIOrder(ref tree, leftBehindInputPartsOut, leftBehindOutputPartsOut);
                // The rebuilt tree, or the original one if nothing moved, goes to the ZI check
                // whose outcome is returned.
                return this.UpdateFLDZIOrder(tree);
            }

            return false;
        }
    }
}
