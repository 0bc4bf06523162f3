using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// Base class for the storage tree for SimaticStorage objects.
    /// The key is the composed string from the access objects of the SimaticStorage object
    /// (for example, "db1.a.b").
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class SimaticStorageTreeBase<T> : IdentManagerTreeBase<string, T>
        where T : class, ISimaticStorage
    {
        /// <summary>
        /// Adds the given object to the storage at the position which is defined by the items of this object.
        /// </summary>
        /// <param name="ident">The add object to add to the storage.</param>
        public void AddSimaticStorage(T ident)
        {
            // Avoid ident null or last access object is null (for example for IdentManager administration tree).
            if (ident == null || ident.BaseAccessObjects == null || ident.BaseAccessObjects.Length == 0)
            {
                // Without at least one access object there is no path to file the object under, so
                // nothing is added.
                return;
            }

            // Non thread-safe method (StringBuilder)
            StringBuilder strBuilder = new StringBuilder();
            IdentManagerTreeNode<string, T> parentNode = null;

            // Each pass extends the key by one access object, so a path "db1.a.b" visits the nodes
            // "db1", "db1.a" and "db1.a.b" in turn. Each node is created under the node from the
            // previous pass.
            foreach (IBaseAccessObject accessObj in ident.BaseAccessObjects)
            {
                // Names with special characters are quoted, so a dot inside such a name cannot be
                // mistaken for a path separator.
                string objName = StringUtils.HasSpecialCharacter(accessObj.Name) ?
                    "\"" + accessObj.Name + "\"" : accessObj.Name;
                // Keys are lower-cased with the invariant culture, so lookups ignore case and do
                // not depend on the current culture.
                strBuilder.Append(objName.ToLower(CultureInfo.InvariantCulture));

                string newKey = strBuilder.ToString();
                // Check whether the node already exists:
                if (Nodes.ContainsKey(newKey))
                {
                    // Node does already exist:
                    parentNode = Nodes[newKey];
                }
                else
                {
                    // Node hasn't been created yet:
                    string parentKey = parentNode == null ? null : parentNode.Key;
                    // A missing node is created beneath the previous prefix, or at the root when
                    // this is the first access object.
                    parentNode = AddNode(parentKey, newKey);
                }

                // The separator is added after every name, so the next pass builds the next deeper
                // prefix.
                strBuilder.Append(".");
            }

            // The object is attached only to the deepest node, the one holding the full path.
            if (parentNode != null)
            {
                // Now add the object into the node:
                AddObject(null, parentNode.Key, ident.RefId, ident);
            }
        }

        /// <summary>
        /// Removes the SimaticStorage element out of the tree.
        /// </summary>
        /// <param name="key">The storage key.</param>
        /// <param name="refId">The object reference id.</param>
        public void RemoveSimaticStorage(string key, int refId)
        {
            // A null key means there is no node to search, so the call does nothing.
            if (key == null)
            {
                return;
            }

            RemoveObject(key, refId);
        }

        /// <summary>
        /// Removes the object from the storage.
        /// </summary>
        /// <param name="refId">The reference id of the object.</param>
        public void RemoveSimaticStorage(int refId)
        {
            RemoveObject(refId);
        }

        /// <summary>
        /// Removes the SimaticStorage element out of the tree.
        /// </summary>
        /// <param name="ident">The SimaticStorage element.</param>
        public void RemoveSimaticStorage(ISimaticStorage ident)
        {
            if (ident == null)
            {
                return;
            }

            // The key is recomputed from the access objects in the same form that
            // AddSimaticStorage builds.
            string key = SimaticStorageTree.GetSimaticStorageTreeKey(ident);

            // When no key can be built from the access objects, the object is removed by its
            // reference id alone.
            if (key == null)
            {
                // ALF-20927: access objects of data type access idents and global access idents could be set to 0 by IdentManagerIdentTable.SetInit()
                RemoveObject(ident.RefId);
            }
            else
            {
                RemoveSimaticStorage(key, ident.RefId);
            }
        }

        /// <summary>
        /// Gets all SimaticStorage objects for a given key.
        /// </summary>
        /// <param name="key">The key of the object which is stored as the items of the key.</param>
        /// <param name="deep">True if the path from the root (incl.) of the tree to the end of the path
        /// (specified by the key) should be analyzed, false if only the end of the path specified by the
        /// key should be analyzed.</param>
        /// <returns>All objects for the given key, never null.</returns>
        public IList<T> GetSimaticStorages(string key, bool deep)
        {
            return GetObjects(key, deep, false);
        }

        /// <summary>
        /// Gets the key for the node which is stored in an object by its id (oldKey).
        /// The new key is composed from the old key and the old parent key (head of old key).
        /// Example:
        /// oldParentKey = a.b
        /// newParentKey = a.b.c
        /// oldKey       = a.b.d.e
        /// ->
        /// newKey       = a.b.c.d.e
        /// </summary>
        /// <param name="oldParentKey">The old parent key.</param>
        /// <param name="newParentKey">The current parent key.</param>
        /// <param name="oldKey">The current key.</param>
        /// <returns>The new key for the node, which is stored inside of the object.</returns>
        internal override string GetNewKey(string oldParentKey, string newParentKey, string oldKey)
        {
            // Precondition: oldKey starts with oldParentKey. Only its length is used to cut off
            // the head.
            if (oldParentKey == null)
            {
                throw new ArgumentNullException("oldParentKey");
            }

            if (oldKey == null)
            {
                throw new ArgumentNullException("oldKey");
            }

            // Cut out the not needed head of the key:
            string key = oldKey.Substring(oldParentKey.Length);

            // Example: oldParentKey "a.b" has length 3, so "a.b.d.e" leaves ".d.e", and with
            // newParentKey "a.b.c" the result is "a.b.c.d.e".
            return newParentKey + key;
        }
    }
}
