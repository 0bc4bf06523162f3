using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// implements a tree for interface access identifiers
    /// </summary>
    internal class InterfaceAccessTree : SimaticStorageTreeBase<IInterfaceAccess>,
        Interfaces.IInterfaceAccessTree
    {
        /// <summary>
        /// Adds the interface item.
        /// </summary>
        /// <param name="ident">The interface identifier.</param>
        public void AddInterfaceItem(IInterfaceAccess ident)
        {
            this.AddSimaticStorage(ident);
        }

        /// <summary>
        /// Removes the interface item.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="refId">The reference identifier.</param>
        public void RemoveInterfaceItem(string key, int refId)
        {
            this.RemoveSimaticStorage(key, refId);
        }

        /// <summary>
        /// Removes the interface item.
        /// </summary>
        /// <param name="refId">The reference identifier.</param>
        public void RemoveInterfaceItem(int refId)
        {
            this.RemoveSimaticStorage(refId);
        }

        /// <summary>
        /// Removes the interface item.
        /// </summary>
        /// <param name="ident">The ident.</param>
        public void RemoveInterfaceItem(IInterfaceAccess ident)
        {
            this.RemoveSimaticStorage(ident);
        }

        /// <summary>
        /// Gets the interface items.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="deep">if set to <c>true</c> [deep].</param>
        /// <returns>
        /// List of Simatic Storage objects associated with the key.
        /// </returns>
        public IList<IInterfaceAccess> GetInterfaceItems(string key, bool deep)
        {
            return this.GetObjects(key, deep, false);
        }

        /// <summary>
        /// Gets the interface items.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>
        /// List of Simatic Storage objects associated with the key.
        /// </returns>
        public IList<IInterfaceAccess> GetInterfaceItems(string key, Enums.IdentTreeAccessMode mode)
        {
            // If mode is not one of the three handled cases, the switch leaves returnList as null,
            // and null is what gets returned.
            IList<IInterfaceAccess> returnList = null;
            switch (mode)
            {
                case Enums.IdentTreeAccessMode.NodeOnly:
                    returnList = GetObjects(key, false, false);
                    break;
                case Enums.IdentTreeAccessMode.ChildsOnly:
                    // ChildsOnly returns only the child objects and leaves out the items stored at
                    // the key itself.
                    returnList = GetChildObjects(key, false);
                    break;
                case Enums.IdentTreeAccessMode.NodeAndChilds:
                    // NodeAndChilds does a deep get: the items at the key plus everything below
                    // it.
                    returnList = GetObjects(key, true, false);
                    break;
            }
            return returnList;
        }

        /// <summary>
        /// Replaces the iterface item key.
        /// </summary>
        /// <param name="oldKey">The old key.</param>
        /// <param name="ident">The ident.</param>
        public void ReplaceIterfaceItemKey(string oldKey, IInterfaceAccess ident)
        {
            // A null old key or a null ident makes this a silent no-op instead of throwing.
            if ((oldKey == null) || (ident == null))
            {
                return;
            }
            // The new key is computed with the SimaticStorageTree key builder, so interface
            // accesses are keyed by the same scheme as storages. An ident with no base access
            // objects gets a null key and is left under its old key.
            string newKey = SimaticStorageTree.GetSimaticStorageTreeKey(ident);
            if (newKey == null)
            {
                return;
            }
            this.ReplaceKey(oldKey, newKey);
        }
    }
}
