/*
 * Implements the storage-manager, undo, ident-repository and part-repository interfaces with no
 * parts or idents behind them. Lifecycle calls such as loading, unloading, flushing and reloading
 * return without doing anything. Queries answer with empty sequences, new empty results, null or
 * false. Operations that would need a real part, ident or namespace throw
 * InvalidOperationException. Callers can run load and check paths against it, but ident creation,
 * removal, update, FindIdentByRefId and part lookup all fail.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class NullIdentXmlStorageManager : IIdentXmlStorageManager, IIdentXmlStorageManager_Undo,
        IStorageIdentRepository, IXmlPartRepository
    {
        /// <summary>
        /// FixedIndexLinkCollectionService stays null for the object's lifetime, so callers must
        /// check it before use. ImplicitLoadAllowed is true, and LoadContent is a no-op either way.
        /// </summary>
        internal NullIdentXmlStorageManager()
        {
            FixedIndexLinkCollectionService = null;
            ImplicitLoadAllowed = true;
        }

        #region IIdentXmlStorageManager_Undo impl

        public XmlPartIdentChanges GetDetailedUndoInfo_FromXmlPartChanges(UndoChangesForIdentContainer undoChanges)
        {
            // Each call creates a fresh, empty change set, so undo processing sees no ident
            // changes.
            return new XmlPartIdentChanges(XmlPartChanges.Create());
        }

        public IIdentEventDispatcher TEMPORARY_DeleteIdentsUndoRedo(XmlPartIdentChanges changes)
        {
            // The dispatcher returned is null; passing it on to TEMPORARY_ChangedIdentsUndoRedo
            // reaches a method that does nothing.
            return null;
        }

        public void TEMPORARY_ChangedIdentsUndoRedo(XmlPartIdentChanges changes, IIdentEventDispatcher eventDispatcher)
        {
        }

        public IIdentEventDispatcher TEMPORARY_CreatedIdentsUndoRedo(XmlPartIdentChanges changes)
        {
            return null;
        }

        public void ReloadExternalLinks()
        {
        }

        public void TEMPORARY_FinalizeUndoRedo()
        {
        }

        #endregion

        public void UpdateStoredNamespaceOfContextObject()
        {
        }

        public IIdentXmlPart GetAppropriateXmlPartForIdent(IIdent ident, IfNotExistingThen createIt)
        {
            // Throws rather than returning null, whatever createIt says, since there are no parts
            // to pick or create.
            throw new InvalidOperationException("NULL XmlStorageManager does not have XmlParts");
        }

        public IIdent FindIdentByRefId(RefId refId, IfNotFoundThen inft)
        {
            // Throws regardless of inft, unlike IdentByRefIdent below, which returns null for
            // every RefId.
            throw new InvalidOperationException("NULL XmlStorageManager does not have Idents");
        }

        public IIdent IdentByRefIdent(RefId refId)
        {
            return null;
        }

        public void UnloadContent()
        {
        }

        public void EnsureDataIsLoaded_OfAllXmlParts()
        {
        }

        public void LoadContent(IfAlreadyLoadedThen ialt = IfAlreadyLoadedThen.DontReload)
        {
        }

        public void Flush(bool flushContextObjectNamespace)
        {
        }

        public CheckResult CheckConsistency()
        {
            // A new CheckResult with nothing added to it.
            return new CheckResult();
        }

        public CheckResult PerformValidation_OnStoredRefIds_InsideFixedIndexHandling(Func<RefId, bool> presentFunc)
        {
            // presentFunc is never called, so no stored RefId is checked.
            return new CheckResult();
        }

        public IEnumerable<IIdent> AllIdents()
        {
            // Yields nothing, whereas IdentsByType throws; callers enumerating idents must use
            // AllIdents to get an empty result here.
            yield break;
        }

        public IEnumerable<IIdentXmlPart> GetAllParts()
        {
            // Yields an empty sequence, so callers iterating the parts get no elements.
            yield break;
        }

        public IIdentXmlPart ById(XmlPartId i)
        {
            // There are no part ids, so every lookup fails, including ids handed out elsewhere.
            throw new InvalidOperationException("NULL XmlStorageManager does not have XmlParts");
        }

        public XmlPartId AssignNewXmlPartId()
        {
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }


        public bool HandleTRefClose(ICoreObject tref, ICoreObject closingObject, ICoreObject linkedObject,
            RelationId linkingRelationId)
        {
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }

        public void SynchronizeExternalLinkOfIdent(IIdent identBl, bool isRelevantForNotifications)
        {
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }

        public bool XmlPartHandler_SupportsIdentType(IdentBusinessLogics ibl)
        {
            // No ident type is supported, so this answers false for every IdentBusinessLogics
            // value.
            return false;
        }

        public IIdentXmlPart_Statistics CalculateStatistics()
        {
            // Returns the shared empty statistics instance on every call.
            return IdentXmlPart_Statistics.Empty;
        }

        public IFixedIndexLinkCollectionService FixedIndexLinkCollectionService { get; }
        public bool ImplicitLoadAllowed { get; }

        public IEnumerable<IIdent> IdentsByType(Type identType, bool includeSubTypes)
        {
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }

        public void TEMPORARY_UpdateIdentDataDueToFILCMetaReload()
        {
        }

        public void ReloadFILCMeta()
        {
        }

        public void RemoveIdentFromStorage(IIdentPrivate ident)
        {
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }

        public void AddIdentToStorage(IIdentPrivate ident)
        {
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }

        public void UpdateIdentInStorage(IIdentPrivate ident)
        {
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }

        public bool CheckCanUseXmlPartStorage(IIdentManagerContextInternal identManagerContext)
        {
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }

        /// <summary>
        /// The property is expression-bodied, so every read throws.
        /// </summary>
        public string StoredNamespaceOfContextObject =>
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");

        public void PostFlush()
        {
            // Throws even though Flush is a no-op, so a caller running Flush followed by PostFlush
            // fails on the second call.
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }

        public void RegisterDirtyPart(IdentXmlPart xmlPartObject)
        {
            // Parts cannot be registered, because none exist here.
            throw new InvalidOperationException("NULL XmlStorageManager does not support this operation");
        }
    }
}
