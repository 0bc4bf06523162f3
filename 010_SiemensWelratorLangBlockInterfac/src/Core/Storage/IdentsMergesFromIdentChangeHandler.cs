/*
 * Exposes ident merges from an IIdentChangeCollection as the same two dictionaries as the other
 * change sources: Merges maps each merged ident's ref id to its merge target, and Changes lists
 * only those targets, each flagged BlobRelevant. Merges whose target is not referenced in the
 * block interface, as tested by IdentChangesFromEventing.IsIdentReferencedInBlockInterface, are
 * left out. The merge list is fetched in the constructor; both dictionaries are built on first
 * access and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal sealed class IdentsMergesFromIdentChangeHandler : IIdentChangesDictionary
    {
        public IdentsMergesFromIdentChangeHandler(IIdentChangeCollection identChanges)
        {
            if (identChanges == null) throw new ArgumentNullException(nameof(identChanges));
            // The disposed check runs only here; the ident manager is used later when Merges is
            // first built.
            if (identChanges.IdentManager.IsDisposed) throw new ArgumentException("IdentManager has been disposed!");
            m_IdentManager = identChanges.IdentManager;
            m_IdentMerges = identChanges.GetIdentMerges();
        }

        /// <summary>
        /// Reading Merges builds the dictionary on first use.
        /// </summary>
        public bool HasMerges => Merges.Count > 0;

        public IDictionary<int, int> Merges
        {
            get
            {
                if (m_Merges == null)
                {
                    m_Merges = new PEDictionary<int, int>();
                    foreach (var identMerge in m_IdentMerges)
                    {
                        // MergeTarget is cast to int to match the ref id keys used by Get and the
                        // dictionaries.
                        var target = m_IdentManager.Get((int)identMerge.MergeTarget);
                        if (IdentChangesFromEventing.IsIdentReferencedInBlockInterface(target))
                            foreach (var merged in identMerge.MergedIdents)
                            {
                                m_Merges.Add(merged.RefId, (int)identMerge.MergeTarget);
                            }
                    }
                }

                return m_Merges;
            }
        }

        public bool HasChanges => Changes.Count > 0;

        public IDictionary<int, IdentChange> Changes
        {
            get
            {
                if (m_Changes == null)
                {
                    m_Changes = new PEDictionary<int, IdentChange>();
                    // Since only Merges feeds this, an empty merge list gives an empty Changes
                    // dictionary.
                    foreach (var target in Merges.Values)
                    {
                        m_Changes.AddChange(target, IdentChange.BlobRelevant);
                    }
                }
                return m_Changes;
            }
        }

        private readonly IIdentManagerExternal m_IdentManager;
        private readonly IEnumerable<IIdentMergeInfo> m_IdentMerges;
        private PEDictionary<int, int> m_Merges;
        private IDictionary<int, IdentChange> m_Changes;
    }
}
