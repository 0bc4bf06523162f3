/*
 * Declares the facade through which idents are added, removed and found, with persistent and
 * temporary idents counted separately. Lookups go by reference id, constant DB access, symbolic
 * dictionary key, and interface access or Simatic storage tree key. Enumerations cover persistent,
 * temporary or all idents, each optionally filtered by type.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOL;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.DepDbs;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SplContracts.DOL.Contracts;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    /// <summary>
    /// The attribute names IdentAdministrationFacade as the contract implementation, so renaming or
    /// replacing that class means updating it here.
    /// </summary>
    [SplContractSpecific(ContractImplementationType = typeof(IdentAdministrationFacade) )]
    internal interface IIdentAdministrationFacade {

        /// <summary>
        /// Persistent and temporary idents have separate counts, and no member returns their total.
        /// </summary>
        int CountPers { get; }
        int CountTemp { get; }
        void Clear();

        void Remove(IIdent ident);
        void Add(IIdent ident);

        IIdent Get(int refId);

        IList<IIdent> GetConstDbAccesses(int dbNum, IdentSearchMode mode);

        IList<IInterfaceAccess> GetPersistentInterfaceAccesses(string key, IdentTreeAccessMode mode);
        IList<ISimaticStorage> GetPersistentSimaticStorages(string key, IdentTreeAccessMode mode);

        IEnumerable<IIdent> GetEnumeratorForPersistentIdents();
        /// <summary>
        /// Here deep defaults to true, while the temporary and all-ident type overloads require it
        /// explicitly.
        /// </summary>
        IEnumerable<IIdent> GetEnumeratorForPersistentIdents(Type identType, bool deep = true);
        IEnumerable<IIdent> GetEnumeratorForTemporaryIdents(Type identType, bool deep);
        IEnumerable<IIdent> GetEnumeratorForTemporaryIdents();
        IEnumerable<IIdent> GetEnumeratorForAllIdents();
        IEnumerable<IIdent> GetEnumeratorForAllIdents(Type identType, bool deep);

        int Purge();
        IIdent GetFromSymbolicDictionary( IIdentPrivate ident, IdentSearchMode searchMode );
        /// <summary>
        /// With no search mode given, a key lookup searches IdentSearchMode.AllIdents; the overload
        /// taking a private ident has no default.
        /// </summary>
        IIdent GetFromSymbolicDictionary( ISymbolicDictionaryKey key, IdentSearchMode searchMode = IdentSearchMode.AllIdents );

        /// <summary>
        /// Returns the idents
        /// </summary>
        /// <param name="getDependentObjectsFirst">Defines if the dependent objects are retured first,
        /// as SelfDependentIdents are handled first due to the limitation with ArrayDbs and BlockIO</param>
        [Obsolete("This functionality is only used in Check&Adapt --> move this functionality to Check&Adapt")]
        IEnumerable<IIdent> GetEnumeratorForPersistentIdents( bool getDependentObjectsFirst );
    }

}
