using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
  internal sealed class IdentAdministrationUpdate
  {
    // We subscribe to ident changes to track changes in (possibly administrated) ident attributes which are the indexing criteria of the administration:
    // - if for example the name changes, and we find a corresponding administration item then the 
    //   administration must removed the corresponding item and add a new one
    // - if for example the type changes, and we find a corresponding administration item then the 
    //   administration must removed the corresponding item and add a new one from a different partition
    private IInternalIdentChangeBrokerSubscription m_IdentChangeBroker;
    private IIdentAdministration m_IdentAdministration;
    private IIdentAdministrationItemFactory m_AdministrationItemFactory;
    private ISymbolKeyFactory m_SymbolKeyFactory;
    private uint m_SubscriptionCookie;
    private bool m_IsSubscribed;

    internal IdentAdministrationUpdate(IInternalIdentChangeBrokerSubscription changeBroker, IIdentAdministration identAdministration,
      IIdentAdministrationItemFactory itemFactory, ISymbolKeyFactory symbolKeyFactory)
    {
      if (changeBroker == null)
        throw new ArgumentNullException("changeBroker");
      if (identAdministration == null)
        throw new ArgumentNullException("identAdministration");
      if (itemFactory == null)
        throw new ArgumentNullException("itemFactory");
      if (symbolKeyFactory == null)
        throw new ArgumentNullException("symbolKeyFactory");
      m_IdentChangeBroker = changeBroker;
      m_IdentAdministration = identAdministration;
      m_AdministrationItemFactory = itemFactory;
      m_SymbolKeyFactory = symbolKeyFactory;
      m_IsSubscribed = false;
      m_SubscriptionCookie = 0;
    }

    internal void Subscribe()
    {
      m_SubscriptionCookie = m_IdentChangeBroker.SubscribeForIdentDataChanges(UpdateIdentAdministrationDueToIdentChange);
      m_IsSubscribed = true;
    }

    internal void Unsubscribe()
    {
      if (m_IsSubscribed)
        m_IdentChangeBroker.Unsubscribe(m_SubscriptionCookie);
    }

    /// <summary>
    /// Re-indexes an administrated ident when one of its indexing criteria changes, by removing the
    /// old item and adding a fresh one.
    /// </summary>
    private void UpdateIdentAdministrationDueToIdentChange(IIdentPrivate ident, IdentAttributes changes)
    {
      // pre-conditions
      if (ident == null)
        throw new ArgumentNullException("ident");
      if (changes == null)
        throw new ArgumentNullException("changes");
      // Only idents with a positive RefId can be administrated, since GetById below keys on it.
      if (ident.RefId <= 0)
        throw new ArgumentException("No update notifications expected for idents with RefId 0 or negative RefId", "ident");

      // exit conditions
      if (!changes.HasAnyFlag())
        return; // no changes at all
      // A change that includes the stored comment id is ignored as a whole, even if other flags
      // are set as well.
      if (changes.HasFlag(BaseIdentAttributes.StoredCommentId)) // internal use only (LiteralConstants)
        return; // no change of administrated data
      IIdentAdministrationItem administratedItem = m_IdentAdministration.GetById(ident.RefId);
      if (administratedItem == null)
        return; // nothing has to be done because the ident does not exist in administration
      
      // do actual work
      IIdentAdministrationItemPrivate newItem = m_AdministrationItemFactory.Create(ident, m_SymbolKeyFactory);
      if (newItem == null)
        throw new IdentDictionaryFacadeException("Could not create IdentAdministrationItem for modified ident");
      if (!HasAdministratedDataChanged(newItem, administratedItem))
        return; // nothing has to be done because indexed data has not changed
      // Remove comes before Add so the same Id is never present twice; a changed type or DB number
      // then places the item in a different partition.
      m_IdentAdministration.Remove(administratedItem.Id);
      m_IdentAdministration.Add(newItem);
    }

    /// <summary>
    /// Only type, DB number, name path and symbol key are indexing criteria; other attribute
    /// changes leave the item in place.
    /// </summary>
    private bool HasAdministratedDataChanged(IIdentAdministrationItem newItem, IIdentAdministrationItem administratedItem)
    {
      return newItem.IdentType != administratedItem.IdentType ||
             !IsDbNumberEqual(newItem.DbNumberProvider, administratedItem.DbNumberProvider) ||
             !IsNamePathEqual(newItem.NamePathProvider, administratedItem.NamePathProvider) ||
             !IsSymbolEqual(newItem.SymbolKeyProvider, administratedItem.SymbolKeyProvider);
    }

    /// <summary>
    /// Two null providers count as equal, while exactly one null counts as changed.
    /// </summary>
    private bool IsDbNumberEqual(IDbNumberProvider x, IDbNumberProvider y)
    {
      return x == null && y == null ||
             x != null && y != null && x.GetDbNumber() == y.GetDbNumber();
    }

    private bool IsNamePathEqual(INamePathProvider x, INamePathProvider y)
    {
      if (x == null && y == null)
        return true;
      if ((x == null && y != null) ||
          (x != null && y == null))
        return false;
      // Each name path is materialized once so that its count and elements are read from the same
      // snapshot.
      var namePathX = x.GetNamePath().ToList();
      var namePathY = y.GetNamePath().ToList();
      if (namePathX.Count != namePathY.Count)
        return false;
      for (int i = 0; i < namePathX.Count; i++)
      {
        // Elements are compared with the != operator, so for strings this is an ordinal,
        // case-sensitive comparison.
        if (namePathX[i] != namePathY[i])
          return false;
      }
      return true;
    }

    private bool IsSymbolEqual(ISymbolKeyProvider x, ISymbolKeyProvider y)
    {
      return x == null && y == null ||
             x != null && y != null && x.GetSymbolKey().Equals((object)y.GetSymbolKey());
    }
  }
}
