/*
 * Holds one administered ident's integer id and type, with providers for its symbol key, name path
 * and DB number.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface IIdentAdministrationItem {
        int Id { get; }
        Type IdentType { get; }
        ISymbolKeyProvider SymbolKeyProvider { get; }
        INamePathProvider NamePathProvider { get; }
        IDbNumberProvider DbNumberProvider { get; }
    }
}
