/*
 * Base class for code that builds a ZI order of tree nodes from a network, meaning an ordered list
 * of son nodes followed by the gate's own node. It holds the tree and its net and reads parts,
 * wires, references and language through the net. For each gate type it builds that list in its
 * own way: Demux and TAB gates follow their chain of right neighbours, LREF gates are ordered by
 * the BII-sorted library parameter infos of their instruction, and other gates keep their sons
 * unchanged. Helpers map parameter names to son nodes, check that a node belongs to the known
 * tree, and swap the positions of two UIds in a list.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeImpl {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    /// <summary>
    /// Derived classes get the tree and net only through the protected properties; both are fixed
    /// at construction and are never null.
    /// </summary>
    internal abstract class ZIOrderFromTreeBase {
        private readonly IFLDTree m_Tree;
        private readonly IFLDNet m_Net;

        /// <summary>
        /// Rejects a null tree or net, so the properties and every helper that uses them can rely
        /// on both being set.
        /// </summary>
        protected ZIOrderFromTreeBase(IFLDTree tree, IFLDNet net) {
            if (tree == null) throw new ArgumentNullException("tree");
            if (net == null) throw new ArgumentNullException("net");
            m_Tree = tree;
            m_Net = net;
        }

        protected IFLDTree Tree {
            get {
                return m_Tree;
            }
        }

        protected IFLDNet Net {
            get {
                return m_Net;
            }
        }

        /// <summary>
        /// Parts, Wires and References are read from the net on each access rather than cached, so
        /// they reflect the net's current dictionaries.
        /// </summary>
        protected IFLDDictionary<int, IFLDPart> Parts {
            get {
                return Net.Parts;
            }
        }

        protected IFLDDictionary<int, IFLDWire> Wires {
            get {
                return Net.Wires;
            }
        }

        protected IFLDDictionary<int, IFLDReference> References {
            get {
                return Net.References;
            }
        }

        protected ProgrammingLanguage Language {
            get {
                return Net.Language;
            }
        }

        /// <summary>
        /// Reads the part's template parameter lists and passes the template names, template types,
        /// instance FB reference parameter names and parameter sections, as arrays, to the
        /// instruction. The instruction returns the expanded infos sorted by BII.
        /// </summary>
        protected static ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpandBIISorted(
            IFLDInstructionPart part, IInstruction instruction) {
            IList<string> templateNames;
            IList<ISplSwType> templateTypes;
            IList<string> parameterNames;
            IList<string> staticDataRefParameterNames;
            IList<string> instanceFBRefParameterNames;
            IList<int> parameterSections;
            string instanceRefParameterName;
            part.GetTemplateParameterLists(out templateNames,
                out templateTypes, out parameterNames,
                out staticDataRefParameterNames,
                out instanceFBRefParameterNames,
                out parameterSections,
                out instanceRefParameterName);
            return instruction.GetLibraryParameterInfosAfterExpandBIISorted(
                templateNames.ToArray(),
                templateTypes.ToArray(),
                instanceFBRefParameterNames.ToArray(),
                parameterSections.ToArray());
        }

        /// <summary>
        /// Gets the parameter name to son node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="parameterNameToSonNode">The parameter name to son node.</param>
        /// <param name="parameterNamesInRetOrOutSection">The parameter names in ret or out section.</param>
        /// <param name="parameterNamesNotInRetOrOutSection">The parameter names not in ret or out section.</param>
        /// <returns>If parameterNameToSonNode is initialized.</returns>
        protected bool InitSortUIdsOfSonsOfLREF(IFLDNode node,
            out IDictionary<string, IFLDNode> parameterNameToSonNode,
            out IList<string> parameterNamesInRetOrOutSection,
            out IList<string> parameterNamesNotInRetOrOutSection) {
            var res = false;
            var sons = GetUnchangedListOfSonNodesFromNode(node);
            var p = node.Part;
            var instructionPart = p != null ? p.AsInstructionPart : null;
            // Takes this branch only for an instruction part whose kind is not Sequence; a null
            // part or a Sequence part falls through to the connection-based branch.
            if (instructionPart != null && instructionPart.Kind != LREFState.Sequence) {
                // LREF80, LREF82
                IList<ILibraryParameterInfo> infosAfterExpand = instructionPart.GetLibraryParameterInfosAfterExpand() ??
                                       new ILibraryParameterInfo[] { };
                // A missing generic interface or a null result both become an empty array, so the
                // section lists below are empty rather than null.
                var infosAfterSort =
                    (instructionPart.GenericInterface != null
                        ? GetLibraryParameterInfosAfterExpandBIISorted(instructionPart,
                            instructionPart.GenericInterface)
                        : null) ??
                    new ILibraryParameterInfo[] { };
                parameterNameToSonNode = new Dictionary<string, IFLDNode>(
                    infosAfterExpand.Count);
                // par name to son node, can have less elements then infosAfterExpand
                // if that, then AND instruction created
                for (var i = 0; i < infosAfterExpand.Count; i++) {
                    // Sons are matched to parameter infos from the end of the list. Extra leading
                    // sons are left unmapped. Example: 5 sons and 3 infos map info 0, 1 and 2 to
                    // sons 2, 3 and 4. If there are fewer sons than infos, the leading infos
                    // stay unmapped.
                    var sonNodeIndex = sons.Count - (infosAfterExpand.Count -
                                                     i);
                    if (sonNodeIndex < 0) {
                        continue;
                    }
                    parameterNameToSonNode.Add(infosAfterExpand[i].Name,
                        sons[sonNodeIndex]);
                }
                // par names in Ret- or Out- section
                parameterNamesInRetOrOutSection = infosAfterSort.Where(
                        a => a.Section == Section.SECTIONNONE ||
                             a.Section == Section.SECTION_OUTPUT)
                    .Select(a => a.Name).ToList();
                // par names not in Ret- or Out- section
                parameterNamesNotInRetOrOutSection = infosAfterSort.Where(
                        a => a.Section != Section.SECTIONNONE &&
                             a.Section != Section.SECTION_OUTPUT)
                    .Select(a => a.Name).ToList();
                // Both branches set the result to true, so on every path that returns, all three
                // out parameters are assigned.
                res = true;
            }
            else { // IEC timer, counter, generic
                   // normal lref, no instruction inside
                IFLDPartConnection inParameter;
                // The line-in and line-out connections are fetched only so they can be recognised
                // by reference and skipped in the loop below.
                p.AccessHelper.TryGetLineInConnection(out inParameter);
                IFLDPartConnection outParameter;
                p.AccessHelper.TryGetLineOutConnection(out outParameter);
                var sortedConnections =
                    p.AccessHelper.GetConnections().ToList();
                // The Demux reordering changes only the section lists built next; the name-to-son
                // mapping further down is keyed by pin id and does not depend on this order.
                if (node.GateType == GateTypeInternal.Demux) {
                    // Demux: move "N" to end of list, so "N" gets value zero at the network
                    // it will be overwritten in CodeGenPlus, when real amount of outgoing wires is known.
                    // note, that list contains Ins, Outs and EN (line input and other input parameters), not ENO.
                    var parN = p.AccessHelper.GetConnection(
                        PinNames.PinDemuxNumberOfOutputs);
                    sortedConnections.Remove(parN);
                    sortedConnections.Insert(sortedConnections.Count - 1,
                        parN); // insert before EN
                }
                // par names in Ret- or Out- section
                parameterNamesInRetOrOutSection = new List<string>();
                parameterNamesNotInRetOrOutSection = new List<string>();
                // Input pins always go to the non-Ret/Out list; other pins are split by section,
                // using the same SECTION_OUTPUT or SECTIONNONE rule as the instruction branch.
                foreach (var connection in sortedConnections) {
                    if (ReferenceEquals(connection, inParameter) ||
                        ReferenceEquals(connection, outParameter)) {
                        // left or right list - not needed here
                    }
                    else {
                        if (connection.Pin.Dir == PinDirection.Input) {
                            parameterNamesNotInRetOrOutSection.Add(
                                connection.FldPin.Name);
                        }
                        else {
                            var connectionPartSection = connection.Pin.Section;
                            if (connectionPartSection ==
                                BlockInterface.DOLExternal.Section.SECTION_OUTPUT ||
                                connectionPartSection ==
                                BlockInterface.DOLExternal.Section.SECTIONNONE) {
                                parameterNamesInRetOrOutSection.Add(
                                    connection.FldPin.Name);
                            }
                            else {
                                parameterNamesNotInRetOrOutSection.Add(
                                    connection.FldPin.Name);
                            }
                        }
                    }
                }
                // par name to son node, for gate based parts even number
                // return new for convenient access
                parameterNameToSonNode = new Dictionary<string, IFLDNode>();
                // Each son is paired with the pin id at its index. A son whose id has no
                // connection on the part is left out, so the dictionary can have fewer entries
                // than there are sons.
                for (var i = 0; i < sons.Count; i++) {
                    var son = sons[i];
                    var intId = node.PinId(i);
                    IFLDPartConnection pinConnection;
                    if (p.AccessHelper.TryGetConnection(intId,
                        out pinConnection)) {
                        parameterNameToSonNode.Add(pinConnection.FldPin.Name,
                            son);
                    }
                }
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Dispatches on the gate type: Demux and TAB have dedicated orderings, LREF gates are
        /// recognised by interface in the default case, and any other gate returns its sons
        /// followed by the node itself.
        /// </summary>
        protected IList<IFLDNode> GetListOfNodesGateBasedFromNode(IFLDNode node) {
            switch (node.Gate.Type) {
                case GateTypeInternal.Demux:
                    return GetListOfNodesForDemuxGateInZIOrder(node);

                case GateTypeInternal.Tab:
                    return GetListOfNodesForTABGateInZIOrder(node);

                default:
                    if (node.Gate is IFLDLREFGate) {
                        return GetListOfNodesForLREFGateInZIOrder(node);
                    }
                    // Class, Zone
                    // ReSharper disable once RedundantAssignment
                    // ReSharper disable once UseObjectOrCollectionInitializer
                    var res = GetUnchangedListOfSonNodesFromNode(node);
                    // in EN but not in ENO!
                    res.Add(node);
                    return res;
            }
        }

        /// <summary>
        /// Order is the node's first son (structured text), then the TAB node itself, then every
        /// node reached by following Right from the structured text. If the first son is null, the
        /// list holds a null entry and the TAB node only.
        /// </summary>
        private static IList<IFLDNode> GetListOfNodesForTABGateInZIOrder(
            IFLDNode tabNode) {
            var tabList = new PEList<IFLDNode>();
            var structuredText = tabNode.First;
            tabList.Add(structuredText);
            tabList.Add(tabNode);
            IFLDNode parameter = structuredText != null
                ? structuredText.Right
                : null;
            while (parameter != null) {
                tabList.Add(parameter);
                parameter = parameter.Right;
            }
            return tabList;
        }

        /// <summary>
        /// The first four sons in the Right chain are taken as N, input, selector and rename. The
        /// result is N, input, selector, then all remaining chain elements, then rename, and last
        /// the Demux box. Example: chain N, IN, K, R, A, B gives N, IN, K, A, B, R, box. A short
        /// chain leaves null entries for the missing positions.
        /// </summary>
        private static IList<IFLDNode> GetListOfNodesForDemuxGateInZIOrder(
            IFLDNode demuxNode) {
            // ReSharper disable once RedundantAssignment
            var tabList = new PEList<IFLDNode>();
            var parN = demuxNode.First;
            var inputParameter = parN != null ? parN.Right : null;
            var selParam = inputParameter != null ? inputParameter.Right : null;
            var renameParam = selParam != null ? selParam.Right : null;
            var firstElement = renameParam != null ? renameParam.Right : null;
            var res = new List<IFLDNode> { parN, inputParameter, selParam };
            IFLDNode element = firstElement;
            while (element != null) {
                res.Add(element);
                element = element.Right;
            }
            res.Add(renameParam);
            // BOX
            res.Add(demuxNode);
            return res;
        }

        /// <summary>
        /// Returns a fresh list, so callers may add to it, as the default gate case does with the
        /// node itself, without changing the node's sons.
        /// </summary>
        private static IList<IFLDNode> GetUnchangedListOfSonNodesFromNode(IFLDNode node) {
            return node.GetSonNodes().ToList();
        }

        /// <summary>
        /// The result is built in three passes: first the EN sons, then one son per BII-sorted
        /// parameter name, then the LREF node itself as the box.
        /// </summary>
        private IList<IFLDNode> GetListOfNodesForLREFGateInZIOrder(
            IFLDNode node) {
            var res = new List<IFLDNode>();
            // LREF IECTimer, IECCounter, LREF, generic
            // code reorder backwards!
            ILibraryParameterInfo[] infosAfterSortByBII = null;
            var instructionPart = node.Part?.AsInstructionPart;
            var instruction = instructionPart?.GenericInterface;
            if (instructionPart != null && instruction != null) {
                infosAfterSortByBII = GetLibraryParameterInfosAfterExpandBIISorted(
                    instructionPart,
                    instruction);
            }
            if (infosAfterSortByBII == null) {
                // if the part was created on-the-fly assume no template parameters
                infosAfterSortByBII = new ILibraryParameterInfo[] { };
            }
            var parameterNameToSonNode = GetParameterNameToSonNode(node);
            var sons = GetUnchangedListOfSonNodesFromNode(node);
            var enNotConnectedButNeeded =
                GetIsIECStartWithoutEnEnoInAwlCompileTree(instructionPart);

            // When an EN is needed but not connected, the last son gets a null id and is treated
            // like the EN son, so it is placed in the first pass.
            for (var i = 0; i < sons.Count; i++) {
                // son from logically first to logically last one
                var id = i == (sons.Count - 1) &&
                         enNotConnectedButNeeded
                    ? (IFLDPartConnectionInternalUId)null
                    : node.PinId(i);
                if (id == null || id.Equals(PinNames.PinEnable)) {
                    // son id for EN located at the end, ordered later
                    res.Add(sons[i]);
                }
            }

            var lineOutPinName = instructionPart.AccessHelper.GetLineOutConnection().FldPin.Name; // ENO
            // ENO is skipped because the gate node stands at the end of the list, unless EN/ENO
            // are needed but not connected, in which case the ENO name is also matched to a son.
            foreach (var expectedParameterName in infosAfterSortByBII.Select(a => a.Name)) {
                if (!string.Equals(expectedParameterName, lineOutPinName, StringComparison.InvariantCultureIgnoreCase) ||
                    enNotConnectedButNeeded // ENO of AND
                    ) {
                    IFLDNode parameterSonNode;
                    // The exact name is tried first. The fallback takes the first entry whose key
                    // matches ignoring case, so with several case-only variants the dictionary's
                    // enumeration order decides.
                    if (!parameterNameToSonNode.TryGetValue(expectedParameterName, out parameterSonNode)) {
                        // name differs because of backslash or structure names. as variables don't have the 
                        // blockname in their parameter name search insensitive in the second try;
                        parameterSonNode = parameterNameToSonNode.Where(
                            a => string.Equals(a.Key,
                                expectedParameterName,
                                StringComparison.InvariantCultureIgnoreCase))?.Select(a => a.Value).FirstOrDefault();
                    }
                    // Every expected parameter must resolve to a son. A template or instruction
                    // that yields a name with no son ends the ordering with a
                    // ZIOrderFromTreeException instead of producing a partial list.
                    if (parameterSonNode == null) {
                        throw new ZIOrderFromTreeException(GetErrorMessageWhenSonNodeIsNull(instruction));
                    }
                    res.Add(parameterSonNode);
                }
            }

            res.Add(node);
            // box
            return res;
        }

        /// <summary>
        /// Builds one of three messages: a generic one when there is no instruction, one naming the
        /// instruction and its template names when any exist, and otherwise one naming only the
        /// instruction.
        /// </summary>
        private string GetErrorMessageWhenSonNodeIsNull(IInstruction instruction) {
            if (instruction == null) {
                return "Invalid Template Types found";
            }
            var instructionName = instruction.Name;
            var allowedTemplateNames =
                GetAllowedTemplateNames(instruction.TemplateParameterInfo);
            if (!string.IsNullOrEmpty(allowedTemplateNames)) {
                return "Invalid Template Types found for the instruction '" + instructionName + "'. Allowed Template Names: '" + allowedTemplateNames + "'";
            }
            return "Invalid Template Types found for the instruction '" + instructionName + "'";
        }

        /// <summary>
        /// Returns an empty string for a null or empty template list, so the caller uses the
        /// shorter message; otherwise it returns the names joined with a comma and a space.
        /// </summary>
        private string GetAllowedTemplateNames(TemplateParameter[] parameterList) {
            return parameterList == null || parameterList.Length == 0
                ? string.Empty
                : string.Join(
                    ", ",
                    parameterList.Select(tempPar => tempPar.Name).ToList());
        }

        /// <summary>
        /// Only the name-to-son dictionary is kept; the section lists computed alongside it are
        /// discarded. If the init reports failure, an empty dictionary is returned so lookups
        /// simply fail.
        /// </summary>
        private IDictionary<string, IFLDNode> GetParameterNameToSonNode(IFLDNode node) {
            IDictionary<string, IFLDNode> parameterNameToSonNode;
            IList<string> parameterNamesInRetOrOutSection;
            IList<string> parameterNamesNotInRetOrOutSection;
            if (!InitSortUIdsOfSonsOfLREF(node, out parameterNameToSonNode,
                out parameterNamesInRetOrOutSection,
                out parameterNamesNotInRetOrOutSection)) {
                return new Dictionary<string, IFLDNode>(0);
            }
            return parameterNameToSonNode;
        }

        /// <summary>
        /// True only when the tree is compiled for AWL, the inner gate is an IEC counter or timer
        /// or the instruction kind is not Sequence, and the part's EN attribute is not set to true,
        /// with a missing value counted as false.
        /// </summary>
        private bool GetIsIECStartWithoutEnEnoInAwlCompileTree(
            IFLDInstructionPart part) {
            // for AWL compiling on programming level IECTimer / IEC Counter start without EN and ENO are created in FLD, too.
            // In this context we want them in ZI order. But not in BRIVOBEX compiling context. 
            var gate = ((IFLDLREFGate)part.Gate)?.InnerGate;
            return Tree.AwlCompileTree &&
                   (gate is IFLDIECCounterGate ||
                    gate is IFLDIECTimerGate ||
                    part.AsInstructionPart?.Kind != LREFState.Sequence) &&
                   !(part.PartAttributes.EN.GetValueOrDefault());
        }

        /// <summary>
        /// Membership is checked by reference identity against the stored tree, not by equality, so
        /// a node from another tree instance is rejected even if equal.
        /// </summary>
        protected void CheckNodeBelongsToTree(IFLDNode node) {
            if (node == null) throw new ArgumentNullException("node");
            if (!ReferenceEquals(node.Tree, Tree)) {
                throw new ArgumentException("Node forwarded does not belong to the tree already known.", "node");
            }
        }

        /// <summary>
        /// Covers every LAD variant reported by IsAnyLAD, whereas IsLadClassic below matches only
        /// the plain LAD language value.
        /// </summary>
        protected bool NetworkLanguageIsAnyLadKop() {
            return Language.IsAnyLAD();
        }

        protected bool IsLadClassic() {
            return Language == ProgrammingLanguage.LAD;
        }

        /// <summary>
        /// Both overloads project the wires or references to their UIds and delegate to the integer
        /// version, so they share its rules.
        /// </summary>
        protected static void SwitchOrderOfUIds(IList<int> wireUIds, IList<IFLDWire> wiresToSwitchUIds) {
            SwitchOrderOfUIds(wireUIds, wiresToSwitchUIds.Select(a => a.UId).ToList());
        }

        protected static void SwitchOrderOfUIds(IList<int> referenceUIds, IList<IFLDReference> referencesToSwitchUIds) {
            SwitchOrderOfUIds(referenceUIds, referencesToSwitchUIds.Select(a => a.UId).ToList());
        }

        /// <summary>
        /// Only acts when exactly two UIds are given and both occur in the list; otherwise the list
        /// is left unchanged. Positions are those of the first occurrences.
        /// </summary>
        protected static void SwitchOrderOfUIds(IList<int> uIdList, IList<int> uIdsToSwitch) {
            // switches ordering according to the uId master 
            if (uIdsToSwitch.Count == 2 && uIdList.Contains(uIdsToSwitch[0]) && uIdList.Contains(uIdsToSwitch[1])) {
                // both wires are contained in current step wire list
                var indexFirstWire = uIdList.IndexOf(uIdsToSwitch[0]);
                var indexSecondWire = uIdList.IndexOf(uIdsToSwitch[1]);
                // Removing both and then inserting at the lower index first puts each UId back at
                // the other's old position. Example: [a, b, c, d] swapping b and d gives indexes 1
                // and 3, removal leaves [a, c], inserting d at 1 gives [a, d, c], and inserting b
                // at 3 gives [a, d, c, b].
                uIdList.Remove(uIdsToSwitch[0]);
                uIdList.Remove(uIdsToSwitch[1]);
                if (indexFirstWire < indexSecondWire) {
                    uIdList.Insert(indexFirstWire, uIdsToSwitch[1]);
                    uIdList.Insert(indexSecondWire, uIdsToSwitch[0]);
                }
                else {
                    uIdList.Insert(indexSecondWire, uIdsToSwitch[0]);
                    uIdList.Insert(indexFirstWire, uIdsToSwitch[1]);
                }
            }
        }
    }
}
