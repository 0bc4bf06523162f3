/*
 * Wraps an IdentAdministrationPathTree with argument checks. Add and Remove reject a null item, a
 * null name-path provider and a null or empty name path, and only then pass the item to the tree.
 * Get turns an access mode into the tree's recursive flag, and Clean empties the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    internal class IdentNamePathDictionary
    {
        /// <summary>
        /// Created in the constructor and owned by this instance alone.
        /// </summary>
        private readonly IdentAdministrationPathTree m_IdentAdministrationPathTree;

        internal IdentNamePathDictionary()
        {
            m_IdentAdministrationPathTree = new IdentAdministrationPathTree();
        }

        internal void Add(IIdentAdministrationItem identAdministrationItem)
        {
            if (identAdministrationItem == null)
            {
                throw new ArgumentNullException("identAdministrationItem");
            }

            if (identAdministrationItem.NamePathProvider == null)
            {
                throw new ArgumentException("NameProvider can not be null");
            }

            // The path is only validated here; the tree receives the item itself, not this
            // sequence.
            IEnumerable<string> namePath = identAdministrationItem.NamePathProvider.GetNamePath();
            if (namePath == null)
            {
                throw new ArgumentException("NamePath can not be null");
            }
            // Any() enumerates at most the first element, so a long path is not walked just to
            // check for emptiness.
            if (!namePath.Any())
            {
                throw new ArgumentException("NamePath can not be empty");
            }

            m_IdentAdministrationPathTree.Add(identAdministrationItem);
        }

        /// <summary>
        /// Runs the same checks as Add, so an invalid item fails here before the tree is touched.
        /// </summary>
        internal void Remove(IIdentAdministrationItem identAdministrationItem)
        {
            if (identAdministrationItem == null)
            {
                throw new ArgumentNullException("identAdministrationItem");
            }

            if (identAdministrationItem.NamePathProvider == null)
            {
                throw new ArgumentException("NameProvider can not be null");
            }

            IEnumerable<string> namePath = identAdministrationItem.NamePathProvider.GetNamePath();
            if (namePath == null)
            {
                throw new ArgumentException("NamePath can not be null");
            }
            if (!namePath.Any())
            {
                throw new ArgumentException("NamePath can not be empty");
            }

            m_IdentAdministrationPathTree.Remove(identAdministrationItem);
        }

        internal IEnumerable<IIdentAdministrationItem> Get(string treeKey, IdentTreeAccessMode accessMode)
        {
            if(treeKey == null)
            {
                throw new ArgumentNullException("treeKey");
            }

            // Both NodeAndChilds and ChildsOnly become recursive=true, and every other mode
            // becomes false; the two recursive modes are not told apart here.
            bool recursive = accessMode == IdentTreeAccessMode.NodeAndChilds || accessMode == IdentTreeAccessMode.ChildsOnly;
            return m_IdentAdministrationPathTree.Get(treeKey, recursive);
        }

        internal void Clean()
        {
            m_IdentAdministrationPathTree.Clear();
        }
    }
}
