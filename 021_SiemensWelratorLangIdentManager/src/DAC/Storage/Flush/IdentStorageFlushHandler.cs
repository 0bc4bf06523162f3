/*
 * Queues sets of pending ident changes and later writes them to XML part storage, one set at a
 * time in the order they were added. For each set, deletions are processed first, then changes,
 * then creations. The storage is then flushed and, outside a project conversion context,
 * post-processed. Each pass skips idents that the other collections of the same set make
 * redundant. A pass writes to storage only when the environment allows XML storing and the storage
 * supports the ident's type, but it reports its idents to the environment for symbol updates
 * either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Flush
{
    /// <summary>
    /// Represents a class which handles the flushing process of required idents (and related objects).
    /// </summary>
    internal class IdentStorageFlushHandler
    {
        #region Fields

        /// <summary>
        /// Holds changes pending to flush.
        /// </summary>
        private readonly Queue<IdentStorageChangesToFlush> m_FlushQueue;

        /// <summary>
        /// Access to storage target.
        /// </summary>
        private readonly IIdentXmlStorageManager m_XmlPartStorage;

        /// <summary>
        /// Flush environment.
        /// </summary>
        private readonly IIdentStorageFlushEnvironment m_Environment;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentStorageFlushHandler"/> class.
        /// </summary>
        /// <param name="xmlStorageManager">The XML storage manager.</param>
        /// <param name="environment">The environment.</param>
        internal IdentStorageFlushHandler(IIdentXmlStorageManager xmlStorageManager, IIdentStorageFlushEnvironment environment)
        {
            m_XmlPartStorage = xmlStorageManager ?? throw new ArgumentNullException(nameof(xmlStorageManager));
            m_Environment = environment ?? throw new ArgumentNullException(nameof(environment));
            m_FlushQueue = new Queue<IdentStorageChangesToFlush>();
        }

        /// <summary>
        /// Adds changes to flush.
        /// </summary>
        /// <param name="dataToFlush">Data required for a flush.</param>
        /// <exception cref="System.ArgumentNullException">Argument is <c>null</c>.</exception>
        internal void AddChangesToFlush(IdentStorageChangesToFlush dataToFlush)
        {
            if (dataToFlush == null)
            {
                throw new ArgumentNullException(nameof(dataToFlush));
            }

            // The given instance itself is queued, so changes the caller makes to it before Flush
            // runs are part of what gets flushed.
            m_FlushQueue.Enqueue(dataToFlush);
        }

        /// <summary>
        /// Flushes all cached changes.
        /// </summary>
        internal void Flush()
        {
            // Each item is dequeued before it is processed, so if ExecuteFlush throws, that change
            // set is dropped and any later ones stay queued for the next Flush.
            while (m_FlushQueue.Count != 0)
            {
                IdentStorageChangesToFlush toFlush = m_FlushQueue.Dequeue();
                ExecuteFlush(toFlush);
            }
        }

        /// <summary>
        /// Executes flushing of the specified changes.
        /// </summary>
        /// <param name="changesToFlush">The changes to flush.</param>
        private void ExecuteFlush(IdentStorageChangesToFlush changesToFlush)
        {
            ExecuteFlushForDeletedIdents(changesToFlush);

            ExecuteFlushForChangedIdents(changesToFlush);

            ExecuteFlushForCreatedIdents(changesToFlush);

            FinishFlush(changesToFlush.ContextObjectNamespaceChanged);
        }

        private void ExecuteFlushForDeletedIdents(IdentStorageChangesToFlush changesToFlush)
        {
            IList<IIdent> deletedIdents = new List<IIdent>();
            foreach (IIdent ident in changesToFlush.DeletedIdents)
            {
                // An ident that is both deleted and created in the same set is skipped here, and
                // the created pass skips it too. It is therefore neither removed from storage, nor
                // added to it, nor reported.
                if (!changesToFlush.CreatedIdents.Contains(ident))
                {
                    DeleteIdent_IdentPartStorage((IIdentPrivate)ident);
                    deletedIdents.Add(ident);
                }
            }

            // Symbols are updated with the idents handled in this pass, even when the storage
            // checks meant nothing was removed. An empty list is still passed.
            m_Environment.UpdateSymbolsForIdentDeletion(deletedIdents);
        }

        private void DeleteIdent_IdentPartStorage(IIdentPrivate ident)
        {
            if (m_Environment.IsStoringOfXmlAllowed()
                && m_XmlPartStorage.XmlPartHandler_SupportsIdentType(ident.IdentBl))
            {
                m_XmlPartStorage.RemoveIdentFromStorage(ident);
            }
        }

        private void ExecuteFlushForChangedIdents(IdentStorageChangesToFlush changesToFlush)
        {
            IList<IIdent> changedIdents = new List<IIdent>();
            foreach (IIdent ident in changesToFlush.ChangedIdents)
            {
                if (!(ident is IIdentPrivate identPrivate))
                {
                    throw new IdentStorageManagerException("Ident does not implement IIdentPrivate - ident cannot be stored");
                }

                // Idents that are also created or deleted in this set are left to those passes,
                // and idents that are no longer dirty are skipped entirely. For example, an ident
                // that is both changed and created is stored once, by the created pass.
                if (!changesToFlush.CreatedIdents.Contains(identPrivate)
                    && !changesToFlush.DeletedIdents.Contains(identPrivate)
                    && identPrivate.IsDirty)
                {
                    UpdateIdentDataInPersistence_IdentPartStorage(identPrivate);

                    // Only a dirty Number, or a dirty IdentName while the rename feature toggle is
                    // on, makes the ident relevant for the symbol update. Other dirty attributes
                    // are persisted but not reported.
                    if (identPrivate.DirtyAttributes.HasFlag(BaseIdentAttributes.Number)
                        || DoesIdentDirtyAttributeHaveIdentNameFlag(identPrivate))
                    {
                        changedIdents.Add(identPrivate);
                    }

                    // The dirty state is reset after persisting, so a later change set that lists
                    // the same ident again skips it unless it becomes dirty in between.
                    identPrivate.ResetDirtyState();
                }
            }

            m_Environment.UpdateSymbolsForIdentUsageChange(changedIdents);
        }

        private bool DoesIdentDirtyAttributeHaveIdentNameFlag(IIdentPrivate ident)
        {
            return Siemens.Welrator.Lang.SharedServices.FeatureToggles.FeatureRenameNamedValueTypes.IsFeatureEnabled() &&
                   ident.DirtyAttributes.HasFlag(BaseIdentAttributes.IdentName);
        }

        private void AddIdentDataToPersistence_IdentPartStorage(IIdentPrivate ident)
        {
            if (!m_Environment.IsStoringOfXmlAllowed() || !m_XmlPartStorage.XmlPartHandler_SupportsIdentType(ident.IdentBl))
            {
                return;
            }

            m_XmlPartStorage.AddIdentToStorage(ident);
        }

        private void UpdateIdentDataInPersistence_IdentPartStorage(IIdentPrivate ident)
        {
            if (!m_Environment.IsStoringOfXmlAllowed()
                || !m_XmlPartStorage.XmlPartHandler_SupportsIdentType(ident.IdentBl))
            {
                return;
            }

            m_XmlPartStorage.UpdateIdentInStorage(ident);
        }

        private void ExecuteFlushForCreatedIdents(IdentStorageChangesToFlush changesToFlush)
        {
            IList<IIdent> createdIdents = new List<IIdent>();
            foreach (IIdent ident in changesToFlush.CreatedIdents)
            {
                if (!(ident is IIdentPrivate identPrivate))
                {
                    throw new IdentStorageManagerException("Ident does not implement IIdentPrivate - ident cannot be stored");
                }

                if (!changesToFlush.DeletedIdents.Contains(identPrivate))
                {
                    AddIdentDataToPersistence_IdentPartStorage(identPrivate);

                    // Created idents have their dirty state reset even when the storage checks
                    // prevented adding them.
                    identPrivate.ResetDirtyState();
                    createdIdents.Add(ident);
                }
            }

            m_Environment.UpdateSymbolsForIdentCreation(createdIdents);
        }

        private void FinishFlush(bool flushContextObjectNamespace)
        {
            // The storage is flushed for every change set, with that set's namespace flag, even
            // when all three passes found nothing to do.
            m_XmlPartStorage.Flush(flushContextObjectNamespace);

            // During project conversion, PostFlush and UpdateBlAfterFinishedFlush are skipped, and
            // only the storage flush above runs.
            if (!m_Environment.IsProjectConvertContextSet())
            {
                m_XmlPartStorage.PostFlush();
                m_Environment.UpdateBlAfterFinishedFlush();
            }
        }
    }
}
