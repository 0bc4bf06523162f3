/*
 * Indexes idents by type; the longer GetIdentsOfType overload adds deep and publicOnly flags, and
 * Clear empties the whole index.
 */
using System;
using System.Collections.Generic;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface IIdentManagerTypeTree {
        void AddIdent(IIdent ident);
        void RemoveIdent(IIdent ident);
        IList<IIdent> GetIdentsOfType(Type key);
        IList<IIdent> GetIdentsOfType(Type key, bool deep, bool publicOnly);
        void Clear();

    }
}
