/*
 * Indexes administration items by DB number, mapping each number of 1 or more to the list of items
 * that report it. Add reads the number from the item's DbNumberProvider, but Remove takes the
 * number from the caller, so callers must pass the number the item was added under. Lists that
 * become empty are dropped, so every stored key has at least one item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
  internal class IdentDbNumberDictionary
  {
    // dictionary holds for each dbNumber >= 1 corresponding administration items
    private readonly PEDictionary<uint, IList<IIdentAdministrationItem>> m_DbNumberDictionary;

    internal IdentDbNumberDictionary()
    {
      m_DbNumberDictionary = new PEDictionary<uint, IList<IIdentAdministrationItem>>();
    }

    internal void Add(IIdentAdministrationItem item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      IDbNumberProvider dbNumberProvider = item.DbNumberProvider;
      if (dbNumberProvider == null)
        throw new IdentDictionaryFacadeException("Item should be added with not null DbNumberProvider but DbNumberProvider is null");

      // A DbNumber of 0 is rejected, so 0 never appears as a key.
      uint dbNumber = dbNumberProvider.GetDbNumber();
      if (dbNumber < 1)
        throw new IdentDictionaryFacadeException("Item should be added with DbNumber greater than 0 but DbNumber is less than 1");

      IList<IIdentAdministrationItem> item_s;
      if (!m_DbNumberDictionary.TryGetValue(dbNumber, out item_s))
      {
        m_DbNumberDictionary.Add(dbNumber, new List<IIdentAdministrationItem>() { item });
        return;
      }

      // Duplicates are detected by Id, not by reference, so a second item with the same Id under
      // the same number throws.
      if (item_s.Any(identAdministrationItem => identAdministrationItem.Id == item.Id))
        throw new IdentDictionaryFacadeException("Item should be added but administration already contains this item");

      item_s.Add(item);
    }

    /// <summary>
    /// The item is matched with Contains rather than by Id, and an unknown number or item is
    /// ignored without error.
    /// </summary>
    internal void Remove(uint dbNumber, IIdentAdministrationItem identAdministrationItem)
    {
      if (!m_DbNumberDictionary.ContainsKey(dbNumber))
        return;
      IList<IIdentAdministrationItem> item_s = m_DbNumberDictionary[dbNumber];
      if (!item_s.Contains(identAdministrationItem))
        return;
      item_s.Remove(identAdministrationItem);
      // The key is dropped once its list is empty, so the dictionary does not keep empty lists for
      // numbers that are no longer used.
      if (item_s.Count == 0)
        m_DbNumberDictionary.Remove(dbNumber);
    }

    public IEnumerable<IIdentAdministrationItem> Get(uint dbNumber)
    {
      if (m_DbNumberDictionary.Count == 0 || !m_DbNumberDictionary.ContainsKey(dbNumber))
        return Enumerable.Empty<IIdentAdministrationItem>();

      // The stored list itself is returned, so a later Add or Remove on this number changes what
      // the caller holds.
      return m_DbNumberDictionary[dbNumber];
    }

    internal void Clean()
    {
      m_DbNumberDictionary.Clear();
    }
  }
}
