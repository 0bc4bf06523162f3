/*
 * Collects ident merges, where a deleted ident is merged into a target ref id, and passes them to
 * every ident change handler DLC. Two dictionaries mirror each other: one maps each target to its
 * merged idents, the other maps each merged ident to its target. Registration keeps merges flat,
 * with no merged ident pointing at another merged ident. NotifyClients first fills a process-wide
 * cache of handler service ids. If any merges are registered, it then wraps them in an
 * IdentChangeCollection, loads each handler through the DLC manager and hands it the collection.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
    internal class IdentChangeBroker : IIdentChangeBroker
    {
        private readonly IIdentManagerExternal m_IdentManager;
        private readonly IDlcManager m_DlcManager;
        /// <summary>
        /// Target ref id to the list of deleted idents merged into it; used to build the collection
        /// for handlers.
        /// </summary>
        private readonly IDictionary<uint, IList<IIdent>> m_MergedIdentsDictByTargetRefId;
        /// <summary>
        /// Reverse index from merged ident ref id to its target; used for the duplicate and chain
        /// checks.
        /// </summary>
        private readonly IDictionary<uint, uint> m_MergedIdentsDictByMergedIdentRefId;

        public IdentChangeBroker(IIdentManagerExternal identManager, IDlcManager dlcManager)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (identManager.IsDisposed)
            {
                throw new ArgumentException("Could not intialize IdentChangeBroker with disposed IdentManager instance", "identManager");
            }

            if (dlcManager == null)
            {
                throw new ArgumentNullException("dlcManager");
            }

            m_IdentManager = identManager;
            m_DlcManager = dlcManager;
            m_MergedIdentsDictByTargetRefId = new Dictionary<uint, IList<IIdent>>();
            m_MergedIdentsDictByMergedIdentRefId = new Dictionary<uint, uint>();
        }

        public IIdentManagerExternal IdentManager
        {
            get { return m_IdentManager; }
        }

        /// <summary>
        /// Preconditions are a nonzero target, a non-null merged ident in IsDeleted state and a
        /// target that differs from the merged ident's own RefId.
        /// </summary>
        public void AddIdentMerge(uint mergeTargetRefId, IIdent mergedIdent)
        {
            if (mergeTargetRefId == (uint)0)
            {
                throw new ArgumentException("Could not merged idents to an ident with RefId 0", "mergeTargetRefId");
            }

            if (mergedIdent == null)
            {
                throw new ArgumentNullException("mergedIdent");
            }

            if (!mergedIdent.IsDeleted)
            {
                throw new ArgumentException("Merged idents needs to be in IsDeleted state", "mergedIdent");
            }

            if (mergeTargetRefId == mergedIdent.RefId)
            {
                throw new ArgumentException("RefId of merged ident must not be equal to RefId of target ident", "mergedIdent");
            }

            // Registering the same merge twice passes this check, but registering an ident for a
            // second, different target throws.
            CheckForMergeToMultipleTargets(mergeTargetRefId, mergedIdent);

            // Forbids merging into an ident that is already merged elsewhere. Trace: after B into
            // C, a call with A into B throws here because B is a key in the reverse index. The
            // opposite order, A into B and then B into C, is accepted and flattened below.
            CheckIfTargetIdentWasAlreadyMerged(mergeTargetRefId);

            AddIdentMergeToDictionary(mergeTargetRefId, mergedIdent);
        }

        public void NotifyClients(NotificationType notificationType)
        {
            if (notificationType == NotificationType.None)
            {
                throw new ArgumentException("Clients cannot be notified with NotificationType None", "notificationType");
            }

            // The handler cache is filled even when no merges exist, so the first NotifyClients of
            // any broker queries the DLC manager.
            LoadAndCache_IdentChangeHandlerDlcs(m_DlcManager);

            // Without merges, no handler is loaded or called, and IdentChangeCollection, which
            // rejects an empty dictionary, is never built.
            if (!AreMergesRegistered())
            {
                return;
            }

            NotifyAllIdentChangeHandlers(notificationType);
        }

        private void CheckForMergeToMultipleTargets(uint mergeTargetRefId, IIdent mergedIdent)
        {
            if (m_MergedIdentsDictByMergedIdentRefId.ContainsKey((uint)mergedIdent.RefId))
            {
                if (m_MergedIdentsDictByMergedIdentRefId[(uint)mergedIdent.RefId] != mergeTargetRefId)
                {
                    throw new InvalidOperationException("An ident merge is registered for multiple targets - that is not allowed");
                }
            }
        }

        private void CheckIfTargetIdentWasAlreadyMerged(uint mergeTargetRefId)
        {
            if (m_MergedIdentsDictByMergedIdentRefId.ContainsKey(mergeTargetRefId))
            {
                throw new InvalidOperationException("The target ident of this ident merge was already merged to another ident - that is not allowed");
            }
        }

        private void AddIdentMergeToDictionary(uint mergeTargetRefId, IIdent mergedIdent)
        {
            // A repeated merge with the same target returns here silently. Different targets were
            // already rejected in CheckForMergeToMultipleTargets.
            if (IsMergeAlreadyRegistered(mergedIdent))
            {
                return;
            }

            RegisterMerge(mergeTargetRefId, mergedIdent);

            // Must run after RegisterMerge, because it appends to the target's list, which
            // RegisterMerge guarantees exists.
            ExchangeMergeTargetForIdentsMergedToCurrentlyMergedIdent(mergeTargetRefId, mergedIdent);
        }

        private bool IsMergeAlreadyRegistered(IIdent mergedIdent)
        {
            return m_MergedIdentsDictByMergedIdentRefId.ContainsKey((uint)mergedIdent.RefId);
        }

        private void RegisterMerge(uint mergeTargetRefId, IIdent mergedIdent)
        {
            IList<IIdent> mergedIdents;
            if (m_MergedIdentsDictByTargetRefId.ContainsKey(mergeTargetRefId))
            {
                mergedIdents = m_MergedIdentsDictByTargetRefId[mergeTargetRefId];
            }
            else
            {
                mergedIdents = new List<IIdent>();
                m_MergedIdentsDictByTargetRefId.Add(mergeTargetRefId, mergedIdents);
            }
            mergedIdents.Add(mergedIdent);

            m_MergedIdentsDictByMergedIdentRefId.Add((uint)mergedIdent.RefId, mergeTargetRefId);
        }

        /// <summary>
        /// Flattens chains. Trace: with A into B registered (B: [A], A to B), merging B into C
        /// first registers C: [B] and B to C. This step then moves [A] under C to give C: [B, A],
        /// drops key B, and re-points A to C.
        /// </summary>
        private void ExchangeMergeTargetForIdentsMergedToCurrentlyMergedIdent(uint mergeTargetRefId, IIdent mergedIdent)
        {
            if (!m_MergedIdentsDictByTargetRefId.ContainsKey((uint)mergedIdent.RefId))
            {
                return;
            }

            IList<IIdent> identsMergedToAlreadyMergedIdent = m_MergedIdentsDictByTargetRefId[(uint)mergedIdent.RefId];

            m_MergedIdentsDictByTargetRefId[mergeTargetRefId].AddRange(identsMergedToAlreadyMergedIdent);
            m_MergedIdentsDictByTargetRefId.Remove((uint)mergedIdent.RefId);

            foreach (IIdent ident in identsMergedToAlreadyMergedIdent)
            {
                m_MergedIdentsDictByMergedIdentRefId[(uint)ident.RefId] = mergeTargetRefId;
            }
        }

        /// <summary>
        /// Static, so the cache is shared by every broker instance; null means it has not been
        /// loaded yet.
        /// </summary>
        private static IList<string> s_IdentChangeHandlerDlcs = null;
        private static void LoadAndCache_IdentChangeHandlerDlcs(IDlcManager dlcManager)
        {
            if (s_IdentChangeHandlerDlcs != null)
            {
                return;
            }

            // Selects DLCs that declare IIdentChangeHandler by its full type name.
            var filter = new DlcLoadFilter
            {
                InterfaceIds = new[] { typeof(IIdentChangeHandler).FullName }
            };

            var identChangeHandlerDlcInfos = dlcManager.FindDlcMetaInfos(filter);

            var newList = new List<string>();
            foreach (IDlcMetaInfo identChangeHandlerDlcInfo in identChangeHandlerDlcInfos)
            {
                // Only service ids are cached; handler instances are loaded anew on each
                // notification.
                newList.Add(identChangeHandlerDlcInfo.ServiceId);
            }

            s_IdentChangeHandlerDlcs = newList;
        }

        private void NotifyAllIdentChangeHandlers(NotificationType notificationType)
        {
            // The collection is built from the target dictionary as it stands at this moment.
            IIdentChangeCollection identChangeCollection = new IdentChangeCollection(m_IdentManager, m_MergedIdentsDictByTargetRefId);

            foreach (string identChangeHandlerDlcId in s_IdentChangeHandlerDlcs)
            {
                // The loaded DLC is cast to IIdentChangeHandler. Handlers are called one after
                // another in the order the DLC manager reported them.
                var handler = (IIdentChangeHandler)m_DlcManager.Load(identChangeHandlerDlcId);
                handler.HandleIdentChanges(notificationType, identChangeCollection);
            }
        }

        private bool AreMergesRegistered()
        {
            return m_MergedIdentsDictByTargetRefId.Count != 0;
        }

        internal void ResetDlcCache()
        {
            // Clears the shared cache for all instances, so the next NotifyClients queries the DLC
            // manager again.
            s_IdentChangeHandlerDlcs = null;
        }
    }
}
