using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider
{
    /// <summary>
    ///     Stores all ID-related information from the <see cref="IdentSymbolProvider" />. Should be only accessed
    ///     via its internal interface to have a local view at them.
    /// </summary>
    internal class IdentSymbolUpdate : ISymbolUpdate
    {
        /// <summary>
        /// This class only forwards calls, so the provider is required and is checked here.
        /// </summary>
        public IdentSymbolUpdate(IIdentSymbolProviderPrivate symbolProvider)
        {
            m_SymbolProvider = symbolProvider ?? throw new ArgumentNullException(nameof(symbolProvider));
        }

        #region ISymbolUpdate Member

        void ISymbolUpdate.UpdateSymbolsForIdentCreation(IList<IIdent> createdIdents)
        {
            m_SymbolProvider.UpdateSymbolCache(createdIdents, false);
        }

        /// <summary>
        /// Deletion forces every relevant symbol into the deleted state, whatever the factory
        /// reports for the ident.
        /// </summary>
        void ISymbolUpdate.UpdateSymbolsForIdentDeletion(IList<IIdent> deletedIdents)
        {
            m_SymbolProvider.UpdateSymbolCache(deletedIdents, true);
        }

        void ISymbolUpdate.UpdateSymbolsForIdentUsageChange(IList<IIdent> changedIdents)
        {
            // A usage change is handled like a creation: new names are added and unchanged names
            // produce no notification.
            m_SymbolProvider.UpdateSymbolCache(changedIdents, false);
        }

        #endregion

        /// <summary>
        ///     The parent ident symbol provider who aggregates us.
        /// </summary>
        private readonly IIdentSymbolProviderPrivate m_SymbolProvider;

    }
}
