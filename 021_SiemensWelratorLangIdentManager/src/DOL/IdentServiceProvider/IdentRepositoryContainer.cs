/*
 * Packages four dependencies behind IRequiredServicesForIdentAdministration: a lookup from RefId
 * to ident, a delegate yielding the administration facade, constant parsing and symbol key
 * creation.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider
{
    /// <summary>
    /// Provides not-by-default required dependencies
    /// which are used by the IdentRepository.
    /// </summary>
    internal sealed class IdentRepositoryContainer : IRequiredServicesForIdentAdministration
    {
        #region Interface IdentRepository.IRequiredServices

        /// <summary>
        /// Arguments are stored as given without null checks. The properties below have private
        /// setters, so this is the only place they are set.
        /// </summary>
        public IdentRepositoryContainer(
            Func<RefId, IIdentPrivate> getIdentFunc,
            Func<IIdentAdministrationFacade> getDictionaryFacadeFunc,
            IParseConstants extractionInterface,
            ISymbolKeyFactory symbolKeyFactory)
        {
            GetIdentFunc = getIdentFunc;
            GetDictionaryFacadeFunc = getDictionaryFacadeFunc;
            ExtractionInterface = extractionInterface;
            SymbolKeyFactory = symbolKeyFactory;
        }
        #endregion Interface IdentRepository.IRequiredServices

        #region IRequiredServicesForIdentAdministration Members

        public Func<RefId, IIdentPrivate> GetIdentFunc { get; private set; }

        /// <summary>
        /// The facade is reached through a delegate, so each call gets whatever the delegate
        /// returns at that time.
        /// </summary>
        public Func<IIdentAdministrationFacade> GetDictionaryFacadeFunc { get; private set; }

        public IParseConstants ExtractionInterface { get; private set; }

        public ISymbolKeyFactory SymbolKeyFactory { get; private set; }
        #endregion
    }
}
