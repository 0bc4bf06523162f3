/*
 * Binds one start node to a tree-ordering service so callers can ask for ordered sequences of IDs,
 * parts, wires, references and nodes without passing the node each time. Each query method
 * forwards to the method of the same name on the stored service, with the stored start node as its
 * argument. The facade keeps no other state.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromNodeImpl {
    internal class ZIOrderFromNodeFacade : IFLDZIOrderFromNode {
        private IFLDNode m_Start;
        private IFLDZIOrderFromTree m_ZIOrderFromTree;
        /// <summary>
        /// Both arguments are required, and a null one throws ArgumentNullException naming that
        /// parameter. This is why the query methods can use the stored values without checking
        /// them.
        /// </summary>
        public ZIOrderFromNodeFacade(IFLDNode start, IFLDZIOrderFromTree ziOrderFromTree) {
            if (start == null) {
                throw new ArgumentNullException("start");
            }
            if (ziOrderFromTree == null) {
                throw new ArgumentNullException("ziOrderFromTree");
            }
            m_Start = start;
            m_ZIOrderFromTree = ziOrderFromTree;
        }
        /// <summary>
        /// The start node and the service are assigned only in the constructor, so every query on
        /// one instance uses the same pair.
        /// </summary>
        private IFLDNode Start { get { return m_Start; } }
        private IFLDZIOrderFromTree ZIOrderFromTree { get { return m_ZIOrderFromTree; } }
        /// <summary>
        /// The result is the sequence the service returns, passed on unchanged. Any deferred
        /// evaluation or caching comes from the service, not from here.
        /// </summary>
        public IEnumerable<int> GetAllUIdsInZIOrder() {
            return ZIOrderFromTree.GetAllUIdsInZIOrder(Start);
        }
        public IEnumerable<int> GetUIdsOfPartsInZIOrder() {
            return ZIOrderFromTree.GetUIdsOfPartsInZIOrder(Start);
        }
        public IEnumerable<IFLDPart> GetPartsInZIOrder() {
            return ZIOrderFromTree.GetPartsInZIOrder(Start);
        }
        /// <summary>
        /// Powerline order, and editor order below, are orderings separate from ZI order. The
        /// facade adds no sorting of its own.
        /// </summary>
        public IEnumerable<int> GetUIdsOfPartsInPowerlineOrder() {
            return ZIOrderFromTree.GetUIdsOfPartsInPowerlineOrder(Start);
        }
        public IEnumerable<int> GetUIdsOfWiresInZIOrder() {
            return ZIOrderFromTree.GetUIdsOfWiresInZIOrder(Start);
        }
        public IEnumerable<IFLDWire> GetWiresInZIOrder() {
            return ZIOrderFromTree.GetWiresInZIOrder(Start);
        }
        public IEnumerable<int> GetUIdsOfReferencesInZIOrder() {
            return ZIOrderFromTree.GetUIdsOfReferencesInZIOrder(Start);
        }
        public IEnumerable<IFLDReference> GetReferencesInZIOrder() {
            return ZIOrderFromTree.GetReferencesInZIOrder(Start);
        }
        public IEnumerable<int> GetUIdsOfWiresInEditorOrder() {
            return ZIOrderFromTree.GetUIdsOfWiresInEditorOrder(Start);
        }
        public IEnumerable<IFLDWire> GetWiresInEditorOrder() {
            return ZIOrderFromTree.GetWiresInEditorOrder(Start);
        }
        public IEnumerable<int> GetUIdsOfReferencesInEditorOrder() {
            return ZIOrderFromTree.GetUIdsOfReferencesInEditorOrder(Start);
        }
        public IEnumerable<IFLDReference> GetReferencesInEditorOrder() {
            return ZIOrderFromTree.GetReferencesInEditorOrder(Start);
        }
        /// <summary>
        /// This is the only method that returns nodes rather than parts, wires, references or IDs.
        /// </summary>
        public IEnumerable<IFLDNode> GetAllNodesInZIOrder() {
            return ZIOrderFromTree.GetAllNodesInZIOrder(Start);
        }
    }
}
