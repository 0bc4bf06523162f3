/*
 * Gives read access to stored idents: all of them, those of one type with or without subtypes, or
 * one by reference id. It also computes statistics and returns the stored namespace of the context
 * object.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces {
    internal interface IIdentStorageRepository {
        IEnumerable<IIdent> GetStoredIdents();
        IEnumerable<IIdent> IdentsByType( Type identType, Boolean includeIdentSubtypes );
        IIdent IdentByRefId( RefId refId );
        IIdentManagerStorage_Statistics CalculateStatistics();
        string GetStoredNamespaceOfContextObject();
    }
}
