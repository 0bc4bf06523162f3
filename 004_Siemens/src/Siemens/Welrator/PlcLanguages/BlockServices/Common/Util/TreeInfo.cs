using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.Lang.FLDiagram.MC7plusBlocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util
{
    /// <summary>
    /// Wrapper class for compile unit and FLD tree.
    /// </summary>
    internal class TreeInfo
    {
        // The instance which represents an empty tree info.
        public static readonly TreeInfo Empty = new TreeInfo();

        /// <summary>
        /// Only the Empty instance and the public constructor set these fields; the Empty instance
        /// leaves them all null and relies on ThrowIfEmpty to keep callers away from them.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;
        private readonly IFLDNet m_Net;
        private readonly IFLDTree m_Tree;
        private readonly IFLDZIOrderFromNode m_ZIOrder;
        private readonly bool m_IsEmpty;

        private IList<int> m_AllTreeUids;
        private IList<int> m_AllPartUids;

        // Constructor for an empty tree info.
        private TreeInfo()
        {
            // Every accessor that needs the net, tree or order checks this flag first, so the null
            // fields of this instance are never dereferenced.
            m_IsEmpty = true;
        }

        /// <summary>
        /// Creates a tree info and its tree from the passed compile unit.
        /// If the compile unit is empty, the tree info is empty and its tree is null.
        /// </summary>
        /// <param name="compileUnit"></param>
        public TreeInfo(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(@"compileUnit");
            }

            m_CompileUnit = compileUnit;
            // The tree and the order come back through out parameters so the readonly fields can
            // be set from the constructor only.
            m_Net = BuildNetAndTree(out m_Tree, out m_ZIOrder);
            // A compile unit that yields no net, or a net without parts, counts as empty even
            // though the compile unit itself is not null.
            m_IsEmpty = m_Net == null || m_Net.Parts.Count == 0;
        }

        /// <summary>
        /// The tree which is described by this tree info, or null if this tree info is empty.
        /// </summary>
        public IFLDTree Tree
        {
            get { return IsEmpty ? null : m_Tree; }
        }

        /// <summary>
        /// Returns true if the FLD tree of this tree info is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return m_IsEmpty; }
        }

        /// <summary>
        /// Returns a list with the UIds of all nodes of the FLD tree.
        /// The list is ordered such that the ZOrder of nodes appears before the the ZOrder of their child nodes.
        /// (In case of an OB each subtree for a RLO is sorted independently in order to support proper ZIGnoreEN path / EN evaluation)
        /// The list is cached for faster later calls and is expected to be read_only.
        /// </summary>
        public IList<int> GetAllUids()
        {
            ThrowIfEmpty();

            if (m_AllTreeUids == null)
            {
                // Built on first use and kept, so later changes in the ordering source do not show
                // in the cached list.
                m_AllTreeUids = m_ZIOrder.GetAllUIdsInZIOrder().ToList();
            }

            return m_AllTreeUids;
        }

        /// <summary>
        /// Finds the Uid of a node which belongs to a reference which has the passed UId of reference.
        /// The node belongs to a reference if its TreeReference's FLDRefUid or the one of one of its subnodes match the passed ones.
        /// (UId should be part of either the tree reference of the given node or one of it's direct subnodes)
        /// </summary>
        public int FindUid(int uIdOfReference, out int subLinenumber, out bool isInsideCall)
        {
            // Tree is null on an empty tree info, so this throws NullReferenceException before the
            // overload can raise its own empty-tree error.
            return FindUid(Tree.Root, uIdOfReference, out subLinenumber, out isInsideCall);
        }

        /// <summary>
        /// Finds the Uid of a node which belongs to a reference which has the passed UId of reference.
        /// The node belongs to a reference if its TreeReference's FLDRefUid or the one of one of its subnodes match the passed ones.
        /// </summary>
        public int FindUid(IFLDNode startNode, int uIdOfReference, out int subLinenumber, out bool isInsideCall)
        {
            if (startNode == null)
            {
                throw new ArgumentNullException("startNode");
            }

            ThrowIfEmpty();

            // -1 means "not found"; the child loop below keeps searching only while the result is
            // negative.
            int uId = -1;
            subLinenumber = -1;
            isInsideCall = false;
            if (startNode.TreeReference?.FLDRefID == uIdOfReference)
            {
                uId = startNode.PartKey;
                // A part key of 0 means the node is a wire rather than a part, so the wire key is
                // used instead.
                if (uId == 0)
                {
                    uId = startNode.WireKey;
                    IFLDNode part = startNode.Parent;
                    if (part != null)
                    {
                        // The position is counted among the parent's sons and then shifted by
                        // FindPositionOfSon, for example the third son of an ordinary part gives 2
                        // - 1 = 1.
                        subLinenumber = FindPositionOfSon(startNode.Parent, startNode);
                        switch (startNode.Parent.GateType)
                        {
                            // For these gate types the reference lies inside a call, so the
                            // enclosing call part is reported rather than the wire.
                            case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.GATE_BAO:
                            case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.GATE_BAZ:
                            case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.GATE_BAB:
                                uId = part.PartKey;
                                isInsideCall = true;
                                break;
                            default:
                                break;
                        }

                        // in case of assignment part: part key instead of wire key!
                        if (part.FamilyType == FamilyType.KOPFUP_ASSIGNMENT)
                        {
                            uId = part.PartKey;
                        }
                    }
                }
            }

            var node = startNode.First;
            // Siblings are searched left to right and the first match wins, so duplicate
            // references resolve to the leftmost one in the tree.
            while (node != null && uId < 0)
            {
                // The recursive call overwrites both out values, so a failed search in one child
                // resets whatever an earlier child set.
                uId = FindUid(node, uIdOfReference, out subLinenumber, out isInsideCall);
                node = node.Right;
            }

            return uId;
        }

        /// <summary>
        /// Finds the Uid of a node which belongs to a reference which has the passed reference id.
        /// The node belongs to a reference if its TreeReference's RefId matches the passed one.
        /// Can't resolve former duplicated references, since we are not able to choose the reference on the right position
        /// => Only Use when you're sure, that there is no former duplicate Operand
        /// </summary>
        public int FindUidFromRefId(int refIdOfReference, out bool switchGateElseIsConnected)
        {
            return FindUidFromRefId(Tree.Root, refIdOfReference, out switchGateElseIsConnected);
        }

        /// <summary>
        /// Finds the Uid of a node which belongs to a reference which has the passed reference id.
        /// The node belongs to a reference if its TreeReference's RefId matches the passed one.
        /// Can't resolve former duplicated references, since we are not able to choose the reference on the right position
        /// => Only Use when you're sure, that there is no former duplicate Operand
        /// </summary>
        public int FindUidFromRefId(IFLDNode startNode, int refIdOfReference, out bool switchGateElseIsConnected)
        {
            if (startNode == null)
            {
                throw new ArgumentNullException("startNode");
            }

            ThrowIfEmpty();

            int uId = -1;
            int switchUId = -1;
            switchGateElseIsConnected = false;

            if (startNode.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.GATE_INTERNAL_SMV || startNode.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.GATE_INTERNAL_MERGE)
            {
                switchUId = startNode.PartKey;
                if (startNode.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.GATE_INTERNAL_SMV)
                {
                    var countSons = FLDNodeExtension.CountSons(startNode);
                    // Worked example: with 7 sons, (7 - 3) / 2 = 2, so the else son is at index 1
                    // + 2 + 1 = 4, counting from zero.
                    var switchController = (countSons - 3) / 2;
                    var elseConnectIndex = 1 + switchController + 1;
                    var firstSon = startNode.First;
                    if (firstSon != null)
                    {
                        // The loop stops early if there are fewer sons, leaving firstSon null, so
                        // a short son list is skipped quietly instead of raising an error.
                        for (int i = 0; firstSon != null && i < elseConnectIndex; i++)
                        {
                            firstSon = firstSon.Right;
                        }

                        if (firstSon?.TreeReference?.FLDRef != null)
                        {
                            var reference = firstSon.TreeReference.FLDRef;
                            // The son at the computed index must be a wire attached to the
                            // switch's else pin; anything else means the assumed son layout no
                            // longer holds.
                            if (reference.Wire == null || reference.Wire.Connections[0].AsReference != null || reference.Wire.Connections[0].AsPartConnection.UId.Name != PinNames.PIN_SWTH__else)
                            {
                                throw new InvalidOperationException("else son node of switch gate not found");
                            }
                            else if (reference.Ident?.RefId == refIdOfReference)
                            {
                                switchGateElseIsConnected = true;
                            }
                        }
                    }
                }
            }

            if (startNode.TreeReference?.Ident?.RefId == refIdOfReference)
            {
                uId = startNode.PartKey;
                if (uId == 0)
                {
                    uId = startNode.WireKey;
                }
            }

            var node = startNode.First;
            while (node != null && uId < 0)
            {
                // The recursion uses the overload without the else flag, so
                // switchGateElseIsConnected is only ever set from the start node itself.
                uId = FindUidFromRefId(node, refIdOfReference);
                node = node.Right;
            }

            // A match anywhere below a switch or merge gate is reported as the gate's own part
            // key, so callers always see the gate, not its inner node.
            if (uId > -1 && switchUId > -1)
            {
                uId = switchUId;
            }

            return uId;
        }

        /// <summary>
        /// Finds the Uid of a node which belongs to a reference which has the passed reference id.
        /// The node belongs to a reference if its TreeReference's RefId matches the passed one.
        /// Can't resolve former duplicated references, since we are not able to choose the reference on the right position
        /// => Only Use when you're sure, that there is no former duplicate Operand
        /// </summary>
        public int FindUidFromRefId(IFLDNode startNode, int refIdOfReference)
        {
            if (startNode == null)
            {
                throw new ArgumentNullException("startNode");
            }

            ThrowIfEmpty();

            int uId = -1;
            int switchUId = -1;

            if (startNode.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.GATE_INTERNAL_SMV || startNode.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.GATE_INTERNAL_MERGE)
            {
                switchUId = startNode.PartKey;
            }

            if (startNode.TreeReference?.Ident?.RefId == refIdOfReference)
            {
                uId = startNode.PartKey;
                if (uId == 0)
                {
                    uId = startNode.WireKey;
                }
            }

            var node = startNode.First;
            while (node != null && uId < 0)
            {
                uId = FindUidFromRefId(node, refIdOfReference);
                node = node.Right;
            }

            if (uId > -1 && switchUId > -1)
            {
                uId = switchUId;
            }

            return uId;
        }

        /// <summary>
        /// Returns a list with the UIds of all parts of the FLD tree.
        /// The list is ordered such that the ZOrder of parts appears before the the ZOrder of their child parts.
        /// The list is cached for faster later calls and is expected to be read-only.
        /// </summary>
        public IList<int> GetUidsOfParts()
        {
            ThrowIfEmpty();

            if (m_AllPartUids == null)
            {
                m_AllPartUids = m_ZIOrder.GetUIdsOfPartsInZIOrder().ToList();
            }

            return m_AllPartUids;
        }

        /// <summary>
        /// Returns a list with all parts of the FLD tree.
        /// The list is ordered such that the ZOrder of parts appears before the the ZOrder of their child parts.
        /// </summary>
        public IEnumerable<IFLDPart> GetParts()
        {
            ThrowIfEmpty();

            return m_ZIOrder.GetPartsInZIOrder();
        }

        private IFLDNet BuildNetAndTree(out IFLDTree tree, out IFLDZIOrderFromNode ziOrder)
        {
            ziOrder = null;
            tree = null;
            IFLDNet net = null;
            var language = m_CompileUnit.ProgrammingLanguage;

            // Only ladder and function-block languages are accepted; other languages throw even if
            // the compile unit is empty.
            if (!language.IsKopFupLanguageFamily())
            {
                throw new InvalidOperationException(string.Format("The programming language '{0}' is not supported for Tree creation.", language));
            }

            if (m_CompileUnit.IsEmpty)
            {
                return net;
            }

            // The network cache is preferred; without one the net is read directly from the
            // compile unit's XML.
            var cache = m_CompileUnit.GetNetworkCache();
            if (cache != null)
            {
                if (!cache.TryGetOrCreateNetAndReadXML(
                    out net,
                    m_CompileUnit.GetFeedbackContextForCompile(),
                    null))
                {
                    throw new InvalidOperationException(string.Format("Failed to read Net XML of compile unit RefID '{0}'", m_CompileUnit.RefID));
                }
            }
            else
            {
                net = new Net(
                    m_CompileUnit,
                    ProgrammingLanguage.NONE,
                    m_CompileUnit.GetFeedbackContextForCompile(),
                    null);

                if (net.Serialization.TryReadXmlFromCompileUnit().Error)
                {
                    throw new InvalidOperationException(string.Format("Failed to read Net XML of compile unit RefID '{0}'", m_CompileUnit.RefID));
                }
            }

            // A net without parts has no tree built and ziOrder stays null; the constructor then
            // marks the tree info as empty.
            if (net.Parts.Count > 0)
            {
                // Reuse existing tree, or instantiate a FldToTreeI and create tree from it.
                if (net?.Tree != null)
                {
                    tree = net.Tree;
                }
                else
                {
                    var fldToTree = net.AccessHelper.GetNewFldToTree();
                    // The same flag is passed for both arguments of ToTree.
                    var isPlusCpu = this.IsPlusPLC();

                    if (!fldToTree.ToTree(true, isPlusCpu, isPlusCpu))
                    {
                        throw new InvalidOperationException(string.Format("Failed to build Tree of compile unit RefID '{0}'", m_CompileUnit.RefID));
                    }

                    tree = fldToTree;
                }

                // Get the Z-IOrder -- if the tree hasn't been created in a context which executes the Decorationi/ENOAlgo in the middle of the FldToTreeI process (such as synthesis),
                // the entire ZIOrder will potentially change due to the Tree being re-ordered in the ENOAlgo. In this case, it has to be obtained from the Net.
                ziOrder = net?.Tree?.GetZIOrder();
            }

            return net;
        }

        private bool IsPlusPLC()
        {
            // The cast throws InvalidCastException if the compile unit's parent does not provide
            // target information.
            var targetInfo = (ITargetInfoProvider)m_CompileUnit.Parent;
            return targetInfo.PLC.IsPlusPLC;
        }

        private static int FindPositionOfSon(IFLDNode parent, IFLDNode son)
        {
            var index = 0;
            var found = false;
            var son2 = parent.First;
            while (son2 != null && !found)
            {
                if (son2 == son)
                {
                    found = true;
                }
                else
                {
                    index++;
                    son2 = son2.Right;
                }
            }

            if (found)
            {
                var pAtt = parent.Part.PartAttributes;
                var blIf = pAtt.BlockIF as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IBlockInterfaceInfoInternal;
                if (blIf != null)
                {
                    if (blIf.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.Parameter || blIf.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.DynDialogParameter)
                    {
                        // Parameter-type block interfaces carry one more leading son than other
                        // parts, so two positions are subtracted instead of one.
                        return index - 2;
                    }
                }

                // The first son is not counted as a parameter position, so the result is the son
                // index minus one.
                return index - 1;
            }
            else
            {
                // -1 is returned if the son is not a direct child of the parent.
                return -1;
            }
        }

        private void ThrowIfEmpty()
        {
            if (IsEmpty)
            {
                throw new InvalidOperationException("Tried to access an empty tree.");
            }
        }

        [Conditional("DEBUG")]
        private void AssertCompleteUidList(ICollection<int> uids)
        {
            foreach (var n in m_Net.Parts.Values)
            {
            }
        }

    }
}
