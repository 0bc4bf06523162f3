/*
 * Indexes administration items by their integer Id in a PEDictionary. Add rejects an Id that is
 * already present, while Get returns null for an unknown Id instead of throwing. GetAll, Count and
 * HasItem read the same dictionary, and Clean empties it.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.PlcLanguages.IdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    internal class IdentRefIdDictionary
    {
        /// <summary>
        /// Holds exactly one item per Id, because Add refuses duplicates.
        /// </summary>
        private readonly PEDictionary<int, IIdentAdministrationItem> m_RefIdDictionary;

        internal IdentRefIdDictionary()
        {
            m_RefIdDictionary = new PEDictionary<int, IIdentAdministrationItem>();
        }

        internal void Add(IIdentAdministrationItem identAdministrationItem)
        {
            if (identAdministrationItem == null)
            {
                throw new ArgumentNullException("identAdministrationItem");
            }

            // A duplicate Id throws IdentDictionaryFacadeException naming that Id and leaves the
            // existing entry unchanged.
            if (m_RefIdDictionary.ContainsKey(identAdministrationItem.Id))
            {
                throw new IdentDictionaryFacadeException(string.Format("Item should be added with Id {0} but administration already contains an item with this id", identAdministrationItem.Id));
            }
            m_RefIdDictionary.Add(identAdministrationItem.Id, identAdministrationItem);
        }

        internal void Remove(int identAdministrationItemId)
        {
            // No existence check is made before removing.
            m_RefIdDictionary.Remove(identAdministrationItemId);
        }

        internal IIdentAdministrationItem Get(int identAdministrationItemId)
        {
            // An empty dictionary or an unknown Id both give null, so callers must test the
            // result.
            if (m_RefIdDictionary.Count == 0 || !m_RefIdDictionary.ContainsKey(identAdministrationItemId))
            {
                return null;
            }

            return m_RefIdDictionary[identAdministrationItemId];
        }

        internal IEnumerable<IIdentAdministrationItem> GetAll()
        {
            return m_RefIdDictionary.Values;
        }

        internal void Clean()
        {
            m_RefIdDictionary.Clear();
        }

        internal uint Count
        {
            get
            {
                // The dictionary count is never negative, so the conversion to uint always
                // succeeds.
                return Convert.ToUInt32(m_RefIdDictionary.Count);
            }
        }

        internal bool HasItem(int identAdministrationItemId)
        {
            return m_RefIdDictionary.ContainsKey(identAdministrationItemId);
        }
    }
}
