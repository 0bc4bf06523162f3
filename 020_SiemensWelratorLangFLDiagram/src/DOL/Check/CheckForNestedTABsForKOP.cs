/*
 * Checks an FLD network for TAB wiring that the class treats as an error, in two independent ways
 * chosen by the RunCheck overload. The parameterless overload walks the network's parts and wires.
 * For each part with a qualifying boolean input, it follows that input and the part's line-in (or
 * EN for Cud, Cu and Cd gates) back through each wire's first connection. Wherever a wire has more
 * than two connections, the walked input must be that wire's last connection. The tree overload
 * instead descends an IFLDTree and, below each Tab node, checks the first child branch, the middle
 * branches and the last branch with different rules; the only state kept between calls is the
 * network given to the constructor.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BlockInterface.DOLExternal;
    using DOLPrivate.FLDInterface;
    using DOLPrivate.GateInterface;
    using IdentManager.DOLExternal.Ident;
    using NetElement;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

    /// <summary>
    /// Klasse zum Überprüfen der FLD Tabs
    /// </summary>
    internal class CheckForNestedTABsForKOP {
        /// <summary>
        /// Network inspected by the parameterless RunCheck; set once by the constructor, which
        /// rejects null.
        /// </summary>
        private readonly IFLDNet m_Net;

        /// <summary>
        /// Constructor
        /// </summary>
        internal CheckForNestedTABsForKOP(IFLDNet net) {
            if(net == null) {
                throw new ArgumentNullException(nameof(net));
            }

            m_Net = net;
        }

        /// <summary>
        /// Gets the net
        /// </summary>
        private IFLDNet Net {
            get {
                return m_Net;
            }
        }

        /// <summary>
        /// Returns true when some part's input chain breaks the last-connection rule. A network
        /// without any wire of more than two connections is reported error-free without looking at
        /// any part. Parts already walked in an earlier successful chain are not used as starting
        /// points, and neither are logic gates; a part is only a start point if it has at least one
        /// qualifying boolean input.
        /// </summary>
        private bool HasMoreThanAnOperandAtBooleanInputParamThatsNotConnectedToLastConnectionOfTAB() {
            bool hasError = false;

            if(GetTabsFromWires(Net.Wires.Values).Count > 0) {
                List<IFLDPart> visitedElements = new List<IFLDPart>();
                IList<IFLDPart> alwaysLastConnectionOfTAB = new List<IFLDPart>();

                foreach(IFLDPart parts in Net.Parts.Values) {
                    if(!visitedElements.Contains(parts) && !IsBooleanLogicGate(parts)) {
                        IList<IFLDPartConnection> inputConnectionsToCheck = GetConnectionsWithMoreThanASingleOperandOnBooleanInputParameter(parts);

                        if(inputConnectionsToCheck.Count > 0) {
                            // Appends the line-in (or EN) connection to the same list, so the walk
                            // below checks the qualifying boolean inputs and the part's main input
                            // together.
                            AddInputConnectionsToCheck(parts, inputConnectionsToCheck);

                            // The caller's alwaysLastConnectionOfTAB is passed first, so it
                            // receives every part the walk steps through. visitedElements is
                            // passed second, so the walk stops with success at any part already in
                            // it.
                            if(IsAlwaysConnectedToLastConnectionOfTAB(alwaysLastConnectionOfTAB, visitedElements, parts, inputConnectionsToCheck)) {
                                // On success the collected parts become visited, so the outer loop
                                // starts no new walk from them; after a failure the list is not
                                // cleared, so its parts are carried into the next successful walk.
                                visitedElements.AddRange(alwaysLastConnectionOfTAB);
                                alwaysLastConnectionOfTAB.Clear();
                            }
                            else {
                                hasError = true;
                            }
                        }
                    }
                }
            }

            return hasError;
        }

        /// <summary>
        /// Collects wires with more than two connections; the caller only uses the count, e.g. a
        /// wire joining three pins qualifies while a plain two-pin wire does not.
        /// </summary>
        private static IList<IFLDWire> GetTabsFromWires(IEnumerable<IFLDWire> wires) {
            IList<IFLDWire> tabs = new List<IFLDWire>();

            foreach(IFLDWire wire in wires) {
                if(wire.AccessHelper.ConnectionCount > 2) {
                    tabs.Add(wire);
                }
            }

            return tabs;
        }

        /// <summary>
        /// Checks if part is a boolean logic node
        /// </summary>
        /// <param name="part">Part to check</param>
        /// <returns>True if node represents a boolean logic node otherwise false</returns>
        private static bool IsBooleanLogicGate(IFLDPart part) {
            return part != null
                   && part.Gate is IFLDLogicGate;
        }

        /// <summary>
        /// Recursion step for one upstream part: returns true (no violation) for a null part or one
        /// already in the second list. Otherwise it gathers that part's line-in or EN connections
        /// and checks them with the four-argument overload.
        /// </summary>
        private bool IsAlwaysConnectedToLastConnectionOfTAB(IList<IFLDPart> visitedElements, IList<IFLDPart> alwaysLastConnectionOfTAB, IFLDPart checkPart) {
            bool hasError = true;

            // if part is null or checkPart is already in alwaysLastConnectionOfTAB list, return true
            if(checkPart != null && !alwaysLastConnectionOfTAB.Contains(checkPart)) {
                IList<IFLDPartConnection> inputConnectionsToCheck = new List<IFLDPartConnection>();

                AddInputConnectionsToCheck(checkPart, inputConnectionsToCheck);

                hasError = IsAlwaysConnectedToLastConnectionOfTAB(visitedElements, alwaysLastConnectionOfTAB, checkPart, inputConnectionsToCheck);
            }

            return hasError;
        }

        /// <summary>
        /// Expects a non-null checkPart, since its GateFacade is read without a check. For Cud, Cu
        /// and Cd gates every connection named EN is added; for every other gate only the line-in
        /// connection is added, and nothing when the part has none.
        /// </summary>
        private static void AddInputConnectionsToCheck(IFLDPart checkPart, ICollection<IFLDPartConnection> inputConsToCheck) {
            switch(checkPart.GateFacade.GateType) {
                case GateTypeInternal.Cud:
                case GateTypeInternal.Cu:
                case GateTypeInternal.Cd:
                    foreach(IFLDPartConnection cCon in checkPart.AccessHelper.GetConnections()) {
                        // Only the enable input should be checked for welrator counter instructions.
                        if(cCon.UId.Name == PinNames.EN) {
                            inputConsToCheck.Add(cCon);
                        }
                    }

                    break;

                default:
                    IFLDPartConnection lineInConnection = GetLineInConnection(checkPart);
                    if(lineInConnection != null) {
                        inputConsToCheck.Add(lineInConnection);
                    }

                    break;
            }
        }

        /// <summary>
        /// Returns true when no input in the list breaks the rule, which includes an empty list,
        /// and false at the first one that does; null connections and unwired inputs are skipped.
        /// Each passing input continues the walk at the part on its wire's first connection, so the
        /// result depends on the whole upstream chain.
        /// </summary>
        private bool IsAlwaysConnectedToLastConnectionOfTAB(IList<IFLDPart> visitedElements, IList<IFLDPart> alwaysLastConnectionOfTAB, IFLDPart checkPart, ICollection<IFLDPartConnection> inputConnectionsToCheck) {
            bool hasError = true;

            // if conToCheck contains 0 connections, return true
            if(inputConnectionsToCheck.Count > 0) {
                foreach(IFLDPartConnection inputConnectionToCheck in inputConnectionsToCheck) {
                    if(inputConnectionToCheck != null) {
                        IFLDWire checkWire = inputConnectionToCheck.Wire;

                        if(checkWire != null) {
                            // A wire with more than two connections is only accepted when this
                            // input is its last connection; e.g. for connections [A, B, C] an
                            // input at B gives false, while one at C continues to A.
                            if(checkWire.AccessHelper.ConnectionCount > 2 && checkWire.Connections.Last() != inputConnectionToCheck) {
                                hasError = false;
                                break;
                            }

                            // A wire with fewer than two connections ends the whole check with
                            // true, leaving any remaining inputs in the list unchecked.
                            if(checkWire.AccessHelper.ConnectionCount < 2) {
                                hasError = true;
                                break;
                            }

                            IFLDWireConnection nextFldConnection = checkWire.Connections[0];

                            // A reference at the wire's first connection ends this input's branch
                            // successfully, and the loop moves on to the next input.
                            if(nextFldConnection is IFLDReference) {
                                hasError = true;
                            }
                            else if(nextFldConnection is IFLDPartConnection nextPartConnection) {
                                IFLDPart nextPart = nextPartConnection.Part;
                                // checkPart goes into the first list, which the caller moves into
                                // its visited set after a successful walk; it is added once per
                                // wire followed, so it can appear more than once.
                                visitedElements.Add(checkPart);

                                if(!IsAlwaysConnectedToLastConnectionOfTAB(visitedElements, alwaysLastConnectionOfTAB, nextPart)) {
                                    hasError = false;
                                    break;
                                }
                            }
                            else {
                                // A wire connection that is neither a reference nor a part
                                // connection raises an exception instead of yielding either
                                // result.
                                throw new NotImplementedException("unknown IConnection type");
                            }
                        }
                    }
                }
            }

            return hasError;
        }

        /// <summary>
        /// A null part yields null instead of calling into its access helper.
        /// </summary>
        private static IFLDPartConnection GetLineInConnection(IFLDPart part) {
            IFLDPartConnection lineInCon = null;

            if(part != null) {
                lineInCon = part.AccessHelper.GetLineInConnection();
            }

            return lineInCon;
        }

        /// <summary>
        /// Turns the try-pattern into a null result when the part has no line-out; unlike
        /// GetLineInConnection it expects a non-null part.
        /// </summary>
        private static IFLDPartConnection GetLineOutConnectionOrNull(IFLDPart part) {
            if(!part.AccessHelper.TryGetLineOutConnection(out IFLDPartConnection lineOutCon)) {
                lineOutCon = null;
            }

            return lineOutCon;
        }

        /// <summary>
        /// Returns the part's connections, other than line-in and line-out, that count as boolean
        /// inputs and whose wire either has more than two connections, links exactly two part
        /// connections, or holds exactly one reference while the pin is negated. A null part gives
        /// an empty list. What counts as a boolean input depends on the part kind: instruction
        /// parts need a library parameter in the INPUT section, and call parts need their numbered
        /// pin to map to an INPUT parameter of the called block. Other parts need an IN or INOUT
        /// pin of type class BOOL.
        /// </summary>
        private static IList<IFLDPartConnection> GetConnectionsWithMoreThanASingleOperandOnBooleanInputParameter(IFLDPart part) {
            IList<IFLDPartConnection> connections = new List<IFLDPartConnection>();

            if(part != null) {
                IFLDPartConnection lineInCon = GetLineInConnection(part);
                IFLDPartConnection lineOutCon = GetLineOutConnectionOrNull(part);

                foreach(IFLDPartConnection partConnection in part.AccessHelper.GetConnections()) {
                    if(partConnection != lineInCon &&
                       partConnection != lineOutCon) {
                        bool isBooleanParameter = false;

                        if(part is IFLDInstructionPart) {
                            if(partConnection.Pin.LibParameter != null &&
                               partConnection.Pin.Section == Section.INPUT) {
                                isBooleanParameter = true;
                            }
                        }
                        else if(part is IFLDCallPart) {
                            if(partConnection.UId.PinNumber.HasValue) {
                                IBlockInterfaceInfo callingBlockIF = part.AsCallPart.BlockIF;

                                // Pin numbers are 1-based: pin number 3 reads
                                // BlockParameterInfos[2], and pin numbers above the parameter
                                // count are rejected before indexing.
                                if(callingBlockIF != null &&
                                   callingBlockIF.BlockParameterInfos != null &&
                                   partConnection.UId.PinNumber.Value <= callingBlockIF.BlockParameterInfos.Count &&
                                   callingBlockIF.BlockParameterInfos[((NumberedPinID)partConnection.UId).PinNumber.Value - 1].Section == Section.INPUT) {
                                    isBooleanParameter = true;
                                }
                            }
                        }
                        else {
                            if(partConnection.Pin.Dir == PinDirection.IN ||
                               partConnection.Pin.Dir == PinDirection.INOUT) {
                                isBooleanParameter = partConnection.Type.TypeClass == Types.DOLExternal.TypeSystem.TypeClass.BOOL;
                            }
                        }

                        if(isBooleanParameter &&
                           partConnection.Wire != null) {
                            IFLDWire connectedWire = partConnection.Wire;
                            if(connectedWire.AccessHelper.ConnectionCount > 2) {
                                connections.Add(partConnection);
                            }
                            else if(connectedWire.AccessHelper.GetPartConnections().Count() == 2) {
                                connections.Add(partConnection);
                            }
                            else if(connectedWire.AccessHelper.GetReferences().Count() == 1 && partConnection.Negated) {
                                connections.Add(partConnection);
                            }
                        }
                    }
                }
            }

            return connections;
        }

        /// <summary>
        /// Searches the tree depth-first for Tab nodes and checks each one with the Tab rules,
        /// stopping at the first son that reports an error. Nodes below a Tab are not searched
        /// again by this method, and a null root gives false.
        /// </summary>
        private bool CheckNodeForRootNode(IFLDNode root) {
            bool hasError = false;

            if(root != null) {
                if(root.GateType == GateTypeInternal.Tab) {
                    hasError = CheckNodeForTABNode(root);
                }
                else {
                    foreach(IFLDNode son in root.GetSonNodes()) {
                        if(CheckNodeForRootNode(son)) {
                            hasError = true;
                            break;
                        }
                    }
                }
            }

            return hasError;
        }

        private bool CheckNodeForTABNode(IFLDNode root) {
            bool hasError = false;
            IFLDNode first = root.First;

            if(first != null) {
                // An error in the input branch is kept, since the loop below can only set errors
                // and never clear one.
                hasError = CheckNodeForTABInputNode(first);
            }

            for(IFLDNode tabChild = first?.Right; tabChild != null; tabChild = tabChild.Right) {
                if(tabChild.Right == null) {
                    if(CheckNodeForTABOutputLastNode(tabChild)) {
                        hasError = true;
                        break;
                    }
                }
                else {
                    if(CheckNodeForTABOutputNotLastNode(tabChild)) {
                        hasError = true;
                        break;
                    }
                }
            }

            return hasError;
        }

        /// <summary>
        /// A nested Tab in the input branch is checked with the full Tab rules, and its sons are
        /// still searched afterwards, so a nested Tab's children are visited both ways. Returns
        /// true when any nested Tab fails.
        /// </summary>
        private bool CheckNodeForTABInputNode(IFLDNode tabInputNode) {
            bool hasError = false;

            if(tabInputNode != null) {
                if(tabInputNode.GateType == GateTypeInternal.Tab) {
                    hasError = CheckNodeForTABNode(tabInputNode);
                }

                foreach(IFLDNode son in tabInputNode.GetSonNodes()) {
                    if(CheckNodeForTABInputNode(son)) {
                        hasError = true;
                        break;
                    }
                }
            }

            return hasError;
        }

        /// <summary>
        /// Same traversal as the input-branch check, applied to the last output branch of a Tab.
        /// </summary>
        private bool CheckNodeForTABOutputLastNode(IFLDNode tabOutputLastNode) {
            bool hasError = false;

            if(tabOutputLastNode != null) {
                if(tabOutputLastNode.GateType == GateTypeInternal.Tab) {
                    hasError = CheckNodeForTABNode(tabOutputLastNode);
                }

                foreach(IFLDNode son in tabOutputLastNode.GetSonNodes()) {
                    if(CheckNodeForTABOutputLastNode(son)) {
                        hasError = true;
                        break;
                    }
                }
            }

            return hasError;
        }

        /// <summary>
        /// Non-last output branches are checked more strictly: a node fails when any of its boolean
        /// inputs is not a plain contact, and nested Tab nodes get no Tab-specific handling here. A
        /// node passes only when it and all its sons pass.
        /// </summary>
        private static bool CheckNodeForTABOutputNotLastNode(IFLDNode tabOutputNotLastNode) {
            bool hasError = false;

            if(tabOutputNotLastNode != null) {
                if(IsPartWithNegatedBooleanInputParameter(tabOutputNotLastNode)) {
                    hasError = true;
                }
                else {
                    foreach(IFLDNode son in tabOutputNotLastNode.GetSonNodes()) {
                        if(CheckNodeForTABOutputNotLastNode(son)) {
                            hasError = true;
                            break;
                        }
                    }
                }
            }

            return hasError;
        }

        /// <summary>
        /// Collects the node's input children by skipping the leading children for each listed gate
        /// type. It then returns true if any of them is neither a Nop nor a non-negated Contact;
        /// gate types not listed collect nothing and give false.
        /// </summary>
        private static bool IsPartWithNegatedBooleanInputParameter(IFLDNode node) {
            bool hasError = false;
            IList<IFLDNode> inputNodes = new List<IFLDNode>();

            if(node != null) {
                switch(node.GateType) {
                    case GateTypeInternal.Cud:
                    case GateTypeInternal.Cu:
                    case GateTypeInternal.Cd:
                        if(node.First != null) {
                            IFLDNode cNodeInputs = node.First;

                            // Cud skips only the first child, Cu and Cd skip the first two; every
                            // later child in the chain is treated as an input.
                            IFLDNode inputNode = (node.GateType == GateTypeInternal.Cud) ?
                                                 cNodeInputs.Right : // S_CUD
                                                 cNodeInputs.Right.Right; // S_CD, S_CU

                            while(inputNode != null) {
                                inputNodes.Add(inputNode);
                                inputNode = inputNode.Right;
                            }
                        }

                        break;

                    case GateTypeInternal.CTU:
                    case GateTypeInternal.CTD:
                    case GateTypeInternal.CTUD:
                        if(node.First != null) {
                            IFLDNode cNodeFirst = node.First;

                            // CTU and CTD skip the first two children, CTUD only the first.
                            IFLDNode inputNode = (node.GateType == GateTypeInternal.CTU || node.GateType == GateTypeInternal.CTD) ?
                                                 cNodeFirst.Right.Right :
                                                 cNodeFirst.Right;

                            while(inputNode != null) {
                                inputNodes.Add(inputNode);
                                inputNode = inputNode.Right;
                            }
                        }

                        break;

                    case GateTypeInternal.Sr:
                    case GateTypeInternal.Rs:
                    case GateTypeInternal.Sp:
                    case GateTypeInternal.Se:
                    case GateTypeInternal.Sd:
                    case GateTypeInternal.Ss:
                    case GateTypeInternal.Sf:
                    case GateTypeInternal.Sel:
                    case GateTypeInternal.TP:
                    case GateTypeInternal.TON:
                    case GateTypeInternal.TOF:
                    case GateTypeInternal.TONR:
                    case GateTypeInternal.PolymorphicCallBoxGate:
                    case GateTypeInternal.PolymorphicNoENOCallBoxGate:
                        if(node.First != null) {
                            // These gate types skip only the first child.
                            IFLDNode inputNode = node.First.Right;

                            while(inputNode != null) {
                                inputNodes.Add(inputNode);
                                inputNode = inputNode.Right;
                            }
                        }

                        break;

                    case GateTypeInternal.CallBox:
                        // A call box skips two leading children when BlockIfIsFcOrSFc returns true
                        // and three otherwise; e.g. in the second case the fourth child is the
                        // first input. If the chain is shorter than that, no inputs are collected.
                        int flasFlagsAndEno = node.PartAttributes.BlockIfIsFcOrSFc() ? 2 : 3;
                        IFLDNode callBoxNodeFirst = node.First;

                        for(int i = 0; i < flasFlagsAndEno && callBoxNodeFirst != null; i++, callBoxNodeFirst = callBoxNodeFirst?.Right) {
                        }

                        IFLDNode inputNode2 = callBoxNodeFirst;

                        while(inputNode2 != null) {
                            inputNodes.Add(inputNode2);
                            inputNode2 = inputNode2.Right;
                        }

                        break;
                }

                foreach(IFLDNode inputNode in inputNodes) {
                    if(inputNode != null &&
                       inputNode.GateType != GateTypeInternal.Nop) {
                        // Only Nop nodes and non-negated Contact gates pass; any other gate, such
                        // as a box or a negated contact, makes the part fail.
                        if(inputNode.Gate.Type == GateTypeInternal.Contact) {
                            if(inputNode.Negated) {
                                hasError = true;
                                break;
                            }
                        }
                        else {
                            hasError = true;
                            break;
                        }
                    }
                }
            }

            return hasError;
        }

        /// <summary>
        /// Function to check if networks TABs are nested.
        /// </summary>
        /// <returns>True, if nested tabs exists otherwise, false</returns>
        public bool RunCheck() {
            // Network-wide check using the part and wire walk; true means a violation was found.
            return HasMoreThanAnOperandAtBooleanInputParamThatsNotConnectedToLastConnectionOfTAB();
        }

        /// <summary>
        /// Function to check if specific LineTree TABs are nested. 
        /// </summary>
        /// <param name="tree">Tree which should be checked</param>
        /// <returns>True, if nested tabs exists otherwise, false</returns>
        public bool RunCheck(IFLDTree tree) {
            // A null tree is reported as having no error.
            bool hasError = false;

            if(tree != null) {
                hasError = CheckNodeForRootNode(tree.Root);
            }

            return hasError;
        }
    }
}
