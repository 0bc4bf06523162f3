// Stands in for the Syncfusion control library (no registry serves it): the child nodes of a
// TreeNodeAdv. Adding and removing nodes ties them to (or frees them from) the parent and its
// TreeViewAdv, keeps the tree's node count, and lets the tree repaint and drop removed nodes from
// its selection.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvCollection : CollectionBase
    {
        readonly TreeNodeAdv m_Owner;
        TreeNodeAdv[] m_Clearing;

        public TreeNodeAdvCollection(TreeNodeAdv owner)
        {
            m_Owner = owner;
        }

        public TreeNodeAdv this[int index] => (TreeNodeAdv)List[index];

        public int Add(TreeNodeAdv node)
        {
            return List.Add(node);
        }

        public void Remove(TreeNodeAdv node)
        {
            List.Remove(node);
        }

        public int IndexOf(TreeNodeAdv node)
        {
            return List.IndexOf(node);
        }

        protected override void OnValidate(object value)
        {
            if (!(value is TreeNodeAdv node))
            {
                throw new ArgumentException("Only a TreeNodeAdv can be added.");
            }
            if (node.Parent != null && !List.Contains(node))
            {
                throw new ArgumentException("The node '" + node.Text + "' already belongs to another node; remove it there first.");
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            TreeNodeAdv node = (TreeNodeAdv)value;
            node.Parent = m_Owner;
            node.TreeView = m_Owner.TreeView;
            TreeViewAdv tree = m_Owner.TreeView;
            if (tree != null)
            {
                tree.NodeCount += 1 + node.GetNodeCount(true);
                node.MeasureAll();
                Changed(tree);
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            Removed(new[] { (TreeNodeAdv)value });
        }

        protected override void OnClear()
        {
            m_Clearing = new TreeNodeAdv[Count];
            InnerList.CopyTo(m_Clearing);
        }

        protected override void OnClearComplete()
        {
            TreeNodeAdv[] removed = m_Clearing;
            m_Clearing = null;
            Removed(removed);
        }

        void Removed(IEnumerable<TreeNodeAdv> nodes)
        {
            TreeViewAdv tree = m_Owner.TreeView;
            foreach (TreeNodeAdv node in nodes)
            {
                if (tree != null)
                {
                    tree.NodeCount -= 1 + node.GetNodeCount(true);
                    foreach (TreeNodeAdv gone in node.SelfAndDescendants())
                    {
                        tree.RemovedNode(gone);
                    }
                }
                node.Parent = null;
                node.TreeView = null;
            }
            if (tree != null)
            {
                Changed(tree);
            }
        }

        static void Changed(TreeViewAdv tree)
        {
            tree.NodesChanged();
            tree.rootMaxXChanged(tree.Root.MaxX);
        }
    }
}
