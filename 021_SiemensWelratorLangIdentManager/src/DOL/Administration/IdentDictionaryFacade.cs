using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
	/// <summary>
	/// Routes each call to the temporary or the persistent store. The route depends on
	/// IsTemporary() of the ident or of its RefId. The persistent store may be absent; then every
	/// call that needs it throws IdentDictionaryFacadeException, while temporary-only calls go on
	/// working.
	/// </summary>
	internal class IdentDictionaryFacade : IIdentDictionaryFacadeIdent, IIdentAdministrationFacade
	{
		#region Fields

		/// <summary>
		/// A facade for temporary idents.
		/// </summary>
		protected TempIdentDictionaryFacade m_TempIdentDictionary;

		/// <summary>
		/// A facade for persistent idents.
		/// </summary>
		protected PersIdentDictionaryFacade m_PersIdentDictionary;

		#endregion

		#region Properties

		/// <summary>
		/// Gets a facade for temporary idents.
		/// </summary>
		internal IIdentDictionaryFacadeIdent TempIdentDictionaryFacade
		{
			get
			{
				return m_TempIdentDictionary;
			}
		}

		/// <summary>
		/// Gets a facade for persistent idents.
		/// </summary>
		internal IIdentDictionaryFacadeIdent PersIdentDictionaryFacade
		{
			get
			{
				return m_PersIdentDictionary;
			}
		}

		#endregion

		#region Ctor
		/// <summary>
		/// Internal constructor to avoid ordinary generation of this object. Creates an IdentDictionaryFacade instance.
		/// </summary>
		/// <param name="isPersistentFacade">A value indicating whether the facade object to create must be persistent or not.</param>
		internal IdentDictionaryFacade(bool isPersistentFacade)
		{
			// The temporary store is always created. Members such as Purge,
			// GetEnumeratorForTemporaryIdents and the TemporaryOnly searches use it without a null
			// check.
			m_TempIdentDictionary = new TempIdentDictionaryFacade();
			// With false, m_PersIdentDictionary stays null. That null is the "persistent idents
			// not supported" state tested throughout this class.
			if (isPersistentFacade == true)
			{
				m_PersIdentDictionary = new PersIdentDictionaryFacade();
			}
		}
		#endregion

		#region Methods

		#region IdentDictionary

		/// <summary>
		/// Removes the ident with the given key from the symbolic dictionary.
		/// </summary>
        /// <param name="symbolicDictionaryKey">The symbolic dictionary key.</param>
		/// <param name="ident">The ident.</param>
		public void RemoveFromSymbolicDictionary(ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident)
		{
			// Which store is used is decided by the ident itself. If its temporary flag changes
			// between an add and a remove, the remove goes to the other store.
			if (ident.IsTemporary())
				TempIdentDictionaryFacade.RemoveFromSymbolicDictionary(symbolicDictionaryKey, ident);
			else if (this.PersIdentDictionaryFacade != null)
				this.PersIdentDictionaryFacade.RemoveFromSymbolicDictionary(symbolicDictionaryKey, ident);
			else
				ThrowPersistentIdentsNotSupportedException();
		}

		/// <summary>
		/// Adds the ident with the given key to the symbolic dictionary.
		/// </summary>
		/// <param name="symbolicDictionaryKey">The symbolic dictionary key.</param>
		/// <param name="ident">The ident.</param>
		public void AddToSymbolicDictionary( ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident)
		{
			if (ident.IsTemporary())
				TempIdentDictionaryFacade.AddToSymbolicDictionary(symbolicDictionaryKey, ident);
			else if (this.PersIdentDictionaryFacade != null)
				this.PersIdentDictionaryFacade.AddToSymbolicDictionary(symbolicDictionaryKey, ident);
			else
				ThrowPersistentIdentsNotSupportedException();
		}

		/// <summary>
		/// Adds the ident with the given key to the refId dictionary.
		/// </summary>
		/// <param name="ident">The ident.</param>
		public void AddToRefIdDictionary(IIdent ident)
		{
			if (ident.IsTemporary())
				TempIdentDictionaryFacade.AddToRefIdDictionary(ident);
			else if (this.PersIdentDictionaryFacade != null)
				this.PersIdentDictionaryFacade.AddToRefIdDictionary(ident);
			else
				ThrowPersistentIdentsNotSupportedException();
		}

		/// <summary>
		/// Adds the ident to the const Db acc dictionary.
		/// </summary>
		/// <param name="dbnum">DB number</param>
		/// <param name="ident">The ident to add.</param>
		public void AddToConstDbAccDictionary(int dbnum, IIdent ident)
		{
			if (ident.IsTemporary())
				TempIdentDictionaryFacade.AddToConstDbAccDictionary(dbnum, ident);
			else if (this.PersIdentDictionaryFacade != null)
				this.PersIdentDictionaryFacade.AddToConstDbAccDictionary(dbnum, ident);
			else
				ThrowPersistentIdentsNotSupportedException();
		}

        /// <summary>
        /// Returns null, rather than throwing, when there is no persistent store. The lookup
        /// methods below check for the store before using it.
        /// </summary>
        public IInterfaceAccessTree InterfaceAccessTree
        {
            get
            {

                if(this.PersIdentDictionaryFacade != null)
                {
                    return this.PersIdentDictionaryFacade.InterfaceAccessTree;
                }

                return null;
            }
        }

        public ISimaticStorageTree SimaticStorageTree
        {
            get
            {

                if (this.PersIdentDictionaryFacade != null)
                {
                    return this.PersIdentDictionaryFacade.SimaticStorageTree;
                }

                return null;
            }
        }

		/// <summary>
		/// Removes the ident with the given key from the refId dictionary.
		/// </summary>
		/// <param name="refId">The key.</param>
		public void RemoveFromRefIdDictionary(int refId)
		{
			// Only the number is available here, so the RefId cast decides the store by the number
			// alone.
			if (((RefId)refId).IsTemporary())
				TempIdentDictionaryFacade.RemoveFromRefIdDictionary(refId);
			else if (this.PersIdentDictionaryFacade != null)
				this.PersIdentDictionaryFacade.RemoveFromRefIdDictionary(refId);
			else
				ThrowPersistentIdentsNotSupportedException();
		}

		/// <summary>
		/// Removes the ident from the const Db acc dictionary.
		/// </summary>
		/// <param name="dbnum">The DB number.</param>
		/// <param name="ident">The ident to remove.</param>
		public void RemoveFromConstDbAccDictionary(int dbnum, IIdent ident)
		{
			if (ident.IsTemporary())
				TempIdentDictionaryFacade.RemoveFromConstDbAccDictionary(dbnum, ident);
			else if (this.PersIdentDictionaryFacade != null)
				this.PersIdentDictionaryFacade.RemoveFromConstDbAccDictionary(dbnum, ident);
			else
				ThrowPersistentIdentsNotSupportedException();
		}

		#endregion

		#region IIdentAdministrationFacade Members

		/// <summary>
		/// Removes the specified ident.
		/// </summary>
		/// <param name="ident">The ident.</param>
		public void Remove(IIdent ident)
		{
			if (ident.IsTemporary())
				m_TempIdentDictionary.Remove(ident);
			else
				if (m_PersIdentDictionary != null)
					m_PersIdentDictionary.Remove(ident);
				else
					ThrowPersistentIdentsNotSupportedException();
		}

		/// <summary>
		/// Counts the number of persistent idents.
		/// </summary>
		/// <value>
		/// The number of persistent idents.
		/// </value>
		public int CountPers
		{
			get
			{
				// With no persistent store the count is 0 instead of an exception, unlike Add,
				// Remove and Get.
				if (m_PersIdentDictionary != null)
					return m_PersIdentDictionary.Count;

				return 0;
			}
		}

		/// <summary>
		/// Counts the number of temporary idents.
		/// </summary>
		/// <value>
		/// The number of temporary idents.
		/// </value>
		public int CountTemp
		{
			get
			{
				// Always true after construction, since the constructor always creates the
				// temporary store.
				if (m_TempIdentDictionary != null)
					return m_TempIdentDictionary.Count;

				return 0;
			}
		}

		/// <summary>
		/// Adds the ident.
		/// </summary>
		/// <param name="ident">The ident.</param>
		public void Add(IIdent ident)
		{
			if (ident.IsTemporary())
				m_TempIdentDictionary.Add(ident);
			else
				if (m_PersIdentDictionary != null)
					m_PersIdentDictionary.Add(ident);
				else
					ThrowPersistentIdentsNotSupportedException();
		}

		/// <summary>
		/// Gets the ident with the specified ref id.
		/// </summary>
		/// <param name="refId">RefId of the object.</param>
		/// <returns>The ident or null if no such ident exists.</returns>
		public IIdent Get(int refId)
		{
			// Stays null when no ident has the refId. It also stays null on the throwing branch,
			// though that branch never returns.
			IIdent ret = null;

			if (((RefId)refId).IsTemporary())
				ret = m_TempIdentDictionary.Get(refId);
			else
				if (m_PersIdentDictionary != null)
					ret = m_PersIdentDictionary.Get(refId);
				else
					ThrowPersistentIdentsNotSupportedException();

			return ret;
		}

		/// <summary>
		/// Gets an enumerator for persistent idents. Elements will be returned in no particular order.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public System.Collections.Generic.IEnumerable<IIdent> GetEnumeratorForPersistentIdents()
		{
			System.Collections.Generic.IEnumerable<IIdent> ret = null;
			if (m_PersIdentDictionary != null)
				ret = m_PersIdentDictionary.GetEnumeratorForIdents();
			else
				ThrowPersistentIdentsNotSupportedException();

			return ret;
		}

		/// <summary>
		/// Gets the constant db accesses to one DB.
		/// </summary>
		/// <param name="dbNum">The db num. 0 for no db (global prefix).</param>
		/// <param name="mode">The mode of search.</param>
		/// <returns>An ordered list of the DB accesses; can be empty, but not null</returns>
		public IList<IIdent> GetConstDbAccesses(int dbNum, IdentSearchMode mode)
		{
			IList<IIdent> ret = null;
			// Every mode except TemporaryOnly, including AllIdents, searches only the persistent
			// store. That makes this the one lookup where AllIdents does not merge the temporary
			// idents.
			switch (mode)
			{
				case IdentSearchMode.TemporaryOnly:
					ret = m_TempIdentDictionary.GetConstDbAccesses(dbNum);
					break;

				default:
					if (m_PersIdentDictionary != null)
						ret = m_PersIdentDictionary.GetConstDbAccesses(dbNum);
					else
						ThrowPersistentIdentsNotSupportedException();

					break;
			}

			return ret;
		}

		/// <summary>
		/// Gets an enumerator for persistent idents in a given order.
		/// </summary>
		/// <param name="getDependentObjectsFirst">if set to <c>true</c> [get dependent objects first].</param>
		/// <returns></returns>
		public IEnumerable<IIdent> GetEnumeratorForPersistentIdents(bool getDependentObjectsFirst)
		{
			if (m_PersIdentDictionary != null)
				return m_PersIdentDictionary.GetEnumeratorForIdents(getDependentObjectsFirst);
			else
				ThrowPersistentIdentsNotSupportedException();

			return null;
		}

		/// <summary>
		/// Gets an enumerator for temporary idents of a given type.
		/// </summary>
		/// <param name="identType">Desired type of idents if <c>null</c> all temporary objects will be searched.</param>
		/// <param name="deep">if <c>true</c> a type hierarchy will be taken into consideration.</param>
		/// <returns>Enumerator for temporary idents of a given type.</returns>
		public IEnumerable<IIdent> GetEnumeratorForTemporaryIdents(System.Type identType, bool deep)
		{
			// The final false argument is passed the same way for the persistent store.
			System.Collections.Generic.IEnumerable<IIdent> ret = m_TempIdentDictionary.GetEnumeratorForIdents(identType, deep, false);
			return ret;
		}

		/// <summary>
		/// Gets an enumerator for persistent idents of a given type.
		/// </summary>
		/// <param name="identType">Desired type of idents if <c>null</c> all persistent objects will be searched.</param>
		/// <param name="deep">if <c>true</c> a type hierarchy will be taken into consideration.</param>
		/// <returns>Enumerator for persistent idents of a given type.</returns>
		public IEnumerable<IIdent> GetEnumeratorForPersistentIdents(System.Type identType, bool deep)
		{
			IEnumerable<IIdent> ret = null;

			if (m_PersIdentDictionary != null)
				ret = m_PersIdentDictionary.GetEnumeratorForIdents(identType, deep, false);
			else
				ThrowPersistentIdentsNotSupportedException();

			return ret;
		}

		/// <summary>
		/// Gets an enumerator for temporary idents. Elements will be returned in no particular order.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.IEnumerable<IIdent> GetEnumeratorForTemporaryIdents()
		{
			System.Collections.Generic.IEnumerable<IIdent> ret = m_TempIdentDictionary.GetEnumeratorForIdents();
			return ret;
		}

		/// <summary>
		/// Gets an enumerator for all idents.
		/// </summary>
		/// <returns>Enumerator for all idents.</returns>
		public IEnumerable<IIdent> GetEnumeratorForAllIdents()
		{
			// Persistent idents come first, then temporary ones. Checking the store first avoids
			// the throw that GetEnumeratorForPersistentIdents would raise.
			if (m_PersIdentDictionary != null)
				return ((IIdentAdministrationFacade)this).GetEnumeratorForPersistentIdents().Concat(((IIdentAdministrationFacade)this).GetEnumeratorForTemporaryIdents());
			else
				return ((IIdentAdministrationFacade)this).GetEnumeratorForTemporaryIdents();
		}

		/// <summary>
		/// Gets an enumerator for all idents of a given type.
		/// </summary>
		/// <param name="identType">Desired type of idents.</param>
		/// <param name="deep">if <c>true</c> a type hierarchy will be taken into consideration.</param>
		/// <returns>Enumerator for all idents of a given type.</returns>
		public IEnumerable<IIdent> GetEnumeratorForAllIdents(System.Type identType, bool deep)
		{
			// Without a persistent store only the temporary idents are returned, as the
			// no-argument overload does.
			if (m_PersIdentDictionary == null)
				return GetEnumeratorForTemporaryIdents(identType, deep);
			return GetEnumeratorForPersistentIdents(identType, deep).Concat(GetEnumeratorForTemporaryIdents(identType, deep));
		}

		/// <summary>
		/// Purges all temporary idents from the lists and lookups that can be cleared during user call. E.g. N signs, DAC, DACTS signs, NLRs and PAS.
		/// </summary>
		/// <returns>The number of idents purged.</returns>
		public int Purge()
		{
			// Only temporary idents are purged, and the persistent store is never touched. The
			// result is the count reported by the temporary store.
			int ret = m_TempIdentDictionary.Purge();

			return ret;
		}

		/// <summary>
		/// Gets an ident with the given key (from symbolic dictionary).
		/// </summary>
		/// <param name="ident">The ident that serves as key.</param>
        /// <param name="searchMode"></param>
        /// <returns>The corresponding ident.</returns>
		public IIdent GetFromSymbolicDictionary(IIdentPrivate ident, IdentSearchMode searchMode)
		{
			// Convenience overload. The lookup is done with the symbolic key the ident yields.
			ISymbolicDictionaryKey key = ident.GetSymbolicDictionaryKeyPrivate();
			return GetFromSymbolicDictionary(key, searchMode);
		}

		/// <summary>
		/// Gets an ident with the given key (from symbolic dictionary).
		/// </summary>
		/// <param name="key">The key.</param>
        /// <param name="searchMode"></param>
        /// <returns>The corresponding ident.</returns>
		public IIdent GetFromSymbolicDictionary(ISymbolicDictionaryKey key, IdentSearchMode searchMode)
		{
			IIdent ret = null;
			switch (searchMode)
			{
				case IdentSearchMode.AllIdents:
				default:
					// The persistent store wins. A temporary ident is returned only if no
					// persistent ident has the same key. The ?. lets this mode work without a
					// persistent store.
					ret = m_PersIdentDictionary?.GetFromSymbolicDictionary(key);
					if (ret == null)
						ret = m_TempIdentDictionary.GetFromSymbolicDictionary(key);
					break;

				// Unlike AllIdents, this mode throws when there is no persistent store instead of
				// returning null.
				case IdentSearchMode.PersistentOnly:
					if (m_PersIdentDictionary != null)
						ret = m_PersIdentDictionary.GetFromSymbolicDictionary(key);
					else
						ThrowPersistentIdentsNotSupportedException();

					break;

				case IdentSearchMode.TemporaryOnly:
					ret = m_TempIdentDictionary.GetFromSymbolicDictionary(key);
					break;
			}

			return ret;
		}

		/// <summary>
		/// Debug-only hook for suspending the check of the refId list against the symbol list. Does nothing.
		/// </summary>
		[Conditional("DEBUG")]
		public void SuspendCheckRefIdListAgainstSymbolicList()
		{
		}

		/// <summary>
		/// Debug-only hook for resuming the check of the refId list against the symbol list. Does nothing.
		/// </summary>
		[Conditional("DEBUG")]
		public void ResumeCheckRefIdListAgainstSymbolicList()
		{
		}

		/// <summary>
		/// Throws the persistent idents not supported exception.
		/// </summary>
		private static void ThrowPersistentIdentsNotSupportedException()
		{
			throw new IdentDictionaryFacadeException("The creation and storage of persistent idents is not supported in this IdentManager");
		}
		#endregion

		#endregion

        /// <summary>
        /// Clears all idents out of the IdentManager
        /// </summary>
        public void Clear()
        {
            // The persistent store is optional, so ?. skips it; the temporary store always exists.
            m_TempIdentDictionary.ClearDictionaries();
            m_PersIdentDictionary?.ClearDictionaries();
        }

        /// <summary>
        /// For the given identifier or its sub-identifiers returns all IInterfaceAccess idents.
        /// Map of the key is the identifier.
        /// </summary>
        public IList<IInterfaceAccess> GetPersistentInterfaceAccesses(string key, IdentTreeAccessMode mode)
        {
            if (m_PersIdentDictionary == null)
                ThrowPersistentIdentsNotSupportedException();
            return InterfaceAccessTree.GetInterfaceItems(key, mode);
        }

        /// <summary>
        /// For the given identifier returns all ISimaticStorage idents.
        /// </summary>
        /// <param name="key">The name of key. If it is null than all SimaticStorages are returned.</param>
        /// <param name="mode">The mode that specifies which elements must be used to search for.</param>
        /// <returns>All corresponding ISimaticStorages</returns>
        public IList<ISimaticStorage> GetPersistentSimaticStorages(string key, IdentTreeAccessMode mode)
        {
            // Both NodeAndChilds and ChildsOnly map to true, so the tree cannot tell them apart.
            // Any other mode passes false.
            bool getOnlyChilds = (mode == IdentTreeAccessMode.NodeAndChilds) || (mode == IdentTreeAccessMode.ChildsOnly);
            if (m_PersIdentDictionary == null)
                ThrowPersistentIdentsNotSupportedException();
            return SimaticStorageTree.GetSimaticStorages(key, getOnlyChilds);
        }
    }
}
