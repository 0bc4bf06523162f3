/*
 * Bundles the services ident administration depends on: resolving a reference id to a private
 * ident, getting the administration facade, constant parsing and the symbol key factory. Ident and
 * facade come through functions, so each is obtained only when the function is invoked.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface IRequiredServicesForIdentAdministration {

        Func<RefId, IIdentPrivate> GetIdentFunc { get; }

        Func<IIdentAdministrationFacade> GetDictionaryFacadeFunc { get; }

        IParseConstants ExtractionInterface { get; }

        ISymbolKeyFactory SymbolKeyFactory { get; }
    }
}
