/*
 * Holds the merges handed to ident change handlers, together with the ident manager they belong
 * to. The constructor rejects a null or disposed ident manager and a null or empty merge
 * dictionary. It turns each target entry into one IdentMergeInfo and stores them in a list, which
 * GetIdentMerges then yields one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
    internal class IdentChangeCollection : IIdentChangeCollection
    {
        private readonly IIdentManagerExternal m_IdentManager;
        private readonly IList<IIdentMergeInfo> m_MergedIdents;

        public IdentChangeCollection(IIdentManagerExternal identManager, IDictionary<uint, IList<IIdent>> mergedIdents)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (identManager.IsDisposed)
            {
                throw new ArgumentException("Cannot initialize IdentChangeCollection with disposed IdentManager instance", "identManager");
            }

            if (mergedIdents == null)
            {
                throw new ArgumentNullException("mergedIdents");
            }
            // An empty dictionary throws ArgumentException, so callers must check for merges
            // first, as the broker does through AreMergesRegistered.
            if (mergedIdents.Count == 0)
            {
                throw new ArgumentException("Cannot intialize IdentChangeCollection without changes", "mergedIdents");
            }

            m_IdentManager = identManager;
            // Built eagerly, one IdentMergeInfo per target ref id with its merged idents. For
            // example, an entry C: [B, A] gives one entry for C.
            m_MergedIdents = mergedIdents.Select(item => (IIdentMergeInfo)new IdentMergeInfo(item.Key, item.Value)).ToList();
        }

        public IIdentManagerExternal IdentManager
        {
            get { return m_IdentManager; }
        }

        /// <summary>
        /// An iterator over the stored list; callers get only an enumeration and not the list
        /// itself.
        /// </summary>
        public IEnumerable<IIdentMergeInfo> GetIdentMerges()
        {
            foreach (var m in m_MergedIdents)
            {
                yield return m;
            }
        }
    }
}
