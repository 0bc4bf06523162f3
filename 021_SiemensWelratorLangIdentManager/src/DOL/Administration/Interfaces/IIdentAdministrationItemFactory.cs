/*
 * Builds a private administration item from a private ident and a symbol key factory. The SPL
 * contract file named by the attribute holds the contract for this factory.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.SplContracts.DOL.Contracts;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    [SplContract(ContractFile = @"src\SPL\IM\IdentManager\DOL\Administration\Interfaces\Contracts\Contract_IIdentAdministrationItemFactory.xml")]
    interface IIdentAdministrationItemFactory {

        IIdentAdministrationItemPrivate Create(IIdentPrivate ident, ISymbolKeyFactory symbolKeyFactory);
    }
}
