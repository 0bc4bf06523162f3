using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// Class represents a name path tree. Keys are path to ident structures. Values are IdentAdministrationItems.
    /// </summary>
    internal class IdentAdministrationPathTree : IdentManagerTreeBase<string, IIdentAdministrationItem>
    {
        internal override string GetNewKey(string oldParentKey, string newParentKey, string oldKey)
        {
            if (oldParentKey == null)
            {
                throw new ArgumentNullException("oldParentKey");
            }
            if (oldKey == null)
            {
                throw new ArgumentNullException("oldKey");
            }
            // oldKey must start with oldParentKey; only the remaining suffix is moved under
            // newParentKey, for example old parent "a.b", new parent "x" and key "a.b.c" give
            // "x.c".
            var postFix = oldKey.Substring(oldParentKey.Length);
            return newParentKey + postFix;
        }

        /// <summary>
        /// Add an administration item to the tree. If the parent nodes (according to the name path) don't exist yet, 
        /// they will be created too.
        /// </summary>
        /// <param name="identAdministrationItem">Ident administration item</param>
        internal void Add(IIdentAdministrationItem identAdministrationItem)
        {
            var path = new System.Text.StringBuilder();
            IdentManagerTreeNode<string, IIdentAdministrationItem> node = null;

            foreach (var pathElement in identAdministrationItem.NamePathProvider.GetNamePath())
            {
                // Path elements with special characters are wrapped in double quotes so the dot
                // separators stay unambiguous within the key.
                var elem = Siemens.Welrator.PlcLanguages.BlockLogic.StringUtils.HasSpecialCharacter(pathElement) ? @"""" + pathElement + @"""" : pathElement;

                // Keys are lower case with the invariant culture, so path lookups ignore case and
                // do not depend on the current culture.
                path.Append(elem.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                string pathString = path.ToString();

                if (Nodes.ContainsKey(pathString))
                {
                    node = Nodes[pathString];
                }
                else
                {
                    // Each missing level is created under the node of the previous element; the
                    // first element gets a null parent and becomes a root.
                    var parentKey = node?.Key;
                    node = AddNode(parentKey, pathString);
                }
                path.Append(".");
            }

            // An empty name path creates no node, so the item is not stored in the tree.
            if (node != null)
            {
                AddObject(null, node.Key, identAdministrationItem.Id, identAdministrationItem);
            }
        }

        /// <summary>
        /// Remove an administration item from the tree.
        /// </summary>
        /// <param name="identAdministrationItem">Ident administration item</param>
        internal void Remove(IIdentAdministrationItem identAdministrationItem)
        {
            var key = SimaticStorageTree.GetSimaticStorageTreeKey(identAdministrationItem.NamePathProvider.GetNamePath(), true);
            RemoveObject(key, identAdministrationItem);            
        } 

        internal IList<IIdentAdministrationItem> Get(string key, bool deep)
        {
            return GetObjects(key, deep, false);
        }
    }
}
