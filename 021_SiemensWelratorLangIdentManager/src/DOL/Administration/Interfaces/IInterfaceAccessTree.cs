/*
 * Keeps interface access idents in a tree keyed by string. An item can be removed by key and
 * reference id, by reference id alone, or by the ident itself. Items are fetched by key with
 * either a deep flag or an IdentTreeAccessMode, and ReplaceIterfaceItemKey takes the old key
 * together with the ident.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface IInterfaceAccessTree {
        void AddInterfaceItem(IInterfaceAccess ident);

        void RemoveInterfaceItem(string key, int refId);

        void RemoveInterfaceItem(int refId);

        void RemoveInterfaceItem(IInterfaceAccess ident);

        IList<IInterfaceAccess> GetInterfaceItems(string key, bool deep);

        IList<IInterfaceAccess> GetInterfaceItems(string key, IdentTreeAccessMode mode);

        void ReplaceIterfaceItemKey(string oldKey, IInterfaceAccess ident);

        void Clear();
    }
}
