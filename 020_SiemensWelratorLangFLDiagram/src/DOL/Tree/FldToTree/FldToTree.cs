using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonHelpers;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.UId;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.FldToTree.Nodes;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.FldToTree
{
    /// <summary>
    ///   converts one supported net to a tree
    /// </summary>
    internal class FldToTree : Tree, IFLDFldToTree
    {
        #region Private members
        private IFLDNode m_Node;

        private IList<IFLDNode> m_UnresolvedNodesOfWires;

        private List<IFLDNode> m_Roots;
        private readonly IList<IFLDNode> m_Bails;

        private IFLDWireConnection m_Cur;

        private readonly List<IList<IFLDNode>> m_TabOpNodesLists;

        private IDictionary<IFLDPart, IFLDNode> m_PartsToNodes;

        private IList<IFLDPart> m_PartsProcessedMoreThanOnce;

        private ICopyDIFromNetToTree m_copyDIToNodeForTarget;

        #endregion

        #region Properties
        public bool IsConvertTree
        {
            get
            {
                return ConvertTree;
            }
        }

        public IList<IFLDNode> Roots { get { return m_Roots; } }
        public IList<IFLDNode> Bails { get { return m_Bails; } }

        IList<IFLDNode> IFLDFldToTree.UnresolvedNodesOfWires { get { return m_UnresolvedNodesOfWires; } }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="FldToTree"/> class.
        /// </summary>
        /// <param name="net">The net.</param>
        public FldToTree(IFLDNet net)
            : base(net)
        {
            m_UnresolvedNodesOfWires = new List<IFLDNode>();
            m_Roots = new List<IFLDNode>();
            m_Bails = new List<IFLDNode>();
            m_TabOpNodesLists = new List<IList<IFLDNode>>();
        }

        /// <summary>
        ///   converts the net to a tree and users numbers for the emty TABs in the network
        /// </summary>
        /// <returns></returns>
        public bool ToConvertTree()
        {
            return ToTree(false, true, false);
        }

        /// <summary>
        ///   converts the net to a tree as a preperation for code generation
        /// </summary>
        /// <returns></returns>
        public bool ToCompileTree()
        {
            return ToTree(false, false, false);
        }

        public bool ToPlusCompileTree()
        {
            return ToTree(false, true, true);
        }

        public bool ToTree(bool checkOnly, bool convertTree, bool plusTargetForSanityCheck)
        {
            InitToTree(convertTree, plusTargetForSanityCheck);

            // FBD networks with alternative pathes are not supported - all FBD networks must be checked for alternative pathes (even IN KOP FLD to tree is called).
            // Otherwise generation (e.g. for down load) might crash. In this case we produce E87002, which is also raised by the check.
            if (!DoesNetSupportTreeGeneration())
            {
                return false;
            }

            ToTreeForNetworkLabel();

            if (!FindPossibleRootNodes())
            {
                return false;
            }
            if (!BuildTree())
            {
                return false;
            }

            if (!CreateConvertTreeForMultipleRootNodes())
            {
                return false;
            }

            // This runs only after the tree is built and merged. It sets Root only when exactly
            // one root remains, and each check below can reset Root to null.
            CheckValidityOfCreatedTree(checkOnly, plusTargetForSanityCheck);
            // CheckTree is set after validation because ConvertCheckTreeToFullTree, called inside
            // the validation, always clears it. A check-only run therefore ends with CheckTree
            // true, and a compile run ends with it false.
            CheckTree = checkOnly;

            // Success means every root was absorbed into Root. Any leftover root, or a Root
            // cleared by a later check, makes the conversion fail.
            bool toReturn = m_Roots.Count == 0 && Root != null;
            return toReturn;
        }

        private bool BuildTree()
        {
            bool ok = true;
            // Work-list loop: handling one node may append new unresolved nodes, remove others or
            // replace the whole list, so the loop ends only when the list is empty or a step
            // fails.
            while (ok && m_UnresolvedNodesOfWires.Count > 0)
            {
                // The list is consumed from the front (FIFO), so nodes are resolved in the order
                // they were found.
                m_Node = m_UnresolvedNodesOfWires[0];
                m_UnresolvedNodesOfWires.RemoveAt(0);
                if (m_Node is ConnectionNode || m_Node is SubstituteNode || m_Node is OpenbranchNode)
                {
                    ok = WireToTree();
                }
                else
                {
                    ok = PartToTree();
                }

                // This is checked after every step, so a part reached twice aborts the build at
                // once, before a tree with shared parts can grow further.
                if (m_PartsProcessedMoreThanOnce.Count > 0)
                {
                    // The assignment overwrites the step's result, so failure here wins even when
                    // the step itself succeeded.
                    ok = false; // a part must only be processed once
                }
            }
            return ok;
        }

        private void CheckValidityOfCreatedTree(bool checkOnly, bool plusTargetForSanityCheck)
        {
            // Exactly one root is required. With zero or several roots Root stays null, which
            // ToTree reports as failure.
            if (m_Roots.Count == 1)
            {
                Root = m_Roots[0];
                m_Roots.RemoveAt(0);
                if (!checkOnly)
                {
                    // produce labels for program compiling
                    ConvertCheckTreeToFullTree();
                }

                // Only trees whose root is a TAB node are inspected. The wire parts met while
                // walking the tree must follow the net's part order.
                if (!IsTabNodeSonOrderCorrect())
                {
                    //E20307 Falsche Abarbeitungsfolge in TAB-Strukturen; Compiler meldet "Falsche Abarbeitungsfolge in TAB-Strukturen."
                    Root = null;
                }

                // Check validity of nested TABs a.k.a. E20501: Unzulaessige Verschachtelung fuer KOP:TAB-Baustein
                if (Root != null && ProgrammingLanguageFLDExtension.IsAnyLAD(Net.Language))
                {
                    CheckForNestedTABsForKOP check = new CheckForNestedTABsForKOP(this.Net);
                    if (check.RunCheck(this))
                    {
                        Root = null;
                    }
                }
                if (Root != null && !SanityCheck.SanityCheckExtensionForTree.SanityCheckForTreeNodes(this, plusTargetForSanityCheck))
                {
                    Root = null;
                }
                if (Root != null && !CheckTreeForUniqueUIdAssignments.CheckAllUIdsInTheTreeAreOnlyUsedOnce(this))
                {
                    Root = null;
                }


                // add DebugInfo from logic children, to parent nodes (descendents in tree) - DONE HERE LAST
                CopyLogicChildDIToNode();

                // check for missing network parts
                if (m_PartsToNodes.Count != Net.Parts.Values.Count())
                {
                    Root = null; // a part was no considered
                }
            }
        }

        private bool CreateConvertTreeForMultipleRootNodes()
        {
            // Several roots only become one tree in convert mode. In compile mode more than one
            // root is left in m_Roots, and ToTree then returns false.
            if (ConvertTree && m_Roots.Count > 1)
            {
                bool failed = false;

                // #35069866 Raise unknown top level structure error codes only when they are really effective
                // #35472569: 3.3 -> 105488868 bzw. 3.4 -> 109692898
                m_Roots.Sort(
                    (IFLDNode a, IFLDNode b) => CompareRootNodes(a, b, ref failed));
                if (failed)
                {
                    return false;
                }

                // The sorted roots become sons of one MultiRungRoot node, which then becomes the
                // only root.
                var multiRungRootNode = NewNode(GateTypeInternal.MultiRungRoot, FamilyType.Undef /*no special GateType*/);
                foreach (var node in m_Roots)
                {
                    multiRungRootNode.AppendSon(node);
                }
                m_Roots.Clear();
                m_Roots.Add(multiRungRootNode);
            }

            return true;
        }

        private int CompareRootNodes(IFLDNode a, IFLDNode b, ref bool failed)
        {
            int indexA = GetPartIndexInNetPartsListToSortRoots(a);
            int indexB = GetPartIndexInNetPartsListToSortRoots(b);

            if (indexA >= 0 && indexB >= 0)
            {
                // Both roots have a part with a known list index, so roots sort by their position
                // in the net's part list. For example, indices 7 and 2 give 5, placing the second
                // root first.
                return indexA - indexB;
            }
            else
            {
                IFLDWire wire = Net.AccessHelper.GetPowerlineWire();
                if (wire != null)
                {
                    // Fallback used when either root has no part with a valid list index: each
                    // root's parts in ZI order give the set of part indices that count as
                    // belonging to that root when the powerline connections are scanned.
                    IList<int> zIOrderA = a.GetZIOrder(false)
                                           .GetPartsInZIOrder()
                                           .Select(w => w.PartIndexInNetPartsList)
                                           .ToList();
                    IList<int> zIOrderB = b.GetZIOrder(false)
                                           .GetPartsInZIOrder()
                                           .Select(x => x.PartIndexInNetPartsList)
                                           .ToList();

                    IFLDWireConnection conA = (a as OpenbranchNode)?.Connection;
                    IFLDWireConnection conB = (b as OpenbranchNode)?.Connection;

                    IFLDWireConnection foundA = null;
                    IFLDWireConnection foundB = null;

                    foreach (IFLDWireConnection con in wire.Connections)
                    {
                        if (con == conA)
                        {
                            // "??=" style assignment keeps only the first matching connection, so
                            // later connections of the same root do not move its sort position.
                            foundA = foundA ?? con;
                        }
                        else if (con == conB)
                        {
                            foundB = foundB ?? con;
                        }
                        else
                        {
                            // Connections without a part map to -1, which is never a valid part
                            // index, so they match neither root.
                            int partIndex = con?.AsPartConnection?.Part?.PartIndexInNetPartsList ?? -1;
                            if (zIOrderA.Contains(partIndex))
                            {
                                foundA = foundA ?? con;
                            }
                            else if (zIOrderB.Contains(partIndex))
                            {
                                foundB = foundB ?? con;
                            }
                        }
                    }

                    if (foundA != null && foundB != null)
                    {
                        // The order of two roots comes from the order in which their first-met
                        // connections appear on the powerline wire. For example, if A's first
                        // connection is at index 4 and B's at index 1, the result is 3 and B sorts
                        // before A.
                        return wire.Connections.IndexOf(foundA) - wire.Connections.IndexOf(foundB);
                    }
                }

                // The comparison could not be decided. The flag is read after the sort and makes
                // the multi-rung conversion fail instead of producing an arbitrary order.
                failed = true;
                return 0;
            }
        }

        /// <summary>
        ///   tests if all parts should be connected to a substitute node
        /// </summary>
        /// <returns></returns>
        private bool AlternativePathes()
        {
            AlternativePathes check = new AlternativePathes(Net);
            return check.RunCheck(null);
        }

        private bool DoesNetSupportTreeGeneration()
        {
            if (ProgrammingLanguageFLDExtension.IsAnyFBD(Net.Language) && AlternativePathes())
            {
                return false;
            }

            return true;
        }

        private void InitToTree(bool convertTree, bool plusTarget)
        {
            CheckTree = true;
            ConvertTree = convertTree;
            PlusTarget = plusTarget;
            Root = null;

            if (m_UnresolvedNodesOfWires == null)
            {
                m_UnresolvedNodesOfWires = new List<IFLDNode>();
            }
            else
            {
                m_UnresolvedNodesOfWires.Clear();
            }

            if (m_Roots == null)
            {
                m_Roots = new List<IFLDNode>();
            }
            else
            {
                m_Roots.Clear();
            }

            m_copyDIToNodeForTarget = null;

            // The part map is rebuilt on every run. Its final count is compared with the net's
            // part count to detect parts that were left out.
            m_PartsToNodes = new Dictionary<IFLDPart, IFLDNode>(Net.Parts.Count);
            m_PartsProcessedMoreThanOnce = new List<IFLDPart>();
        }

        public bool ConvertCheckTreeToFullTree()
        {
            if (CheckTree)
            {
                NumberTheTabTempOps();
            }
            CheckTree = false;
            return true;
        }

        private void AddToListOfProcessedParts(IFLDPart part, IFLDNode node)
        {
            if (!m_PartsToNodes.ContainsKey(part))
            {
                m_PartsToNodes.Add(part, node);
            }
            else if (!m_PartsProcessedMoreThanOnce.Contains(part))
            {
                m_PartsProcessedMoreThanOnce.Add(part);
            }
        }

        private void SetNodeByPart(IFLDNode node, IFLDPart part)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            AddToListOfProcessedParts(part, node);

            part.SaveAttributesInNode(node);
            // The part is registered before its attributes are saved, so a second visit of the
            // same part shows up as a duplicate.
            node.AddFldPart(part, true);

            IFLDPartConnection negatedOutputCon = null;
            if (part.AccessHelper.TryGetLineOutConnection(out var outConnection) && outConnection != null && outConnection.Negated)
            {
                node.Negated = true;
                negatedOutputCon = outConnection;
            }

            // Only copy DebugInfo in TreeNodes which represent the negated output of the part
            if (node.Negated && negatedOutputCon != null &&
                part.GateFacade.FamilyFacade.FamilyType != FamilyType.Flag)  // FLAGs are copied in M7plus-Diagnosis -> do not copy SourceRef -> CrossRefs
            {
                IFLDFldToTree fldToTree = node.Tree as IFLDFldToTree;
                if (fldToTree != null)
                {
                    fldToTree.CopyDIToNode(node, negatedOutputCon);
                }
            }
        }

        private bool FindPossibleRootNodes()
        {
            bool ok = true;
            IFLDPart part;
            foreach (IFLDPart p in Net.Parts.Values)
            {
                part = p;
                if (IsRoot(part))
                {
                    // In convert mode contacts and flags that start a rung are enclosed in an AND,
                    // so the network label stays at the same position.
                    if (ConvertTree
                        && (part.GateFacade.GateType == GateTypeInternal.Contact
                            || part.GateFacade.FamilyFacade.FamilyType == FamilyType.Flag))
                    {
                        // contacts, open branch and flags without predecesors should be enclosed in A
                        // to have the label of network always at the same position
                        if (!AddRootNodeForContact(part))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (ConvertTree
                            && part.GateFacade.GateType == GateTypeInternal.Not)
                        {
                            AddRootNodeForNot(part);
                        }
                        else
                        {
                            m_Node = NewNode(part.GateFacade.GateType, part.GateFacade.FamilyFacade.FamilyType);
                            SetNodeByPart(m_Node, part);
                            m_UnresolvedNodesOfWires.Add(m_Node);
                            m_Roots.Add(m_Node);
                        }
                    }
                }
                else
                {
                    if (part.AccessHelper.TryGetLineOutConnection(out IFLDPartConnection con))
                    {
                        if (con != null)
                        {
                            // A non-root part whose output wire has exactly two ends, with a
                            // reference at the second end, gets a coil root above it that writes
                            // that reference.
                            if (con.Wire != null && con.Wire.AccessHelper.ConnectionCount == 2 && con.Wire.Connections[1] is IFLDReference)
                            {
                                IFLDNode coilNode = NewNode(GateTypeInternal.Coil, FamilyType.Coil);
                                coilNode.TreeReference = new TreeReference(con.Wire.Connections[1] as IFLDReference, Net);
                                m_Node = NewNode(part.GateFacade.GateType, part.GateFacade.FamilyFacade.FamilyType);
                                var node = m_Node;
                                SetNodeByPart(node, part);
                                if (!coilNode.AppendSon(node))
                                {
                                    ok = false;
                                    return ok;
                                }
                                m_UnresolvedNodesOfWires.Add(node);
                                m_Roots.Add(coilNode);
                            }
                        }
                    }
                }
            }

            // Suche alle Wires mit openBranch-Anschluessen, erzeuge Node fuer openBranch, Wire wird spaeter aufgeloest
            foreach (IFLDPartConnection partCon in from wire in Net.Wires.Values
                                                   where wire.CountOpenbranches > 0
                                                   from wireCon in wire.Connections
                                                   where wireCon.AsPartConnection != null && wireCon.AsPartConnection.IsOpenBranch
                                                   select wireCon)
            {
                var node = new OpenbranchNode(this) { Connection = partCon, GateType = GateTypeInternal.Openbranch };

                m_UnresolvedNodesOfWires.Add(node);
                m_Roots.Add(node);
            }
            return ok;
        }

        private bool AddRootNodeForContact(IFLDPart contactPart)
        {
            bool ok = true;
            var newAndNode = NewNode(GateTypeInternal.A, FamilyType.Logic);
            IFLDNode contactNode = NewNode(contactPart.GateFacade.GateType, contactPart.GateFacade.FamilyFacade.FamilyType);
            SetNodeByPart(contactNode, contactPart);

            // prepare adding of OPERAND node
            m_Cur = contactPart.Connections.Values[0];
            m_Node = contactNode;
            if (!OperandToNode())
            {
                return false;
            }

            // reset
            m_Cur = null;

            // prepare and add incomming Wire
            m_Roots.Add(newAndNode);

            m_Node = NewConnectionNode(contactPart.Connections.Values[1]);
            if (!newAndNode.AppendSon(m_Node))
            {
                ok = false;
                return ok;
            }

            // prepare and add contact
            if (!newAndNode.AppendSon(contactNode))
            {
                ok = false;
                return ok;
            }
            m_UnresolvedNodesOfWires.Add(m_Node);

            return ok;
        }

        private void AddRootNodeForNot(IFLDPart notPart)
        {
            // A NOT at the start of a rung becomes a negated AND on the NOT's first connection,
            // with one son for that same connection, which is queued.
            var newWireNode = NewConnectionNode(notPart.Connections.Values[0]);
            newWireNode.FldParts.Clear(); // could have been assigned in NewConnectionNode
            newWireNode.AddFldPart(notPart, true);
            newWireNode.GateType = GateTypeInternal.A;
            newWireNode.Negated = true;

            newWireNode.PartKey = notPart.UId;
            m_Node = NewConnectionNode(notPart.Connections.Values[0]);
            newWireNode.AppendSon(m_Node);

            // m_Cur stays on the NOT's output pin after this method returns.
            m_Cur = notPart.Connections.Values[1]; // negated by the not
            AddToListOfProcessedParts(notPart, newWireNode);

            m_UnresolvedNodesOfWires.Add(m_Node);
            m_Roots.Add(newWireNode);
        }

        private void ToTreeForNetworkLabel()
        {
            if (Net.Labels.Count > 0)
            {
                NetworkLabel = new TreeReference((IFLDReference)Net.Labels.Values.First(), Net);
            }
        }

        private static bool IsRoot(IFLDPart part)
        {
            // may not have a wire out connection because of an uninitialised part (no network part selected from sidebar),
            // this is handled later in check E600006
            IFLDPartConnection con;
            // A part without a line-out connection counts as a root.
            if (!part.AccessHelper.TryGetLineOutConnection(out con))
            {
                con = null;
            }

            return con == null || con.IsRoot();
        }

        private void NumberTheTabTempOps()
        {
            if (0 < m_TabOpNodesLists.Count && Root != null)
            {
                IFLDNode node = Root;
                // At target language level 2 or lower, compiler bits are handed back between rungs
                // and all returned bits are marked used afterwards, so no later network reuses
                // them.
                bool returnBitsForMultiRungs = Net.GetTargetLanguageLevel() <= 2;
                UpdateTabNodes(node, returnBitsForMultiRungs);

                // #41378413: I interpretate the idea behind this to set that in this case the TAB compiler bit is marked as used
                // it makes no sense to use this bit again after the whole network has ended
                if (returnBitsForMultiRungs)
                {
                    Net.TempIdentContainer.MarkAllReturnedCompilerBitsAsUsed();
                }
            }
            m_TabOpNodesLists.Clear();
        }

        private void UpdateTabNodes(IFLDNode curNode, bool returnBitsForMultiRungs)
        {
            IIdent compilerBit = UpdateATabNode(curNode);

            // search for TABs in the son nodes
            var curSonNode = curNode.First;
            while (curSonNode != null)
            {
                // For a multi-rung root, all compiler bits made so far are returned before each
                // rung, so each rung starts from the same free bits.
                if (returnBitsForMultiRungs && curNode.GateType == GateTypeInternal.MultiRungRoot)
                {
                    // only for non-optimized operations (TIA or S7-300/400 which puts "Allocate compiler bits per network") the temp. compiler bits must be returned earlier
                    Net.TempIdentContainer.ReturnAllCreatedCompilerBits();
                }
                UpdateTabNodes(curSonNode, returnBitsForMultiRungs);
                curSonNode = curSonNode.Right;
            }

            // #48295424: Do not return Bits for NewCompilerRules because a TAB may need multiple bits!
            if (!Net.NewCompilerRules)
            {
                ReturnCompilerBit(compilerBit);
            }
        }

        /// <summary>
        /// Update all TAB-nodes > 0 which do not determine the AutoBit
        /// </summary>
        /// <param name="curNode"></param>
        /// <returns></returns>
        private IIdent UpdateATabNode(IFLDNode curNode)
        {
            // update only TAB-nodes with at least one branch (there can be more TAB-nodes without any branch (TAB-XYZ))
            if (GateTypeInternal.Tab == curNode.GateType)
            {
                bool needTabAssignment;
                bool determined = TestTabDetermined(curNode, out needTabAssignment);
                if (needTabAssignment)
                {
                    IIdent newCompileBit = NextAvailableCompilerBit();

                    // The operand list whose first element is this TAB receives one shared
                    // compiler bit. The second element (offset 1) is marked as the first operand
                    // to load, and the last element as the last.
                    foreach (List<IFLDNode> curList in m_TabOpNodesLists)
                    {
                        if (curNode == curList[0])
                        {
                            int offset = 0;
                            IFLDNode lastTabOperand = null;
                            // Set the tempbit into the tab and into operands
                            foreach (IFLDNode curOperandNode in curList)
                            {
                                curOperandNode.TreeReference = new TreeReference(newCompileBit, true, false, Net);

                                curOperandNode.Determined = determined;
                                if (1 == offset)
                                {
                                    curOperandNode.FirstTabOperandToLoad = true;
                                }
                                offset++;
                                lastTabOperand = curOperandNode;
                            }
                            if (lastTabOperand != null)
                            {
                                lastTabOperand.LastTabOperandToLoad = true;
                            }
                            return newCompileBit;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///   Returns true  if all sons of the TAB node are SETs.
        ///             And false in all other cases.
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        private static bool TestTabDetermined(IFLDNode current, out bool needTabAssignment)
        {
            needTabAssignment = true;
            ErrorMessage error = null;
            int numSons = current.CountSons();
            IFLDNode compareNode = null;

            // no at least 2 TAB son nodes (1 branch)?
            if (numSons < 3)
            {
                return false;
            }

            // last son is a possible SETBOX node or a leaf
            compareNode = current.Last;
            // The walk goes from the last son to the first. The first son may be a set box or a
            // leaf, but any other son that sets a value or is a compare or trigger element leaves
            // the TAB not determined.
            for (; numSons > 0; numSons--)
            {
                if (numSons == 1)
                {
                    // first son is a possible SETBOX node or a leaf
                    if (!compareNode.IsSetBoxNodeOrLeaf())
                    {
                        return false;
                    }
                }
                else if (compareNode.IsSetNode()
                    || compareNode.IsSetLeaf()
                    || compareNode.FamilyType == FamilyType.Compare
                    || compareNode.FamilyType == FamilyType.TriggerBox
                    || compareNode.FamilyType == FamilyType.TriggerContact)
                {
                    return false;
                }
                compareNode = compareNode.Left;
            }

            // TabOperand must be in the first TAB-branch and no other branch
            compareNode = current.First;
            // The loop decides on its second step, at the son right of the first one. TAB
            // assignment is then left to Node.NeedTabAssignment, and its result is also returned
            // as "determined".
            for (; error == null && null != compareNode; compareNode = compareNode.Right)
            {
                if ((compareNode != current.First) && (compareNode == current.First.Right))
                {
                    needTabAssignment = Node.NeedTabAssignment(current);
                    return needTabAssignment;
                }
            }
            return false;
        }

        private IList<IFLDNode> UnresolvedNodesOfWires(IFLDWire wire)
        {
            IList<IFLDNode> res = new List<IFLDNode>();
            for (int wireConNo = 1; wireConNo < wire.AccessHelper.ConnectionCount; wireConNo++)
            {
                IFLDPartConnection partConnection = wire.Connections[wireConNo]?.AsPartConnection;

                foreach (IFLDNode node in m_UnresolvedNodesOfWires)
                {
                    if (node is ConnectionNode)
                    {
                        if (((ConnectionNode)node).Connection.Equals(partConnection))
                        {
                            res.Add(node);
                        }
                    }
                    else if (node is SubstituteNode)
                    {
                        if (!res.Contains(node))
                        {
                            if (((SubstituteNode)node).IsInclude(partConnection))
                            {
                                res.Add(node);
                            }
                        }
                    }
                    else if (node is OpenbranchNode)
                    {
                        if (((OpenbranchNode)node).Connection.Equals(partConnection))
                        {
                            res.Add(node);
                        }
                    }
                }
            }
            return res;
        }

        private bool PartToTree()
        {
            bool ok = true;
            IFLDPart part = Net.Parts[m_Node.PartKey];
            int iSons = part.NumberOfSons();
            m_Node.Layer = part.Layer;

            part.AccessHelper.TryGetConnection(PinNames.EN, out IFLDPartConnection con1);
            if (con1 != null)
            {
                m_Node.Visible = con1.Visible;
            }
            else
            {
                part.AccessHelper.TryGetConnection(PinNames.Enable, out IFLDPartConnection con2);
                if (con2 != null)
                {
                    m_Node.Visible = con2.Visible;
                }
            }

            if (!NetSanityCheck(part))
            {
                return false;
            }

            // save part informations into the node
            if (part is IFLDInstructionPart instruction)
            {
                if (instruction.IsLREFCall)
                {
                    if (instruction.EN.HasValue)
                    {
                        if (!instruction.EN.Value)
                        {
                            LREFCallsWithoutEN.Add(m_Node);
                        }
                    }
                }
                if (instruction.DataBlock != null)
                {
                    m_Node.SetFLDRef(instruction.DataBlock);
                    m_Node.AddFldPart(instruction.DataBlock, true);
                }
            }

            IFLDPartConnection curCon = null;
            IFLDNode newNode = null;
            IFLDPartConnection outputConn;
            if (!part.AccessHelper.TryGetLineOutConnection(out outputConn))
            {
                outputConn = null;
            }

            // The loop stops at whichever comes first, the part's son count or its connection
            // count.
            for (int sonNo = 0, i = 0; sonNo < iSons && i < part.AccessHelper.ConnectionsCount; sonNo++, i++)
            {
                curCon = part.Connections.Values[i];
                // remember the offset to compare the rest of ConnectionValues BEFORE "part.HandleOutputPin(ref i, ref curCon, outputConn);"
                i = part.HandleOutputPin(i, ref curCon, outputConn);
                m_Cur = curCon;

                // A call's FB output is converted by the call part itself, which returns the node
                // to use for the following pins.
                if (curCon.UId.Name == PinNames.FBout)
                {
                    newNode = part.AsCallPart.ToTree(m_Node, curCon, ref newNode);
                    continue;
                }

                // Trigger contacts and coils treat Operand1 like any other connection pin, not as
                // an operand.
                if (curCon.UId.Name == PinNames.Operand1
                        && !(part.GateFacade.FamilyFacade.FamilyType == FamilyType.TriggerContact || part.GateFacade.FamilyFacade.FamilyType == FamilyType.TriggerCoil))
                {
                    ok = OperandToNode();
                    if (!ok)
                    {
                        return ok;
                    }
                    continue;
                }

                if (curCon.UId.Name == PinNames.Operand2 ||
                    curCon.UId.Name == PinNames.Operand3 ||
                    curCon.UId.Name == PinNames.Output ||
                    curCon.UId.Name == PinNames.ParameterOut || // NEQ-Operator(LOout; Wickelbaustein, which is an FC without inputs) [wie Op2]
                    curCon.UId.Name == PinNames.ReturnValue) // MOVE-Operator (RET_VAL)
                {
                    ok = OperandToNode();
                    if (!ok)
                    {
                        return ok;
                    }
                    continue;
                }

                if (curCon.UId.Name == PinNames.LineIn)
                {
                    // add wire node for a wire
                    if (curCon.Wire != null && !curCon.Wire.Powerline)
                    {
                        newNode = NewConnectionNode(curCon);
                        // A wire on the input line is inserted before the node. Under an existing
                        // AND it is prepended as the first son. Otherwise a new AND is created
                        // around the node and the wire.
                        if (m_Node != null && m_Node.Parent != null)
                        {
                            if (m_Node.Parent.GateType == GateTypeInternal.A)
                            {
                                m_Node.Parent.PrependSon(newNode);
                            }
                            else
                            {
                                InsertAndForWire(newNode, m_Node);
                            }
                        }
                        else
                        {
                            InsertAndForWire(newNode, m_Node);
                        }
                        m_UnresolvedNodesOfWires.Add(newNode);
                    }
                    continue;
                }

                if (curCon.UId.Name == PinNames.CTUD_CU)
                {
                    // When an LREF CTUD has ENO disabled, and for a plain CTUD, the pin after CU
                    // is used instead of CU.
                    if (part.Gate is IFLDLREFGate)
                    {
                        if ((part.Gate as IFLDLREFGate).InnerGate.Type == GateTypeInternal.CTUD)
                        {
                            if (part.AsInstructionPart.ENO.HasValue)
                            {
                                if (!part.AsInstructionPart.ENO.Value)
                                { // don't use the LREF-CTUD ENO-connection as LineOut for tree conversion (AddANDStructuresToLOWires), instead use the inner CU-connection, which also is part.AccessHelper.TryGetLineOutConnection connection!
                                    curCon = part.Connections.Values[i + 1];
                                    m_Cur = curCon;
                                }
                            }
                        }
                    }
                    else if (part.GateFacade.GateType == GateTypeInternal.CTUD)
                    {
                        curCon = part.Connections.Values[i + 1]; // CTUD#/FB is handled differently: CU is a direct LineOut connection
                        m_Cur = curCon;
                    }
                }

                if (curCon.Wire != null)
                {
                    newNode = NewConnectionNode(curCon); // Operand  PinNames.SetBox_StartDB, PinNames.Enable, PinNames.EN
                    m_UnresolvedNodesOfWires.Add(newNode);
                }
                else
                {
                    // Connection without wire makes no sense. Create a temporary node insert it to the prevent crashes later.
                    newNode = NewNode(GateTypeInternal.Nop, FamilyType.Undef);
                }
                m_Node.AppendSon(newNode);
            }

            // The result of this copy is overwritten for trigger contacts, where only the copy
            // from the LineOut wire decides the result.
            ok = CopyDIToNode(m_Node, part);

            // Closed coils (trigger contacts) can have a source reference of the optical line in some cases. This has to be suppressed here.
            if (part.GateFacade.FamilyFacade.FamilyType == FamilyType.TriggerContact)
            {
                IFLDWire wireToConsiderForDebugInfoCopy = part.AccessHelper.GetWire(PinNames.LineOut);
                ok = CopyDIToNode(m_Node, wireToConsiderForDebugInfoCopy);
            }
            m_Node.CommentId = part.CommentId;
            return ok;
        }

        private static bool NetSanityCheck(IFLDPart p)
        {
            if (p != null &&
                p.GateFacade.FamilyFacade.FamilyType == FamilyType.OpenCoil)
            {
                GateTypeInternal gate = p.GateFacade.GateType;
                // An open coil of type RLONo or RLONc whose second pin is wired to anything but
                // the powerline cannot be turned into a tree.
                if ((gate == GateTypeInternal.RLONo || gate == GateTypeInternal.RLONc) &&
                    p.Connections.Values[1].Wire != null &&
                    !p.Connections.Values[1].Wire.Powerline)
                {
                    return false;
                }
            }
            return true;
        }

        private void InsertAndForWire(IFLDNode wireNode, IFLDNode sonNode)
        {
            IFLDNode replacementNode = GetInsertedAnd(sonNode, sonNode.IsSetBox());
            if (replacementNode.Wire != null)
            {
                replacementNode.AddFldPart(replacementNode.Wire, true);
            }
            // The replacement AND takes the son's place in the roots, so the root list keeps
            // naming the top node of that subtree.
            if (m_Roots.Contains(sonNode))
            {
                m_Roots.Add(replacementNode);
                m_Roots.Remove(sonNode);
            }
            // After Replace the AND takes the son's position. The wire node then becomes its first
            // son and the original node its second, keeping the input before the operation.
            IFLDNode tmpSonNode = sonNode;
            replacementNode.Replace(sonNode);
            replacementNode.AppendSon(wireNode);
            replacementNode.AppendSon(tmpSonNode);
        }

        // if and-node only a wire connection node is appended wire key can kept
        private IFLDNode GetInsertedAnd(IFLDNode sonNode, bool transferNegation)
        {
            // create new Node's parameters
            var newAndNode = NewNode(GateTypeInternal.A, FamilyType.Logic);
            // The inserted AND has no diagram part, so it gets a fresh UId and takes over the
            // son's wire key.
            newAndNode.PartKey = Net.NextUID();
            newAndNode.WireKey = sonNode.WireKey;

            // Only when asked, the negation moves from the son to the new AND together with its
            // debug info. The NOT part, and the wire on its output, are also moved from the son's
            // parts to the AND.
            if (transferNegation && sonNode.Negated)
            {
                newAndNode.Negated = true;
                CopyDIToNode_GetInsertedAnd_TransferNegation(newAndNode, sonNode);
                sonNode.Negated = false;

                IFLDPart negationPart = null;
                IFLDWire newWire = null;

                foreach (IFLDPart p in sonNode.FldParts.PartList)
                {
                    if (p.GateFacade.GateType == GateTypeInternal.Not)
                    {
                        negationPart = p;
                        break;
                    }
                }

                if (negationPart != null)
                {
                    sonNode.FldParts.Remove(negationPart);
                    newAndNode.AddFldPart(negationPart, true);
                    newWire = negationPart.AccessHelper.GetConnection(PinNames.LineOut).AsPartConnection.Wire;

                    if (newWire != null)
                    {
                        sonNode.FldParts.Remove(newWire);
                        newAndNode.AddFldPart(newWire, true);
                    }
                }
            }

            return newAndNode;
        }

        private bool WireToTree()
        {
            bool ok = true;
            // split connection wires below root node
            IFLDWire wire = m_Node.Wire;
            if (wire != null)
            {
                if (wire.Powerline)
                {
                    Reduce(m_Node);
                }
                else if (wire.AccessHelper.ConnectionCount > 2)
                {
                    ok = LongWireToTree(wire, out var bMovedLongWireToTree);
                }
                else
                {
                    ok = ShortWireToTree(wire);
                }
            }
            return ok;
        }

        private bool IsTabNodeSonOrderCorrect()
        {
            bool bResult = false;

            if (Root == null)
            {
                bResult = true;
            }
            else if (Root.GateType != GateTypeInternal.Tab)
            {
                bResult = true; // only TAB nodes in tree are considered
            }
            else
            {
                // iterate over whole tree in 2 paths
                List<IFLDNode> lTabNodes = new List<IFLDNode>();
                IFLDNode nTreePointer = Root;
                List<Int32> lTreePartList = new List<Int32>(); // part list of full tree in unique form

                while (null != nTreePointer)
                {
                    if (nTreePointer.GateType == GateTypeInternal.Tab)
                    {
                        lTabNodes.Add(nTreePointer);
                        // go directly to first branch node because first son list node has no wire part information
                        nTreePointer = nTreePointer.First.Right; // put internal nodes of TAB node into tree part list in the next rotation
                        continue; // don't put TAB node or ANDs at beginning of branches into list, in the case of parallel TABs -> E20307
                    }

                    // put every node in list (every node has a wire!)
                    // HERE: get first part of wire of every node? -> No first Interconnect-wire only, not the first wire of the graphical building block!
                    IFLDPart pPart = nTreePointer.FldParts.PartSelector(FldPartsVectorType.PartWire);
                    if (pPart != null)
                    {
                        lTreePartList.Add(pPart.UId);
                    }

                    // select from modeled nodes between sons
                    nTreePointer = nTreePointer.Right;
                    // At the end of a sibling chain the most recent TAB is popped and the walk
                    // goes on to that TAB's right sibling.
                    while (null == nTreePointer && 0 < lTabNodes.Count)
                    {
                        // go one level down to already converted TAB branch
                        nTreePointer = lTabNodes[lTabNodes.Count - 1];
                        lTabNodes.Remove(nTreePointer); // goes back to TAB node with nTreePointer.Right
                        // no - TAB-branches are in ascending order in the model => nTreePointer.First does no good first choice here
                        // examples: 1 [TAB1 2 5 [TAB2 2 3 4] 7]
                        //      and  2 [TAB1 2 5 [TAB2 3 2 4] 7]
                        nTreePointer = nTreePointer.Right;
                    }
                    // end of tree part list
                }

                // compare the model-oder with the tree order
                // where is any problem with before and after branch(es) if TABs not in order?
                if (lTreePartList.Count > 1)
                {
                    bResult = true;
                    for (int i = 1; i < lTreePartList.Count; i++)
                    {
                        int ii = lTreePartList[i - 1];
                        int iii = lTreePartList[i];
                        // Entries are compared only when both part UIds are at least 0. A later
                        // wire whose part list index is lower than the previous one means the tree
                        // order differs from the diagram order.
                        if (ii >= 0 && iii >= 0)
                        {
                            int r1 = Net.Parts[ii].PartIndexInNetPartsList;
                            int r2 = Net.Parts[iii].PartIndexInNetPartsList;
                            if (r1 > r2)
                            {
                                bResult = false; // at least one point of the tree list differs from the model list => order is incorrect
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With fewer than two collected parts there is nothing to compare, so the
                    // order counts as correct.
                    bResult = true; // too less and only TAB nodes in tree are considered
                }
            }
            return bResult;
        }

        private bool OperandToNode()
        {
            bool ok = true;
            // The connection's negation is XOR-ed into the node rather than assigned, so a node
            // that is already negated and reads a negated operand pin ends up not negated.
            m_Node.Negated ^= (m_Cur as IFLDPartConnection).Negated;
            m_Node.Visible = (m_Cur as IFLDPartConnection).Visible;
            IFLDWire wire = (m_Cur as IFLDPartConnection).Wire;
            if (wire != null)
            {
                // An operand wire is resolved only when it joins exactly two ends, the pin and one
                // reference. Any other count makes the operand unrepresentable, and the method
                // returns false, which stops tree building.
                if (wire.AccessHelper.ConnectionCount == 2)
                {
                    // go to the bit, byte, or word
                    IFLDReference bitReference = null;
                    // The reference may be at either end of the two-ended wire, so index 0 is
                    // tried first and index 1 is taken otherwise.
                    if (wire.Connections[0] is IFLDReference)
                    {
                        bitReference = (IFLDReference)wire.Connections[0];
                    }
                    else
                    {
                        bitReference = (IFLDReference)wire.Connections[1];
                    }

                    // Change the default elementlayer value of the m_node (bit) to the elementlayer stored in the bitReference (byte, word, or dword).
                    // The default value is bit. The elementlayer byte, word or double word must be stored within instructions in the node
                    m_Node.Layer = new Layer(bitReference.Layer.ElementLayer);

                    m_Node.AddFldPart(wire, true);
                    m_Node.AddFldPart(bitReference, true);

                    m_Node.SetFLDRef(bitReference);

                    CopyDIToNode(m_Node, bitReference);
                }
                else
                {
                    ok = false;
                }
            }
            return ok;
        }

        private IFLDNode NewConnectionNode(IFLDPartConnection con)
        {
            ConnectionNode newNode = new ConnectionNode(this)
            {
                CommentId = con.CommentId,
                Connection = con,
                Negated = con.Negated
            };
            if (newNode.Negated)
            {
                // nur eine Node-DebugInfo - den Part, der deren InputPin verwendet - dabei nehmen
                CopyDIToNode(newNode, con); // wenn die Wirereferenz Fehler in der SRef hat, so wird später der fehlerhafte "negierte" Pegelbaustein als Ursache für E800005 gezeigt
            }
            newNode.Visible = con.Visible;
            return newNode;
        }

        public IFLDNode NewNode(GateTypeInternal gateType, FamilyType familyType)
        {
            IFLDNode newNode = new Node(this)
            {
                GateType = gateType,
                Negated = (m_Cur != null && m_Cur.AsPartConnection != null && m_Cur.AsPartConnection.Negated)
            };

            return newNode;
        }

        private void Reduce(IFLDNode node)
        {
            if (null == node.Parent)
            {
                return; // only on lower level node can be eliminated
            }

            // Open-branch nodes mark branch starts and must stay in the tree.
            if (node is OpenbranchNode)
            {
                return; // open branch node cannot be reduced
            }

            // Powerline nodes are removed from A and O parents. When that leaves a single son and
            // its parent is neither negated, nor a root, nor a TAB son, that son is moved up and
            // the parent AND disappears.
            if (node.Parent.GateType == GateTypeInternal.A ||
                node.Parent.GateType == GateTypeInternal.O)
            {
                // set predecessor for OPEN BRANCH (next) node, it has an incomming edge:
                IFLDNode nextSiblingNode = node.Right;


                // delete powerline nodes in A or O nodes
                node.CutOut(); // is nextSiblingNode.Parent == null now?


                // #45665172: Use hard wire to ensure that no network label or comments are linked to the wires anymore
                if (nextSiblingNode != null
                    && nextSiblingNode.IsSingleSon()
                    && !nextSiblingNode.Parent.Negated
                    && ((nextSiblingNode.Parent.Parent == null) || (nextSiblingNode.Parent.Parent.GateType != GateTypeInternal.Tab))
                    && nextSiblingNode.Parent.Parent != null)
                {
                    // nextSiblingNode was Second or >Second in AND node, now there is only one line-in at nextSiblingNode.Parent
                    // check network for EMPTY_BOX::loLs1to2_and_BinOp_XOR_N.fld, nextSiblingNode is type==XOR, but should not get cut out or merged
                    if (nextSiblingNode.WireKey == 0) // was only set to non-null for short wire nodes "ShortWireTo(this) { WireKey = Connection.Wire.UId, GateType = GateTypeInternal.Wire - see constructor ..."
                    {
                        nextSiblingNode.WireKey = nextSiblingNode.Parent.WireKey;
                        IFLDWire newWire = null;
                        if (Net.Wires.ContainsKey(nextSiblingNode.Parent.WireKey))
                        {
                            newWire = Net.Wires[nextSiblingNode.Parent.WireKey];
                        }
                        if (newWire != null)
                        {
                            nextSiblingNode.AddFldPart(newWire, true);
                            // do not copy DI (newWire) here to prevent redundancy - otherwise it will be copied on appending the node to the parent node
                        }
                    }
                    nextSiblingNode.MoveUp(); // really cut out nextSiblingNode (one AND less)
                }
            }
            else if (!node.Negated)
            {
                // reduce to the simple case (nop):
                node.GateType = GateTypeInternal.Nop;
                node.WireKey = 0; // in C# do not change in iterator - exception!
            }
        }
        #region Methods to build the tree for the long crossing wires
        private bool LongWireToTree(IFLDWire wire, out bool bMovedLongWireToTree)
        {
            bMovedLongWireToTree = false;
            bool ok = true;
            m_Node.Layer = wire.Layer;
            // The node is re-queued before any attempt. A successful OR or TAB conversion removes
            // it again, and on bail-out it waits for a later pass.
            m_UnresolvedNodesOfWires.Add(m_Node);
            bool abortedBailOut;

            IList<IFLDNode> nodes = UnresolvedNodesOfWires(wire);

            // With fewer than two waiting nodes there is no parallel structure to build. The only
            // exception is a single node whose wire has open branches, which still goes through
            // the OR/TAB attempts.
            if (nodes.Count < 2)
            {
                // wire connects only two parts so there are no tabs or or-operations
                if (nodes.Count != 1 || nodes[0].Wire == null || nodes[0].Wire.CountOpenbranches <= 0)
                {
                    // wires with open branches are converted with the first openbranch
                    BailOut(wire, out abortedBailOut);
                    return ok;
                }
            }

            try
            {
                ok = TryOr(wire, nodes, out bMovedLongWireToTree);
            }
            catch (NodeException)
            {
                return false;
            }
            // OR is tried before TAB. TAB runs only when no OR replaced the wire, and bail-out
            // runs only when neither did.
            if (ok && !bMovedLongWireToTree)
            {
                ok = TryTab(wire, nodes, out bMovedLongWireToTree);
            }
            if (ok && !bMovedLongWireToTree)
            {
                ok = BailOut(wire, out abortedBailOut);
            }

            return ok;
        }

        private bool BailOut(IFLDWire wire, out bool abortedBailOut)
        {
            abortedBailOut = false;
            bool ok = true;
            // The bailed node is recorded once. It stays in the unresolved list (LongWireToTree
            // re-added it), so another attempt happens later.
            if (!m_Bails.Contains(m_Node))
            {
                m_Bails.Add(m_Node);
            }
            // While some unresolved nodes have not bailed, other wires are tried first, because
            // resolving them may change the structure enough for this wire to succeed.
            if (m_Bails.Count < m_UnresolvedNodesOfWires.Count)
            {
                // Try other wires first.
                abortedBailOut = true;
                return ok;
            }

            // Nothing worked. Better luck next generation.
            // Produce at least some reasonable output.
            m_UnresolvedNodesOfWires = new List<IFLDNode>();
            m_Roots = new List<IFLDNode>();
            // bails won't affect the output if the tree generation finally works (bails are kept out of the tree)

            return ok;
        }

        private bool TryTab(IFLDWire wire, IList<IFLDNode> nodes, out bool bFoundTab)
        {
            // The wire is given up for TAB unless its branch nodes use every end. Returning true
            // with bFoundTab false lets the caller go on to bail-out.
            bFoundTab = true;
            // don't try to find a TAB if the long wire cannot even fit in
            if (!FitTogether(wire, nodes))
            {
                bFoundTab = false;
                return true;
            }

            // isolate the TAB sons:
            IList<IFLDNode> tabsons = new List<IFLDNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                // serach a common parent of length 2 (a branch is converted in 2 steps):
                // walk up the parent nodes:
                while (null != nodes[i].Parent)
                {
                    nodes[i] = nodes[i].Parent;
                }
                for (int j = 0; j < tabsons.Count; j++)
                {
                    if (tabsons[j] == nodes[i])
                    {
                        bFoundTab = false;
                        return true; // a parent node has already been collected
                    }
                }
                // Open-branch tops are rebuilt as TabOpenbranch nodes, which also removes them
                // from the work list and the roots.
                tabsons.Add(ConvertOpenbranchToTabOpenbranchNode(nodes[i]));
            }

            return TabToTree(wire, nodes, tabsons);
        }

        /// <summary>
        /// Convert OpenbranchNode, which is a TabNode son, into a TabOpenbranchNode node, which contains an additional
        /// ConnectionNode with the OpenBranch-Gate after the OpenbranchNode has been removed from m_UnresolvedNodesOfWires list.
        /// The node for the OpenBranch operand, must be a seperate parent node, because AppendSon_ReplaceParents fails (NullRefExc).
        /// </summary>
        /// <param name="nextTabSon"></param>
        /// <returns>new or already unchanged node, which is tabson by type</returns>
        private IFLDNode ConvertOpenbranchToTabOpenbranchNode(IFLDNode nextTabSon)
        {
            if (nextTabSon is OpenbranchNode)
            {
                m_UnresolvedNodesOfWires.Remove(nextTabSon);
                m_Roots.Remove(nextTabSon);
                IFLDPartConnection obcon = (nextTabSon as OpenbranchNode).Connection;
                IFLDNode connToOB = NewConnectionNode(obcon);
                // The open-branch connection becomes a TabOpenbranch node, with one Wire-typed son
                // that carries the wire's key.
                connToOB.GateType = GateTypeInternal.TabOpenbranch; // <- NOP
                connToOB.AddFldPart(obcon.Wire, true);

                IFLDNode wiretotrans = NewConnectionNode(obcon);
                wiretotrans.GateType = GateTypeInternal.Wire;
                wiretotrans.WireKey = obcon.Wire.UId;
                wiretotrans.AddFldPart(obcon.Wire, true);
                connToOB.AppendSon(wiretotrans);
                nextTabSon = connToOB;
            }
            return nextTabSon;
        }

        /// <summary>
        /// Creates the TAB node for the long wire and appends the TAB sons to it.
        /// </summary>
        /// <param name="wire"></param>
        /// <param name="nodes"></param>
        /// <param name="tabsons"></param>
        /// <returns></returns>
        private bool TabToTree(IFLDWire wire, IList<IFLDNode> nodes, IList<IFLDNode> tabsons)
        {
            bool ok = true;
            m_Cur = null;
            // create the Tab-Node and both parallel branches below it:
            IFLDNode tabNode = NewNode(GateTypeInternal.Tab, FamilyType.Undef);
            tabNode.AddFldPart(wire, true);
            tabNode.WireKey = wire.UId;
            IList<IFLDNode> tabOperandNodes = new List<IFLDNode>();
            tabOperandNodes.Add(tabNode);
            m_TabOpNodesLists.Add(tabOperandNodes);

            // The first son of the TAB is the wire's source end, converted through the reference
            // or the part feeding the wire.
            m_Cur = wire.Connections[0];
            m_Node = new ConnectionNode(this);
            tabNode.AppendSon(m_Node);

            if (m_Cur is IFLDReference)
            {
                ReferenceToNode();
            }
            else
            {
                ok = PartToNode(); // this will prepend A and append Con
            }
            if (!ok)
            {
                return ok;
            }
            // Inner wire nodes of each TAB branch that belong to this wire become TAB operands and
            // are added after the TAB node in its operand list.
            foreach (IFLDNode tabson in tabsons)
            {
                TabOperandToTree(tabson, wire, tabOperandNodes);
            }

            int idxFoundRoots = 0;
            foreach (IFLDNode curOperandNode in tabsons)
            {
                if (0 < m_Roots.Count
                    && m_Roots.Contains(curOperandNode)
                    )
                {
                    // The TAB takes the root position of the last branch that was a root. Branches
                    // found nowhere keep the index at 0, and the TAB is inserted first.
                    idxFoundRoots = m_Roots.IndexOf(curOperandNode);
                }
                m_Roots.Remove(curOperandNode);
                if (curOperandNode.Gate is IFLDTabGate) // the second TAB at least
                {
                    // A branch that is itself a TAB and starts further right goes under the new
                    // TAB. One that starts further left gets the new TAB inserted around the
                    // operand inside it that refers to this wire.
                    if (tabNode.Wire.LeftPartIndex < curOperandNode.Wire.LeftPartIndex)
                    {
                        tabNode.AppendSon(curOperandNode);
                    }
                    else
                    { // this is a parallel TAB that appeared before the main TAB, we have to find the first operand-wire WITHIN the parallel TAB and put the parallel TAB in INSTEAD of it (oeffnendes parallel-TAB-"inneres"-Element)
                        IFLDNode secondOperandNodeInParallelTab = curOperandNode.First.Right;
                        while (null != secondOperandNodeInParallelTab && !secondOperandNodeInParallelTab.ContainsTabOp(tabNode.WireKey))
                        {
                            secondOperandNodeInParallelTab = secondOperandNodeInParallelTab.Right;
                        }
                        if (null != secondOperandNodeInParallelTab)
                        {
                            secondOperandNodeInParallelTab.InsertParent(tabNode);
                        }
                        else
                        { // no operand-wire inside - should not appear
                            tabNode.AppendSon(curOperandNode); // in case of one operand-wire only
                        }
                    }
                }
                else
                { // first TAB is inserted into main TAB always in this stage
                    tabNode.AppendSon(curOperandNode);
                }
            }

            if (idxFoundRoots < 0)
            {
                idxFoundRoots = m_Roots.Count;
            }
            // When the TAB already has a parent (it was inserted into an earlier TAB), that parent
            // is stored as the root instead.
            if (tabNode.Parent != null) // this TAB is encapsulated again - use top node as new root
            {
                m_Roots.Insert(idxFoundRoots, tabNode.Parent);
            }
            else
            {
                m_Roots.Insert(idxFoundRoots, tabNode);
            }

            // activate is no parent node here!
            ok = CopyDIToNode(tabNode, wire);

            return ok;
        }

        private void TabOperandToTree(IFLDNode node, IFLDWire tabWire, IList<IFLDNode> tabOperandNodes)
        {
            IEnumerable<IFLDNode> sonList = node.GetSonNodes();
            foreach (IFLDNode sonNode in sonList)
            {
                if (sonNode is ConnectionNode || sonNode is SubstituteNode)
                {
                    // Only Wire-typed nodes with this wire's key are operands. Nodes with other
                    // keys are searched further down.
                    if (sonNode.GateType == GateTypeInternal.Wire && sonNode.WireKey == tabWire.UId)
                    {
                        m_UnresolvedNodesOfWires.Remove(sonNode);
                        m_Bails.Remove(sonNode);
                        sonNode.GateType = GateTypeInternal.TabOperand;
                        tabOperandNodes.Add(sonNode);
                    }
                    else
                    {
                        TabOperandToTree(sonNode, tabWire, tabOperandNodes);
                    }
                }
                else
                {
                    TabOperandToTree(sonNode, tabWire, tabOperandNodes);
                }
            }
        }

        /// <summary>
        /// Test if a set of nodes shares a common parent, and find it so that the nodes
        /// are all connected with the parent over single or multiple contacts.
        /// </summary>
        /// <param name="wire"></param>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private bool TryOr(IFLDWire wire, IList<IFLDNode> nodes, out bool bFoundOr)
        {
            bFoundOr = false;
            bool ok = true;
            IDictionary<IFLDNode, IFLDNode> nodeToFirstOr = GetNodeToFirstOrDictionary(nodes);

            IDictionary<IFLDNode, IList<IFLDNode>> parentOrToNodes = new Dictionary<IFLDNode, IList<IFLDNode>>();
            foreach (IFLDNode node in nodes)
            {
                IFLDNode parentOr = GetParentOrNode(nodes, nodeToFirstOr, node);
                if (parentOr != null)
                {
                    IList<IFLDNode> curSonList;
                    if (!parentOrToNodes.TryGetValue(parentOr, out curSonList))
                    {
                        curSonList = new List<IFLDNode>();
                        parentOrToNodes.Add(parentOr, curSonList);
                    }
                    curSonList.Add(node);
                }
            }

            if (parentOrToNodes.Count == 0)
            {
                bFoundOr = false;
                ok = true;
                return ok;
            }

            // Collect all Operands
            IList<IFLDNode> sonList = null;

            // Iterate over ors, which are common parents for long wire nodes
            foreach (IFLDNode parentOr in parentOrToNodes.Keys)
            {
                sonList = parentOrToNodes[parentOr];
                int availSonList = sonList.Count;
                int action = 0;
                foreach (IFLDNode node in sonList)
                {
                    if (node is SubstituteNode)
                    {
                        // A substitute node stands for several wire connections, so it adds Size -
                        // 1 to the one it already counts as.
                        availSonList += (node as SubstituteNode).Size - 1;
                    }
                    if (nodeToFirstOr[node] == null)
                    {
                        action++;
                    }
                }

                // Sons that have no OR above them are subtracted. If the OR's son count then
                // equals the remaining nodes, every branch already hangs directly under this OR.
                if (parentOr.CountSons() == sonList.Count - action)
                {
                    // everything is already connected with the OR:
                    if (CheckForOr(parentOr, wire))
                    {
                        bFoundOr = true;
                        ok = OrToTree(wire, sonList, parentOr, nodeToFirstOr);
                    }
                }
                else if (availSonList == wire.AccessHelper.ConnectionCount - 1)
                {
                    // OR operator did not fit in exactly, but the number indicates that it can be split:
                    IFLDNode orNode;
                    ok = TrySplit(parentOr, sonList, out orNode);
                    if (ok && CheckForOr(orNode, wire))
                    {
                        bFoundOr = true;
                        ok = OrToTree(wire, sonList, orNode, nodeToFirstOr);
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// The long wire can be replaced by a parent OR operation, if all node are connected with this OR.
        /// This property has already been tested before calling this method.
        /// This method checks, if the OR is located in such a place, which can be reached from the long
        /// wire only by passing through exactly one node per wire without and branch!
        /// If this is actually the case, the OR operator can be added to the tree as substitute for the long wire.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="wire"></param>
        /// <returns></returns>
        private static bool CheckForOr(IFLDNode node, IFLDWire wire)
        {
            if (node == null)
            {
                return false;
            }

            foreach (IFLDNode son in node.GetSonNodes())
            {
                if (!CheckForOr(son, wire))
                {
                    return false;
                }
            }

            if (node.Gate.CanUseAsContact())
            {
                return true;
            }
            switch (node.GateType)
            {
                case GateTypeInternal.Nop:
                case GateTypeInternal.Openbranch:
                    return true;

                case GateTypeInternal.Wire:
                    return (node.WireKey == wire.UId);

                default:
                    switch (node.FamilyType)
                    {
                        case FamilyType.Undef:
                        case FamilyType.Logic:
                        case FamilyType.TriggerBox:
                            return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Tests if the parallel nodes can be composed to an OR operator to replace the
        /// long wire. This method and the creation of the OR operator are combined because
        /// the determination algorithm is based on the creation (change) of the tree.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nodes"></param>
        /// <param name="orNode"></param>
        /// <returns></returns>
        private bool TrySplit(IFLDNode node, IList<IFLDNode> nodes, out IFLDNode orNode)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            orNode = new Node(node.Tree);
            orNode.GateType = GateTypeInternal.O;

            IFLDNode nextNode = null;
            IFLDNode curNode = null;

            orNode.PartKey = node.Tree.Net.NextUID();

            for (int i = 0; i < nodes.Count; i++)
            {
                curNode = nodes[i];
                // Each branch climbs until its ancestor is a direct son of the parent, then is cut
                // out and moved under the new OR. The new OR keeps the position of the last moved
                // branch.
                while (curNode.Parent != node)
                {
                    // A root reached without meeting the parent can only be an open branch, which
                    // is dropped from the roots. Any other root means the branches do not share
                    // the parent.
                    if ((curNode.Parent == null) && m_Roots.Contains(curNode))
                    {
                        if (curNode.GateType != GateTypeInternal.Openbranch)
                        { // Convert Horizontal Line within TAB A1-<-->test<-TAB> EN100500
                            return false;
                        }
                        m_Roots.Remove(curNode);
                        break;
                    }

                    curNode = curNode.Parent;

                    // A branch that would climb through a node whose parent is an LREF gate is not
                    // split.
                    if (curNode?.Parent?.Gate is IFLDLREFGate)
                    {
                        return false; // bugfix fuer #43043528  TreeModel.determineWithoutLongWire: IllegalStateException: Input connection already has wire... TC7.fld
                    }
                    if (curNode == null)
                    {
                        return false;
                    }
                }
                nextNode = curNode.Right;
                curNode.CutOut();
                orNode.AppendSon(curNode);
            }

            // nextNode is the right neighbour of the last branch removed. The OR goes in its
            // place, or at the end when that branch was last.
            if (nextNode != null)
            {
                nextNode.InsertLeft(orNode);
            }
            else
            {
                node.AppendSon(orNode);
            }

            return orNode != null;
        }

        private static IFLDNode GetParentOrNode(IList<IFLDNode> nodes, IDictionary<IFLDNode, IFLDNode> nodeToParentOr, IFLDNode node)
        {
            IFLDNode parentOr;
            if (!nodeToParentOr.TryGetValue(node, out parentOr) || parentOr == null)
            {
                // A connection or open-branch node with no OR above it is taken to belong to the
                // OR found on both its left and right neighbours in the list. If the two sides
                // differ, the node stays unassigned.
                if (node is OpenbranchNode || node is ConnectionNode)
                {
                    // if this node has no parentOr it might contain a constant
                    // this node occupies a place in the sons list however
                    // check if this node has a valid parentOr on both sides
                    int myPos = nodes.IndexOf(node);
                    IFLDNode parentOrLeft = null;
                    for (int i = myPos - 1; i >= 0 && parentOrLeft == null; i--)
                    {
                        // This loop stops at the first neighbour that has an OR. A null entry
                        // means that neighbour also has none, so the search goes further out.
                        parentOrLeft = nodeToParentOr[nodes[i]];
                    }
                    IFLDNode parentOrRight = null;
                    for (int i = myPos + 1; i < nodes.Count && parentOrRight == null; i++)
                    {
                        parentOrRight = nodeToParentOr[nodes[i]];
                    }
                    if (parentOrLeft == parentOrRight)
                    {
                        parentOr = parentOrLeft;
                    }
                }
            }
            return parentOr;
        }

        private IDictionary<IFLDNode, IFLDNode> GetNodeToFirstOrDictionary(IList<IFLDNode> nodes)
        {
            IDictionary<IFLDNode, IFLDNode> dictionary = new Dictionary<IFLDNode, IFLDNode>();
            if (nodes != null)
            {
                foreach (IFLDNode node in nodes)
                {
                    dictionary.Add(node, FirstOr(node));
                }
            }
            return dictionary;
        }

        private IFLDNode FirstOr(IFLDNode node)
        {
            // In convert mode the walk may return a root that is itself an OR. In compile mode it
            // stops before the root, so a root OR is never returned.
            while ((ConvertTree && node != null) || (!ConvertTree && node.Parent != null))
            {
                if (node.GateType == GateTypeInternal.O)
                {
                    return node;
                }
                node = node.Parent;
            }
            return null;
        }

        /// <summary>
        /// Replace the long wire row (wire) to an orNode, where single row parts (nodes) as ORs are added
        /// and long wire below the ORs are removed
        /// </summary>
        /// <param name="longWire">nodes[0].Wire</param>
        /// <param name="nodes"></param>
        /// <param name="or"></param>
        /// <returns>
        /// true if no exception occured during BuildTree2
        /// false if are is an exception occured during BuildTree2.
        /// </returns>
        private bool OrToTree(IFLDWire longWire, IList<IFLDNode> nodes, IFLDNode or, IDictionary<IFLDNode, IFLDNode> nodeToParentOr)
        {
            bool ok = true;
            IFLDNode replacementNode = null;

            // Tests if the length of the FLD-Wire equals to the connection number of parts in the OR-branches
            bool fitsTogether = FitTogether(longWire, nodes);
            if (fitsTogether)
            {
                // it's suffcient to create a ConnectionNode
                replacementNode = NewConnectionNode(longWire.Connections[0] as IFLDPartConnection);
            }
            else
            {
                // it's necessary to create a SubstituteNode to represent an LongWire with parts which has no contact to each other
                replacementNode = new SubstituteNode(this);
                (replacementNode as SubstituteNode).SubstituteList = nodes;
            }

            // check if we have to insert additional an OR parent node to connect the new OR node on LHS to or(no AND)
            if (!OrRequiresAdditionalAndParentNode(or))
            {
                // insert the newNode beind the old node:
                or.InsertLeft(replacementNode);
            }
            else
            {
                // EN100009: use of new GetInsertedAnd
                IFLDNode newAndNode = GetInsertedAnd(or, true);
                // The wire key moves to the new AND (GetInsertedAnd copies it) and is cleared on
                // the OR, so the key is not carried by two nodes.
                or.WireKey = 0; // The LOout wireKey is used.

                or.InsertLeft(newAndNode);
                or.CutOut();

                // new AND-Verknuepfung aufbauen
                newAndNode.AppendSon(replacementNode);
                newAndNode.AppendSon(or);

                // notwendig, da die neue Abarbeitungsnode (AND-Woher-New) nachfolgend an den Root-Knoten geknotet wird
                if (ConvertTree && m_Roots.Contains(or) && !m_Roots.Contains(newAndNode))
                {
                    m_Roots.Remove(or);
                    m_Roots.Add(newAndNode);
                }
            }

            // Append the open branches inside into the tree because they fit not to the parent tree (openbranch material)
            // Remove tree relevant wires, which cross the open branch (fld code)
            // heterogene LongWire-Branches -> null == node.Parent (-branches not inserted in tree!)
            PatchTheOpenbrancheIntoTheTreeAsChildNodeOfTheOR(nodes, or, nodeToParentOr);

            // remove the organized nodes from control list of a long wire
            foreach (IFLDNode node in nodes)
            {
                // Reduce runs before the node leaves the work lists, so powerline or leftover wire
                // nodes are cut out or turned into NOPs first.
                Reduce(node);
                m_UnresolvedNodesOfWires.Remove(node);
                m_Bails.Remove(node);
            }

            if (fitsTogether)
            {
                // The wire's source end is converted at once for a connection node. A substitute
                // node goes back into the work list and is filled in when it comes up.
                m_Node = replacementNode;
                ok = LongWirePartToTree(longWire);
            }
            else
            {
                // fill in the prepared substitute node later on when this part is accessed:
                m_UnresolvedNodesOfWires.Add(replacementNode);
            }
            return ok;
        }

        // determine that an and node is needed for the or node.
        // 1. we can use the preceeding and node instead.
        // 2. we can't use the preceeding and node, but the or node has a wire key on the LHS (actually some "crossed" situations for LongWire), then we need a new and node to be able to put a optical wirekey on it.
        // 3. the or node is not a proper and node, in that case we need an and node anyway.
        private static bool OrRequiresAdditionalAndParentNode(IFLDNode or)
        {
            // A new AND parent is needed for a root OR, for an OR below a non-AND node, and for a
            // negated OR, because the negation is moved up onto the new AND.
            return (or.Parent == null) || (or.Parent.GateType != GateTypeInternal.A) || (or.Negated);
        }

        /// <summary>
        /// nodes/gruenes Wire ohne letzten Part wird waehrend des Tree-Konvertierens Waagerechter Linienzug
        /// Problem: An Parts Dazwischen fehlen dadurch die Waagerechten Linien vor oder hinter einem gruenen grossen Wire
        /// Loesung: siehe NetTs> test600500_... - unten ist der OpenBranch-Part der letzte im Wire (EN100004)
        /// </summary>
        private void PatchTheOpenbrancheIntoTheTreeAsChildNodeOfTheOR(IList<IFLDNode> nodes, IFLDNode or, IDictionary<IFLDNode, IFLDNode> nodeToParentOr)
        {
            if (or == null)
            {
                throw new ArgumentNullException(nameof(or));
            }
            // Only nodes with no OR above them and not yet under this OR are handled. ToList fixes
            // the selection, because the loop edits the nodes list.
            foreach (IFLDNode node in (from node in nodes where nodeToParentOr[node] == null && node.Parent != or select node).ToList())
            {
                IFLDNode newSibling;
                if (node is OpenbranchNode)
                {
                    newSibling = node;
                    if (m_Roots.Contains(newSibling))
                    {
                        m_Roots.Remove(newSibling);
                    }
                }
                else
                {
                    // append and-part to place the constant into this node
                    IFLDNode sonNode = node;
                    while (null != sonNode.Parent)
                    {
                        sonNode = sonNode.Parent;
                    }
                    if (m_Roots.Contains(sonNode))
                    {
                        m_Roots.Remove(sonNode);
                    }
                    // A non-open-branch node is wrapped, at its topmost ancestor, in a new
                    // open-branch node, so the branch can hang under the OR like an open branch.
                    newSibling = new OpenbranchNode(this) { GateType = GateTypeInternal.Openbranch };
                    sonNode.Parent = newSibling;
                    newSibling.AppendSon(sonNode);
                }

                // insert on the same level as the or
                if (nodes.Contains(node))
                {
                    // The wrapper takes the node's place in both lists at the same index, so
                    // neighbour order stays as it was.
                    int foundidxNodes = nodes.IndexOf(node);
                    nodes.Remove(node);
                    nodes.Insert(foundidxNodes, newSibling);
                }
                if (m_UnresolvedNodesOfWires.Contains(node))
                {
                    int foundidxUnresolvedNodesOfWires = m_UnresolvedNodesOfWires.IndexOf(node);
                    m_UnresolvedNodesOfWires.Remove(node);
                    m_UnresolvedNodesOfWires.Insert(foundidxUnresolvedNodesOfWires, newSibling);
                }

                // remove tree relevant wires, which cross the open branch
                Reduce(node);

                // append to or node (where still not done)
                newSibling.Parent = or;

                // get node before node to insert and after and node or->node->or
                IFLDNode leftSibling = nodes[nodes.IndexOf(newSibling) - 1];
                while (leftSibling.Parent != or)
                {
                    leftSibling = leftSibling.Parent;
                }
                IFLDNode irightSibling = leftSibling.Right;
                leftSibling.Right = newSibling;
                newSibling.Left = leftSibling;
                irightSibling.Left = newSibling;
                newSibling.Right = irightSibling;
            }
        }

        /// <summary>
        /// Determines if "all" the son nodes of the long wire fit together
        /// </summary>
        /// <param name="wire"></param>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private static bool FitTogether(IFLDWire wire, IList<IFLDNode> nodes)
        {
            // The count starts at 1 for the wire's source connection. Each node then adds its
            // connections, for example three plain nodes on a four-ended wire give 1 + 3 = 4,
            // which fits.
            int connSonNodesAvail = 1;
            foreach (IFLDNode node in nodes)
            {
                if (node is SubstituteNode)
                {
                    connSonNodesAvail += (node as SubstituteNode).Size;
                }
                else
                {
                    connSonNodesAvail++;
                }
            }

            return connSonNodesAvail == wire.AccessHelper.ConnectionCount;
        }

        #endregion Methods to build the tree for the long crossing wires

        #region Methods to build the tree for the short crossing wires

        private bool ShortWireToTree(IFLDWire wire)
        {
            bool ok = true;
            m_Node.Layer = wire.Layer;

            // Find out the first connection to convert
            m_Cur = wire.Connections[0];
            if (m_Cur is IFLDReference)
            {
                ReferenceToNode();
            }
            else if (m_Node.Parent != null && (m_Cur as IFLDPartConnection).Part.UId == m_Node.Parent.PartKey)
            {
                // The part already has been converted from the wire before. Take the other connection instead.
                if (wire.AccessHelper.ConnectionCount >= 2)
                {
                    // Wenn es einen kurzen Wire zur Node gibt (es sind 2): Wird trotzdem auf eventuelle ParentNodes des ConnectionNode/eines kurzen Wire-Parents geprueft!
                    m_Cur = wire.Connections[1];
                    ReferenceToNode();
                }
                else
                {
                    ok = false;
                }
            }
            else
            {
                ok = PartToNode();
            }
            return ok;
        }
        #endregion Methods to build the tree for the short crossing wires

        #region Methods to build the tree for the long crossing wires for fitting the two operator sets (reference/part)

        private bool LongWirePartToTree(IFLDWire wire)
        {
            m_Cur = wire.Connections[0];
            return PartToNode();
        }
        #endregion Methods to build the tree for the long crossing wires for fitting the two operator sets (reference/part)

        #region Methods to build the node structure for operation
        /// <summary>
        /// Converts the node to the reference destination, which becomes a contact.
        /// </summary>
        private void ReferenceToNode()
        {
            IFLDReference reference = m_Cur as IFLDReference;
            if (reference == null)
            {
                m_Node.GateType = GateTypeInternal.Nop;
                if (m_Node.WireKey == m_Cur.Wire.UId && m_Cur is INetDebugInformationProvider)
                {
                    m_Node.AddFldPart(m_Cur as INetDebugInformationProvider, true);
                    m_Node.PartKey = m_Cur.AsPartConnection.Part.UId;
                }
            }
            else
            {
                if (reference.Layer.IsLayerCode)
                {
                    m_Node.AddFldPart(m_Cur as INetDebugInformationProvider, true);
                    m_Node.SetFLDRef(reference);
                    m_Node.GateType = GateTypeInternal.Contact;

                    // Copy the byteOrLargerDI since there may be immediate access
                    // to a byte (see test keeps DebugInfo and FLD generation working in one case)
                    // All other combinations of byte or larger DI and contact do not occur
                    // at the moment and are not tested (ensured).
                    CopyDIToNode(m_Node, m_Cur as IFLDReference);
                }
                else
                {
                    m_Node.GateType = GateTypeInternal.Contact;
                    m_Node.SetFLDRef(reference);
                    m_Node.Layer = new Layer(reference.Layer.ElementLayer);
                    if (m_Node.WireKey == m_Cur.Wire.UId)
                    {
                        m_Node.AddFldPart(m_Cur as INetDebugInformationProvider, true);
                        m_Node.PartKey = reference.UId;
                    }
                }
            }
        }

        private bool PartToNode()
        {
            bool ok = true;

            var b = (m_Cur as IFLDPartConnection).Part;
            switch (b.GateFacade.GateType)
            {
                case GateTypeInternal.Contact:
                    ContactToNode();
                    break;

                case GateTypeInternal.Coil:
                    MidlineCoilToNode();
                    break;

                case GateTypeInternal.Not:
                    // After a not, there may be a crossing wire, which has to be removed
                    // by using an and.
                    IFLDWire outOfNot = b.AccessHelper.GetWire(PinNames.In);
                    b.AccessHelper.TryGetWire(PinNames.LineOut, out IFLDWire inOfNot);

                    var from = outOfNot?.Connections[0] as IFLDPartConnection;

                    var insertAnd = false;
                    // An AND is inserted whenever the NOT's input wire has more than two ends.
                    // Otherwise it is inserted only if the feeding part cannot negate its own
                    // output.
                    if (outOfNot != null && outOfNot.AccessHelper.ConnectionCount > 2 && inOfNot != null && inOfNot.AccessHelper.ConnectionCount > 2)
                    {
                        insertAnd = true;
                    }
                    else if (outOfNot != null && outOfNot.AccessHelper.ConnectionCount > 2)
                    {
                        insertAnd = true;
                    }
                    else
                    {
                        insertAnd = from == null || !from.Part.GateFacade.CanHaveNegatedOutput();
                    }
                    if (insertAnd)
                    {
                        // The NOT follows after the wire: This is not allowed
                        // in the tree. Insert an and node.
                        IFLDNode oldNodeParent = m_Node.Parent;
                        // The new AND later takes the node's place, either to the right of its
                        // left sibling or as the first son of its parent.
                        if (m_Node.Left != null)
                        {
                            oldNodeParent = m_Node.Left;
                        }

                        // The negation is set on the node and then moved onto the inserted AND by
                        // GetInsertedAnd, which clears it on the node again.
                        m_Node.Negated = true;

                        // Nur eine Node-DebugInfo - den NOT-Part der die Ausgangsverbindung schneidet (3.a+3.b in OPENB_NestedOpenBranch_NagArea.fld) abfragen und auf die encapsulierte A-Node kopieren
                        CopyDIToNode(m_Node, b);

                        // #34177026: Make part refer to the lower node (which contains the not)
                        // This avoids SourceRefs (which are there for debugging purposes)
                        // that cross the NOT connection, which is the
                        // cause for the E87004.
                        AddToListOfProcessedParts(b, m_Node);
                        IFLDNode insertNode = GetInsertedAnd(m_Node, true);
                        insertNode.AddFldPart(b, true);

                        // Add crossing wires (#33843689)
                        // The inserted And node may refer to the wire (without layer)

                        if (insertNode.WireKey != 0)
                        {
                            insertNode.AddFldPart(insertNode.Wire, true);
                        }

                        b.AccessHelper.TryGetWire(PinNames.LineOut, out IFLDWire wireToRef);
                        if (wireToRef != null)
                        {
                            if (insertNode.WireKey == 0)
                            {
                                insertNode.AddFldPart(wireToRef, true);
                            }
                            insertNode.WireKey = wireToRef.UId;
                        }
                        if (oldNodeParent == m_Node.Left)
                        {
                            oldNodeParent.InsertRight(insertNode);
                        }
                        else
                        {
                            oldNodeParent.PrependSon(insertNode);
                        }
                        m_Node.CutOut();
                        m_Node.InsertParent(insertNode);
                    }
                    else
                    {
                        // Without an AND the NOT is folded into the node by toggling its negation,
                        // so two NOTs in a row cancel out.
                        m_Node.Negated = !m_Node.Negated;
                        m_Node.AddFldPart(b, true);
                        // Part and Wire DebugInfo copied here into a current node, which is connected still to one connection only (Part: Pin inverter, Wire: Crossing wire)
                        CopyDIToNode(m_Node, b);
                        AddToListOfProcessedParts(b, m_Node);
                    }
                    // A connection node moves on to the NOT's input pin and is queued again, so
                    // the wire before the NOT is resolved next. Its parts are kept only while it
                    // is negated.
                    if (m_Node is ConnectionNode)
                    {
                        m_Node.WireKey = 0;
                        if (!m_Node.Negated)
                        {
                            m_Node.FldParts.Clear();
                        }
                        (m_Node as ConnectionNode).Connection = b.AccessHelper.GetConnection(PinNames.In);
                    }
                    m_UnresolvedNodesOfWires.Add(m_Node);
                    break;

                default:
                    ok = DefaultPartToTree(b);
                    break;
            }

            return ok;
        }

        private bool DefaultPartToTree(IFLDPart part)
        {
            SetNodeByPart(m_Node, part);

            return PartToTree();
        }

        private void ContactToNode()
        {
            var wire = m_Cur.Wire; // outgoing wire from node
            var part = (m_Cur.AsPartConnection).Part; // contact connection part member
            m_Node.AddFldPart(part, true);

            var child = NewConnectionNode(part.AccessHelper.GetConnection(PinNames.In));
            m_UnresolvedNodesOfWires.Add(child);

            m_Cur = part.AccessHelper.GetConnection(PinNames.Operand1);
            var pCon = (IFLDPartConnection)m_Cur;
            if (pCon != null && pCon.Wire != null)
            {
                m_Node.AddFldPart(pCon.Wire, true);
            }

            IFLDReference reference = (pCon.Wire.Connections[0] is IFLDReference ? pCon.Wire.Connections[0] : pCon.Wire.Connections[1]) as IFLDReference;
            if (reference != null)
            {
                m_Node.AddFldPart(reference, true);
            }

            // Under an AND the node itself becomes the contact and its input wire node is placed
            // to its left. Otherwise the node becomes a new AND with the input wire and a new
            // contact as its two sons.
            if (m_Node.Parent.GateType == GateTypeInternal.A)
            {
                // Check wenn m_Node.Parent.GateType AND/OR, dann muss auch die Abarbeitungsreihenfolge der Teilzweige mit den Parts übereinstimmen:
                // Kombination aus beiden Checks finden, z.B. ORTest1.fld (levels.fld) mit Temp-Bits-Setzung -> CheckForNestedTABsForKOP
                AddToListOfProcessedParts(part, m_Node); // Child (con) "becomes parent"
                m_Node.GateType = GateTypeInternal.Contact;
                m_Node.SetFLDRef(reference);
                m_Node.PartKey = (m_Cur as IFLDPartConnection).Part.UId;
                m_Node.Negated = (m_Cur as IFLDPartConnection).Negated;
                m_Node.InsertLeft(child);

                // we must merge the Debuginfo of our Pin into our Part here.
                // we might have a "higher" PC in the pin.
                m_Node.CommentId = part.CommentId;

                CopyDIToNode(m_Node, (m_Cur as IFLDPartConnection).Part);
            }
            else
            {
                m_Node.GateType = GateTypeInternal.A;
                m_Node.PartKey = m_Node.Tree.Net.NextUID();
                m_Node.AppendSon(child);
                IFLDNode con = NewContact(reference);

                con.CommentId = part.CommentId;

                m_Node.CommentId = wire.CommentId;

                // Append the new contact on the Right side of the And-Node:
                m_Node.AppendSon(con);

                // Es dürfen nur "konstante" Operanden durch den Part CON kopiert
                // werden, wenn hinter dem negierten Wire nur noch Open-Branch's
                // ausgewertet werden.
                CopyDIToNode_ContactToNode_ANDAndContactNodeCreated(con, m_Node);

                // The node's parts move to the new contact except the outgoing wire, which is
                // added back so only the AND keeps it.
                m_Node.FldParts.Remove(wire);
                m_Node.FldParts.MoveTo(con.FldParts);
                m_Node.AddFldPart(wire, true);
            }
            m_Cur = null;
        }

        private IFLDNode NewContact(IFLDReference op)
        {
            IFLDNode node = NewNode(GateTypeInternal.Contact, FamilyType.Contact);
            node.SetFLDRef(op);
            node.PartKey = (m_Cur as IFLDPartConnection).Part.UId;
            node.Negated = (m_Cur as IFLDPartConnection).Negated;
            IFLDPart insideNode = (m_Cur as IFLDPartConnection).Part;

            CopyDIToNode(node, insideNode);
            AddToListOfProcessedParts(insideNode, m_Node);

            return node;
        }

        private void MidlineCoilToNode()
        {
            IFLDPart p = (m_Cur as IFLDPartConnection).Part;
            IFLDNode newNode = null;
            // In convert mode a mid-line coil with no wire on its input gets no input son.
            if (!ConvertTree || p.AccessHelper.GetConnection(PinNames.In).Wire != null)
            {
                newNode = NewConnectionNode(p.AccessHelper.GetConnection(PinNames.In));
                m_UnresolvedNodesOfWires.Add(newNode);
            }

            m_Cur = p.AccessHelper.GetConnection(PinNames.Operand1);
            var ppCon = (IFLDPartConnection)m_Cur;

            // Some of the wire might be in the powerline, so take the non-powerline wire.
            var reference = (ppCon.Wire.Connections[0].AsReference != null ? ppCon.Wire.Connections[0] : ppCon.Wire.Connections[1]).AsReference;
            m_Node.GateType = GateTypeInternal.Coil;

            m_Node.SetFLDRef(reference);

            m_Node.AddFldPart(p, true);
            m_Node.AddFldPart(reference, true);
            m_Node.AddFldPart(reference.Wire, true);

            // since the reference is not set to be converted before, it is not
            // in the Tree model. Append it to make it visible for the compiler,
            // and to make sure it is processed there.

            CopyDIToNode(m_Node, p);

            m_Node.PartKey = ppCon.Part.UId;
            m_Node.Negated = ppCon.Negated;
            m_Node.Layer = new Layer(reference.Layer.ElementLayer);

            m_Node.CommentId = p.CommentId;

            if (newNode != null)
            {
                m_Node.AppendSon(newNode);
            }
            // A negated coil output needs an AND above the coil, so the negation sits on a node in
            // the chain and not on the coil.
            p.AccessHelper.TryGetConnection(PinNames.LineOut, out var boxCon);
            if (boxCon != null && boxCon.Negated)
            {
                InsertNegatedAnd(p, boxCon.Wire);
            }

            AddToListOfProcessedParts(p, m_Node);
            m_Cur = null;
        }

        /// <summary>
        ///   Inserts and AND-Node into the stream of the program wires in
        ///   case there is a negated precessor wire.
        ///   This function was refactored from LineOutToNode() where it was put in order to
        ///   keep the order of operators in KOP.
        /// </summary>
        /// <param name="p">part whose output is negated</param>
        /// <param name="outOfNot">wire at the negated output</param>
        private void InsertNegatedAnd(IFLDPart p, IFLDWire outOfNot)
        {
            // #33860387: (E87004) Inserted AND node should get the correct debug info

            IFLDNode oldNodeParent = m_Node.Parent;
            if (m_Node.Left != null)
            {
                oldNodeParent = m_Node.Left;
            }

            m_Node.Negated = true;

            // Nur eine Node-DebugInfo - die Box, welche den Eingangswire der negiert wird verwendet - dabei nehmen
            CopyDIToNode(m_Node, p);
            IFLDNode insertNode = GetInsertedAnd(m_Node, true);
            insertNode.AddFldPart(p, true);

            // *** Add crossing wires (#33843689) ***
            // The inserted And node may refer to the wire (without layer)

            if (insertNode.WireKey != 0)
            {
                insertNode.AddFldPart(insertNode.Wire, true);
            }

            if (outOfNot != null)
            {
                if (insertNode.WireKey == 0)
                {
                    insertNode.AddFldPart(outOfNot, true);
                }
                insertNode.WireKey = outOfNot.UId;
            }
            if (oldNodeParent == m_Node.Left)
            {
                oldNodeParent.InsertRight(insertNode);
            }
            else
            {
                oldNodeParent.PrependSon(insertNode);
            }
            m_Node.CutOut();
            m_Node.InsertParent(insertNode);
        }

        #endregion Methods to build the node structure for operation

        #region Methods for the Freia interface proxing with node based conversion through the top tree model structure inside this class

        /// <summary>
        /// Collect the parts of the current node-patameter(-confirmation) stream only
        /// </summary>
        /// <param name="treePartList"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private static bool CollectZIPartOrderFromTree(IFLDList<int> treePartList, IFLDNode node)
        {
            bool ok = true;

            if (node == null)
            {
                return ok;
            }
            // parallel sons not ZI-semantics relevant > ConNodes not ZI-semantics relevant
            IFLDNode sonNode = node.First;

            var preParams = new IFLDNode[0];

            // CTUD sons are collected in a fixed order that differs from the son order (the third
            // and fourth sons are swapped). It needs at least seven sons.
            if (node.GateType == GateTypeInternal.CTUD)
            {
                IFLDNode everyNode = node.First;
                IFLDNode firstNode = everyNode.Right;
                IFLDNode everyNode2 = firstNode.Right;
                IFLDNode firstNode2 = everyNode2.Right;
                IFLDNode everyNode3 = firstNode2.Right;
                IFLDNode firstNode3 = everyNode3.Right;
                IFLDNode everyNode4 = firstNode3.Right;
                preParams = new IFLDNode[] { everyNode, firstNode, everyNode3, everyNode2, firstNode2, firstNode3, everyNode4 };
                sonNode = null; // the parameters of the CTUD are collected in their own order only
            }
            foreach (var curParam in preParams)
            {
                if (ok && !CollectZIPartOrderFromTree(treePartList, curParam))
                {
                    ok = false;
                    break;
                }
            }
            // proceed the nodes
            while (null != sonNode)
            {
                IFLDNode curSonNode = sonNode;
                if (ok && !CollectZIPartOrderFromTree(treePartList, curSonNode))
                {
                    ok = false;
                    break;
                }
                sonNode = sonNode.Right; // look at all the ANDs
            }

            if (ok)
            {
                GateTypeInternal type = node.GateType;
                // Contacts, M symbols, MOVE_P, RCV_BA, SEND_BA and MultiRungRoot nodes add
                // nothing. Other nodes add their wire part and negation part, each once and only
                // when the UId is not 0.
                if (type != GateTypeInternal.Contact && type != GateTypeInternal.M_Symbol && type != GateTypeInternal.MOVE_P && type != GateTypeInternal.RCV_BA && type != GateTypeInternal.SEND_BA
                    && type != GateTypeInternal.MultiRungRoot)
                {
                    // Replace the node by the connection of the part if it has the same UId
                    // or by the wire from which may the node was generated (UID of operand or wire pin)
                    // For tree-ZI inspection, wires with 3-way connections are enough, because 4-1 connected LineOut wires are not converted in the tree
                    // The conversion of NOT-boxes will add a connection-node, so that no node with parts is added by conversion (see ToTreeM7Plus)
                    IFLDPart p = node.FldParts?.PartSelector(FldPartsVectorType.PartWire);
                    if (p != null && p.UId != 0)
                    {
                        treePartList.AddUnique(p.UId);
                    }
                    IFLDPart negp = node.FldParts?.PartSelector(FldPartsVectorType.NegationPartWire);
                    if (negp != null && negp.UId != 0)
                    {
                        treePartList.AddUnique(negp.UId);
                    }
                }
            }

            return ok;
        }
        #endregion Methods for the Freia interface proxing with node based conversion through the top tree model structure inside this class

        private int GetPartIndexInNetPartsListToSortRoots(IFLDNode node)
        {
            if (node == null || Net?.Parts == null)
            {
                return -1;
            }

            // A root with no part of its own takes the first valid index found among its sons,
            // searched depth-first. The result is -1 when there is none.
            if (node.Part != null && node.Part.PartIndexInNetPartsList >= 0)
            {
                return node.Part.PartIndexInNetPartsList;
            }
            else
            {
                foreach (IFLDNode son in node.GetSonNodes())
                {
                    int result = GetPartIndexInNetPartsListToSortRoots(son);
                    if (result >= 0)
                    {
                        return result;
                    }
                }
            }

            return -1;
        }

        #region Methods for DebugInfo copy FLD to Tree
        private ICopyDIFromNetToTree GetCopyDIFromNetToTreeInstance()
        {
            // The debug-info copier is looked up once and cached. When the net's creator does not
            // offer one, every debug-info copy does nothing and reports success.
            if (m_copyDIToNodeForTarget == null)
            {
                if (Net != null)
                {
                    IDebugInformationLangConvInsideFBD diFBD = Net.DebugUnitInformationCreator as IDebugInformationLangConvInsideFBD;
                    if (diFBD != null)
                    {
                        m_copyDIToNodeForTarget = diFBD.GetCopyDIFromNetToTreeInstance();
                    }
                }
            }
            return m_copyDIToNodeForTarget;
        }

        private bool CopyLogicChildDIToNode()
        {
            bool ok = true;
            if (GetCopyDIFromNetToTreeInstance() != null)
            {
                GetCopyDIFromNetToTreeInstance().CopyLogicChildDIToNode(this);
            }
            return ok;
        }

        private bool CopyDIToNode(IFLDNode node, IFLDWire wire, IFLDPart part, IFLDPartConnection negatedConnection, IFLDReference operand)
        {
            bool ok = true;
            if (GetCopyDIFromNetToTreeInstance() != null)
            {
                ok = GetCopyDIFromNetToTreeInstance().CopyDIToNode(node, wire, part, negatedConnection, operand);
            }
            return ok;
        }

        private bool CopyDIToNode(IFLDNode node, IFLDPart part)
        {
            bool ok = true;
            if (GetCopyDIFromNetToTreeInstance() != null)
            {
                ok = GetCopyDIFromNetToTreeInstance().CopyDIToNode(node, part);
            }
            return ok;
        }

        private bool CopyDIToNode(IFLDNode node, IFLDWire wire)
        {
            bool ok = true;
            if (GetCopyDIFromNetToTreeInstance() != null)
            {
                ok = GetCopyDIFromNetToTreeInstance().CopyDIToNode(node, wire);
            }
            return ok;
        }

        private bool CopyDIToNode_GetInsertedAnd_TransferNegation(IFLDNode and, IFLDNode sonNode)
        {
            bool ok = true;
            if (GetCopyDIFromNetToTreeInstance() != null)
            {
                GetCopyDIFromNetToTreeInstance().CopyDIToNode_GetInsertedAnd_TransferNegation(and, sonNode);
            }
            return ok;
        }

        private bool CopyDIToNode_ContactToNode_ANDAndContactNodeCreated(IFLDNode contactNode, IFLDNode andNode)
        {
            bool ok = true;
            if (GetCopyDIFromNetToTreeInstance() != null)
            {
                GetCopyDIFromNetToTreeInstance().CopyDIToNode_ContactToNode_ANDAndContactNodeCreated(contactNode, andNode);
            }
            return ok;
        }

        // Interface method
        public bool CopyDIToNode(IFLDNode node, IFLDPartConnection negatedConnection)
        {
            bool ok = true;
            if (GetCopyDIFromNetToTreeInstance() != null)
            {
                ok = GetCopyDIFromNetToTreeInstance().CopyDIToNode(node, negatedConnection);
            }
            return ok;
        }

        // Interface method
        public bool CopyDIToNode(IFLDNode node, IFLDReference reference)
        {
            bool ok = true;
            if (GetCopyDIFromNetToTreeInstance() != null)
            {
                ok = GetCopyDIFromNetToTreeInstance().CopyDIToNode(node, reference);
            }
            return ok;
        }
        #endregion Methods for DebugInfo copy FLD to Tree
    }
}
