/*
 * A node of a keyed tree: each node has a key of type T, a map of child nodes keyed by T, and its
 * own objects of type K keyed by int ids. The node keeps the owning tree's flat Nodes map in step
 * with its own changes: it adds an entry when a child is created, removes one when a child is
 * dropped, and re-registers the node when its key is replaced. A node is public when its parent is
 * public or it has no parent, until MarkPrivate is called. The queries walk the subtree
 * recursively, and when publicOnly is set they stop at the first node that is not public.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
	internal class IdentManagerTreeNode<T, K> 
		where T : class 
		where K : class
	{
        public bool IsPublic { get; private set; }

		private readonly IDictionary<T, IdentManagerTreeNode<T, K>> m_ChildNodes;
		private readonly IDictionary<int, K> m_Objects;
		private readonly IdentManagerTreeBase<T, K> m_Tree;

		public IdentManagerTreeNode(T key, IdentManagerTreeNode<T, K> parent, IdentManagerTreeBase<T, K> tree)
		{
			Key = key;
			Parent = parent;
			m_Tree = tree;
			m_ChildNodes = new Dictionary<T, IdentManagerTreeNode<T, K>>();
			m_Objects = new Dictionary<int, K>();

            // The flag is copied once at creation, so marking an ancestor private later leaves the
            // descendants' flags unchanged. publicOnly queries still skip those descendants,
            // because the recursion stops at the private ancestor.
            IsPublic = (parent == null) || parent.IsPublic;
		}
        
        public T Key { get; private set; }

		public IdentManagerTreeNode<T, K> Parent { get; }

		public IDictionary<int, K> Objects 
        {
            get { return m_Objects; }
        }

        public IDictionary<T, IdentManagerTreeNode<T, K>> Childs
        {
            get { return m_ChildNodes; }
        }

        public void MarkPrivate()
        {
            IsPublic = false;
        }

		public IdentManagerTreeNode<T, K> AddChild(T key)
		{
			IdentManagerTreeNode<T, K> child;
			// A key that is already a child returns the existing node and leaves the tree's map
			// alone, so repeated AddChild calls with the same key create only one node.
			if (!m_ChildNodes.ContainsKey(key))
			{
				child = new IdentManagerTreeNode<T, K>(key, this, m_Tree);
				m_ChildNodes.Add(key, child);
				m_Tree.Nodes.Add(key, child);
			}
			else
			{
				child = m_ChildNodes[key];
			}

			return child;
		}

		public void RemoveChild(T key)
		{
			if (m_ChildNodes.ContainsKey(key))
			{
				m_ChildNodes.Remove(key);
				m_Tree.Nodes.Remove(key);
			}
		}

		public void AddObject(int id, K obj)
		{
			// A duplicate id keeps the object stored first and ignores the new one.
			if (!m_Objects.ContainsKey(id))
			{
				m_Objects.Add(id, obj);
			}
		}

		public void RemoveObject(int id)
		{
			if (m_Objects.ContainsKey(id))
			{
				m_Objects.Remove(id);
			}
		}

		public void RemoveObject(K obj)
		{
			// Id 0 also serves as the not-found marker, so this overload removes nothing for an
			// object stored under id 0. Only the first entry whose value Equals obj is removed.
			int refId = 0;
			foreach (var kvp in m_Objects)
			{
                if (kvp.Value.Equals(obj))
				{
					refId = kvp.Key;
					break;
				}
			}

			if (refId != 0)
			{
				m_Objects.Remove(refId);
			}
		}

		public void RemoveOwnObjects()
		{
			m_Objects.Clear();
		}

		/// <summary>
		/// Renames the whole subtree: this node is re-registered in the tree's map, and then each
		/// child gets a key computed by the tree from the old key, the new key and the child's key.
		/// Each child recurses in the same way and is rekeyed in this node's child map.
		/// </summary>
		public void ReplaceKey(T newKey)
		{
			var oldKey = Key;
			m_Tree.Nodes.Remove(Key);
			Key = newKey;
			m_Tree.Nodes.Add(Key, this);

			// The child nodes are copied into a list because the loop removes and adds entries in
			// m_ChildNodes, and that would invalidate an enumerator over the dictionary.
			var childNodes = new List<IdentManagerTreeNode<T, K>>(m_ChildNodes.Values);
			foreach (var childNode in childNodes)
			{
				var oldChildNodeKey = childNode.Key;
				var newChildNodeKey = m_Tree.GetNewKey(oldKey, newKey, childNode.Key);
				childNode.ReplaceKey(newChildNodeKey);
				m_ChildNodes.Remove(oldChildNodeKey);
				m_ChildNodes.Add(newChildNodeKey, childNode);
			}
		}

		public IList<K> GetObjects(bool deep, bool publicOnly)
        {
            var resultList = new List<K>();

            // A private node returns nothing, including its descendants. For example, if a public
            // root has a private child holding 3 objects, GetObjects(true, true) on the root
            // returns only the root's own objects.
            if (publicOnly && (!IsPublic))
            {
                return resultList;
            }

            resultList.AddRange(m_Objects.Values);

			if (deep)
			{
				foreach (var child in Childs.Values)
				{
                    resultList.AddRange(child.GetObjects(true, publicOnly));
				}
			}

            return resultList;
        }

        /// <summary>
        /// Like GetObjects(true, publicOnly), but this node's own objects are left out; only the
        /// objects of its descendants are collected.
        /// </summary>
        public IList<K> GetChildObjects(bool publicOnly)
        {
            var resultList = new List<K>();

            if (publicOnly && (!IsPublic))
            {
                return resultList;
            }

            foreach (var child in Childs.Values)
            {
                resultList.AddRange(child.GetObjects(true, publicOnly));
            }

            return resultList;
        }

        /// <summary>
        /// A lazy iterator that yields the descendant keys depth-first, each parent before its
        /// children. The work runs only during enumeration, so changing Childs while enumerating
        /// makes the dictionary enumerator throw.
        /// </summary>
        public IEnumerable<T> GetChildNodes(bool publicOnly)
        {
            if (publicOnly && (!IsPublic))
            {
                yield break;
            }

            foreach (var kvpChild in Childs)
            {
                yield return kvpChild.Key;

                foreach (var childNode in kvpChild.Value.GetChildNodes(publicOnly))
                {
                    yield return childNode;
                }
            }
        }
	}
}
