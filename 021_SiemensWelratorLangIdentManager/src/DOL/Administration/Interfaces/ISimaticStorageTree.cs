/*
 * Keeps Simatic storage idents in a tree keyed by string, with removal by key and reference id, by
 * reference id alone, or by ident. It has no access mode lookup and no key replacement.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface ISimaticStorageTree {
        void AddSimaticStorage(ISimaticStorage ident);

        void RemoveSimaticStorage(string key, int refId);

        void RemoveSimaticStorage(int refId);

        void RemoveSimaticStorage(ISimaticStorage ident);

        IList<ISimaticStorage> GetSimaticStorages(string key, bool deep);

        void Clear();
    }
}
