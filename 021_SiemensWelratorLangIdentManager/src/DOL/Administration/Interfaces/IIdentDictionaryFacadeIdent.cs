/*
 * Declares the dictionary operations available to idents: adding to and removing from the
 * symbolic, reference id and constant DB access dictionaries, and access to both trees. Removal
 * from the reference id dictionary needs only the id, while constant DB access calls need both the
 * DB number and the ident.
 */
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface IIdentDictionaryFacadeIdent {
        void RemoveFromSymbolicDictionary(ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident);
        void AddToSymbolicDictionary(ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident);
        void AddToRefIdDictionary(IIdent ident);
        void AddToConstDbAccDictionary(int dbnum, IIdent ident);
        IInterfaceAccessTree InterfaceAccessTree { get; }
        ISimaticStorageTree SimaticStorageTree { get; }
        void RemoveFromRefIdDictionary(int refId);
        void RemoveFromConstDbAccDictionary(int dbnum, IIdent ident);
        // The idents themselves register and unregister through it, as through the administration facade.
        void Remove(IIdent ident);
        void Add(IIdent ident);
    }
}
