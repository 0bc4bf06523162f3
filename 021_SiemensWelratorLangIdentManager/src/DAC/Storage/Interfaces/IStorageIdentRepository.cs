/*
 * Finds stored idents by RefId, with an option for the not-found case, lists them by type with or
 * without subtypes, or returns all of them.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IStorageIdentRepository
   {
      IIdent FindIdentByRefId(RefId refId, IfNotFoundThen inft);

      IIdent IdentByRefIdent(RefId refId);

      IEnumerable<IIdent> IdentsByType(Type identType, Boolean includeSubTypes);

      IEnumerable<IIdent> AllIdents();
   }
}
