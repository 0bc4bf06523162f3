/*
 * Reacts to global undo notifications by dropping cached symbol data: for each undone entity it
 * resolves the live object and asks the symbol provider to reset the cache of that object's ident
 * manager. IdentSymbolProvider creates one handler when its first client subscribes and
 * unregisters it when the last client leaves.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider
{
    /// <summary>
    ///     Handles undo notification.
    /// </summary>
    internal class IdentSymbolUndoHandler : IGlobalUndoNotificationHandler
    {
        /// <summary>
        ///     The symbol provider.
        /// </summary>
        private readonly IIdentSymbolProviderPrivate m_SymbolProvider;

        public IdentSymbolUndoHandler([NotNull] ICoreContext context, [NotNull] IIdentSymbolProviderPrivate symbolProvider)
        {
            Context = context ?? throw new ArgumentNullException(nameof(context));
            m_SymbolProvider = symbolProvider ?? throw new ArgumentNullException(nameof(symbolProvider));
            Id = Guid.NewGuid();
        }

        #region IGlobalUndoNotificationHandler Members

        /// <summary>
        ///     Unique key.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        ///     Framework core context.
        /// </summary>
        public ICoreContext Context { get; }

        /// <summary>
        ///     Handles notifications.
        /// </summary>
        /// <param name="undoData">Undo data for idents.</param>
        public void HandleNotification(IDictionary<ObjectId, UndoChangesForIdentContainer> undoData)
        {
            foreach (ObjectId entityId in undoData.Keys)
            {
                ICoreObject entity = Context.LookupInstance(entityId);
                // Entities that no longer resolve are skipped; ResetSymbolCache also returns early
                // on a null ident manager or when no target has cached symbols.
                if (entity != null)
                {
                    // The reset removes that ident manager's cache entry and sends the target's
                    // subscribers a change info with empty symbol lists.
                    m_SymbolProvider.ResetSymbolCache(entity.GetIdentManager());
                }
            }
        }

        #endregion
    }
}
