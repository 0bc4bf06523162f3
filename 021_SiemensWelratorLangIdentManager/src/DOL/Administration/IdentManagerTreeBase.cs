/*
 * Maintains a generic tree keyed by T, where each node holds K objects indexed by an int id. A
 * flat dictionary maps every key, and any aliases, straight to its node, so lookups never walk the
 * tree. AddObject creates or reuses nodes and can attach an object in the same call. The removal
 * methods delete emptied nodes and then check each parent in turn, unless StructureFixed is set.
 * Clear either drops every node or, when the structure is fixed, only the objects. Derived trees
 * supply GetNewKey.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    internal abstract class IdentManagerTreeBase<T, K> where T : class where K : class
    {
        /// <summary>
        /// Maps each key, including aliases added by AddNode, to its node, so one node can sit
        /// under several keys.
        /// </summary>
        private readonly IDictionary<T, IdentManagerTreeNode<T, K>> m_Nodes;

        internal IdentManagerTreeBase()
        {
            m_Nodes = new Dictionary<T, IdentManagerTreeNode<T, K>>();
            StructureFixed = false;
        }

        internal IDictionary<T, IdentManagerTreeNode<T, K>> Nodes
        {
            get { return m_Nodes; }
        }

        /// <summary>
        /// When true, emptied nodes are kept and Clear empties objects only; IdentManagerTypeTree
        /// sets it after building its hierarchy.
        /// </summary>
        internal bool StructureFixed { get; set; }

        /// <summary>
        /// An existing key wins and parentKey is then ignored; a null parent makes a new root;
        /// otherwise parentKey must already be indexed or ArgumentOutOfRangeException is thrown.
        /// The object is stored only for a nonzero id and non-null obj, so id 0 or a null obj just
        /// ensures the node exists, which AddNode relies on.
        /// </summary>
        public IdentManagerTreeNode<T, K> AddObject(T parentKey, T key, int id, K obj)
        {
            IdentManagerTreeNode<T, K> current;

            if (m_Nodes.ContainsKey(key))
            {
                current = m_Nodes[key]; 
            }
            else if (parentKey == null)
            {
                current = new IdentManagerTreeNode<T, K>(key, null, this);
                m_Nodes.Add(key, current);
            }
            else
            {
                if (m_Nodes.ContainsKey(parentKey) == false)
                    throw new ArgumentOutOfRangeException("parentKey", "not in m_Nodes");

                // The parent node creates the child; m_Nodes is not updated in this method.
                current = m_Nodes[parentKey].AddChild(key);
            }

            if (id != 0 && obj != null)
            {
                current.AddObject(id, obj);
            }

            return current;
        }

        public void RemoveObject(T key, int id)
        {
            if (m_Nodes.ContainsKey(key))
            {
                IdentManagerTreeNode<T, K> temp = m_Nodes[key];
                temp.RemoveObject(id);
                // The removal may leave the node empty, so it is checked for removal.
                CheckNode(temp);
            }
        }

        public void RemoveObject(T key, K obj)
        {
            if (m_Nodes.ContainsKey(key))
            {
                IdentManagerTreeNode<T, K> temp = m_Nodes[key];
                temp.RemoveObject(obj);
                CheckNode(temp);
            }
        }

        /// <summary>
        /// Scans all nodes in order and takes the first whose Objects holds id; an unknown id
        /// returns without change.
        /// </summary>
        public void RemoveObject(int id)
        {
            var node = Nodes.Values.FirstOrDefault(n => n.Objects.ContainsKey(id));
            if (node == null)
            {
                return;
            }

            node.RemoveObject(id);
            CheckNode(node);
        }

        /// <summary>
        /// Aliases go in with Dictionary.Add, so an alias that is already a key throws
        /// ArgumentException after the node itself was created.
        /// </summary>
        public IdentManagerTreeNode<T, K> AddNode(T parentKey, T key, params T[] aliases)
        {
            var node = AddObject(parentKey, key, 0, default(K));
            foreach (var alias in aliases)
            {
                Nodes.Add(alias, node);
            }

            return node;
        }

        public void RemoveNode(T key)
        {
            if (m_Nodes.ContainsKey(key))
            {
                RemoveNode(m_Nodes[key]);
            }
        }

        /// <summary>
        /// Renames the node and re-files it in its parent's Childs; the m_Nodes entry under oldKey
        /// is not changed here.
        /// </summary>
        public void ReplaceKey(T oldKey, T newKey)
        {
            if (m_Nodes.ContainsKey(oldKey))
            {
                IdentManagerTreeNode<T, K> node = m_Nodes[oldKey];
                T previousKey = node.Key;
                node.ReplaceKey(newKey);
                // The node is re-inserted only when its previous key was really in the parent's
                // Childs; roots have no parent entry to update.
                if (node.Parent != null && node.Parent.Childs.Remove(previousKey))
                {
                    node.Parent.Childs[node.Key] = node;
                }
            }
        }

        /// <summary>
        /// An unknown key yields a new empty list, never null.
        /// </summary>
        public IList<K> GetObjects(T key, bool deep, bool publicOnly)
        {
            IList<K> tempList = new List<K>();

            if (m_Nodes.ContainsKey(key))
            {
                tempList = m_Nodes[key].GetObjects(deep, publicOnly);
            }

            return tempList;
        }

        public IList<K> GetChildObjects(T key, bool publicOnly)
        {
            IList<K> tempList = new List<K>();

            if (m_Nodes.ContainsKey(key))
            {
                tempList = m_Nodes[key].GetChildObjects(publicOnly);
            }

            return tempList;
        }


        public void Clear()
        {
            // Fixed trees keep all nodes and aliases and only drop each node's own objects.
            if (StructureFixed)
            {
                foreach (IdentManagerTreeNode<T, K> node in Nodes.Values)
                {
                    node.RemoveOwnObjects();
                }
            }
            else
            {
                Nodes.Clear();
            }
        }

        private void CheckNode(IdentManagerTreeNode<T, K> node)
        {
            // A node is removed only when the tree is not fixed and the node has neither children
            // nor objects.
            if (StructureFixed == false && node.Childs.Count == 0 && node.Objects.Count == 0)
            {
                RemoveNode(node);
            }
        }

        /// <summary>
        /// Unindexes every descendant, detaches the node from its parent and removes its key, then
        /// re-checks the parent. Example: emptying leaf C under B under root A, where B and A hold
        /// nothing else, lets C's removal make B a candidate, and B's removal do the same for A.
        /// </summary>
        private void RemoveNode(IdentManagerTreeNode<T, K> node)
        {
            RemoveChildsRecursive(node);
            node.Childs.Clear();

            IdentManagerTreeNode<T, K> parentNode = node.Parent;
            if (parentNode != null)
            {
                parentNode.RemoveChild(node.Key);
                m_Nodes.Remove(node.Key);
                CheckNode(parentNode);
            }
            else
            {
                m_Nodes.Remove(node.Key);
            }
        }

        /// <summary>
        /// Depth-first; each level's Childs is cleared only after its loop, so the collection is
        /// never changed while it is being enumerated.
        /// </summary>
        private void RemoveChildsRecursive(IdentManagerTreeNode<T, K> node)
        {
            foreach (IdentManagerTreeNode<T, K> child in node.Childs.Values)
            {
                m_Nodes.Remove(child.Key);
                RemoveChildsRecursive(child);
            }

            node.Childs.Clear();
        }

        /// <summary>
        /// Called by derived trees to compute a node's key when its parent changes;
        /// IdentManagerTypeTree rejects every call.
        /// </summary>
        internal abstract T GetNewKey(T oldParentKey, T newParentKey, T oldKey);
    }
}
