/*
 * Adapts an IFLDNet and an IFLDTree to IZIOrderDependency, so the ZI order check reads the net's
 * parts, wires and routed flag and the tree's root through one object. Part orderings come from a
 * ZIOrderFromTree that is built on first use from the tree, the net and the net's compile unit.
 * The three flags are plain settings that start with both sort options on and fixing off.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder
{
    internal class ZIOrderDependency : IZIOrderDependency
    {
        #region member

        private IFLDNet m_Net = null;
        private IFLDTree m_Tree = null;
        private IFLDZIOrderFromTree m_TreeZIOrderProvider;
        private bool m_FixZIOrderIfPossible = false;
        private bool m_SortPartsConnectedToORWire = true; 
        private bool m_SortORInTABWire = true;
        #endregion

        #region ctor
        /// <summary>
        /// Both arguments are required; because they are checked here, Net and Tree are never null
        /// afterwards.
        /// </summary>
        public ZIOrderDependency(IFLDNet net, IFLDTree tree)
        {
            if (net == null)
                throw new System.ArgumentNullException(nameof(net));
            if (tree == null)
                throw new System.ArgumentNullException(nameof(tree));

            m_Net = net;
            m_Tree = tree;
        }
        #endregion

        #region properties
        private IFLDNet Net
        {
            get
            {
                return m_Net;
            }
        }
        private IFLDTree Tree
        {
            get
            {
                return m_Tree;
            }
        }
        private IFLDZIOrderFromTree TreeZIOrderProvider
        {
            get
            {
                // Created on first access and reused afterwards, so Net.Dependency.CompileUnit is
                // read only once, at that moment.
                if (m_TreeZIOrderProvider == null)
                    m_TreeZIOrderProvider = new ZIOrderFromTree(Tree, Net, Net.Dependency.CompileUnit);
                return m_TreeZIOrderProvider;
            }
        }
        #endregion

        #region IZIOrderDependency
        public IFLDNode Root
        {
            get { return Tree?.Root; }
        }

        public IEnumerable<IFLDWire> Wires
        {
            get
            {
                return Net.Wires.Values;
            }
        }

        public IFLDDictionary<int, IFLDPart> Parts
        {
            get { return Net.Parts; }
        }

        public bool FixZIOrderIfPossible
        {
            get { return m_FixZIOrderIfPossible; }
            set { m_FixZIOrderIfPossible = value; }
        }

        public bool SortPartsConnectedToORWire
        {
            get { return m_SortPartsConnectedToORWire; }
            set { m_SortPartsConnectedToORWire = value; }
        }

        public bool SortORInTABWire
        {
            get { return m_SortORInTABWire; }
            set { m_SortORInTABWire = value; }
        }

        public bool Routed
        {
            get
            {
                // Reads and writes go straight to the net, so setting this changes the net's own
                // routed state.
                return Net.Routed;
            }

            set
            {
                Net.Routed = value;
            }
        }
        #endregion

        public IList<int> GetUIdsOfPartsInZIOrder(IFLDNode start)
        {
            // A null sequence from the provider becomes a new empty list; otherwise ToList copies
            // the UIds into a fresh list the caller may change.
            return TreeZIOrderProvider.GetUIdsOfPartsInZIOrder(start)?.ToList() ?? new List<int>(0);
        }

        public IList<int> GetUIdsOfPartsInPowerlineOrder(IFLDNode start)
        {
            // Same null-to-empty rule as the ZI order method, applied to the powerline ordering.
            return TreeZIOrderProvider.GetUIdsOfPartsInPowerlineOrder(start)?.ToList() ?? new List<int>(0);
        }
    }
}
