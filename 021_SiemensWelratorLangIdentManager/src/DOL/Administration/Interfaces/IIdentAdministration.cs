/*
 * Declares a store of administration items keyed by integer id, with counting, adding, removing by
 * id and clearing. Items can be looked up by id, by type with a deep flag, by symbol key, and by
 * the DB number they reference. Two path lookups search the interface access and Simatic storage
 * trees, and IdentTreeAccessMode picks the node, its children or both.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.SplContracts.DOL.Contracts;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    /// <summary>
    /// The attribute links this interface to its SPL contract XML file, so moving or renaming that
    /// file means updating the path here.
    /// </summary>
    [SplContract(ContractFile = @"src\SPL\IM\IdentManager\DOL\Administration\Interfaces\Contracts\Contract_IIdentAdministration.xml")]
    internal interface IIdentAdministration {

        uint Count { get; }
        void Add(IIdentAdministrationItem item);
        void Remove(int itemId);
        void Clear();

        IEnumerable<IIdentAdministrationItem> GetAll();
        IIdentAdministrationItem GetById(int itemId);
        IEnumerable<IIdentAdministrationItem> GetByType(Type type, bool deep);
        IIdentAdministrationItem GetBySymbolKey(ISymbolicDictionaryKey symbolKey);
        IEnumerable<IIdentAdministrationItem> GetItemsReferencingDbNumber(uint dbNum);

        IEnumerable<IIdentAdministrationItem> GetInterfaceAccessItemsByPath(IEnumerable<string> pathElements, IdentTreeAccessMode accessMode);
        IEnumerable<IIdentAdministrationItem> GetSimaticStorageItemsByPath(IEnumerable<string> pathElements, IdentTreeAccessMode accessMode);

    }
}
