/*
 * Stands in for the ident dictionary while nobody has registered to use the IdentManager. It
 * accepts the same calls as IdentDictionaryFacade through the same two interfaces, but keeps no
 * state, and every member immediately throws IdentDictionaryFacadeException via one shared helper.
 * Any query, count, add, remove, purge or clear made before Register() therefore fails at the call
 * site instead of returning an empty result. The `return null` and `return 0` statements after the
 * helper call are never reached at run time.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
	/// <summary>
	/// Implements both interfaces so it can be used wherever the real facade is expected; none of
	/// its members has an effect other than throwing.
	/// </summary>
	internal class IdentDictionaryDummy: IIdentDictionaryFacadeIdent, IIdentAdministrationFacade
	{
		/// <summary>
		/// Only validates the argument: a null manager throws ArgumentNullException, and a non-null
		/// one is not stored because no member needs it.
		/// </summary>
		public IdentDictionaryDummy(BaseIdentManager identManager)
		{
			if (identManager == null)
			{
				throw new System.ArgumentNullException("identManager");
			}
		}

		/// <summary>
		/// Static and stateless, so every member throws the same message; the message names the
		/// Register()/Unregister() pairing callers must follow before and after using the
		/// IdentManager.
		/// </summary>
		private static void ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException()
		{
			throw new IdentDictionaryFacadeException("This IdentManager instance can not be used, because no one registered for usage. Please, call Register() before working with the IdentManager. And don't forget to call Unregister() when you are done.");
		}

		/// <summary>
		/// The public members can be called directly on this class, while the explicitly
		/// implemented ones are reachable only through the interface type; both kinds throw in the
		/// same way.
		/// </summary>
		public void RemoveFromGlobalConstDictionary(IConstant ident)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		void IIdentDictionaryFacadeIdent.RemoveFromSymbolicDictionary(ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		void IIdentDictionaryFacadeIdent.AddToSymbolicDictionary(ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		void IIdentDictionaryFacadeIdent.AddToRefIdDictionary(IIdent ident)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		void IIdentDictionaryFacadeIdent.AddToConstDbAccDictionary(int dbNum, IIdent ident)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		IInterfaceAccessTree IIdentDictionaryFacadeIdent.InterfaceAccessTree
		{
			get
			{
				ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
				// The compiler cannot see that the helper always throws, so a value must still be
				// returned; this line never runs.
				return null;
			}
		}

		ISimaticStorageTree IIdentDictionaryFacadeIdent.SimaticStorageTree
		{
			get
			{
				ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
				return null;
			}
		}

		void IIdentDictionaryFacadeIdent.RemoveFromRefIdDictionary(int refId)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		void IIdentDictionaryFacadeIdent.RemoveFromConstDbAccDictionary(int dbNum, IIdent ident)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		public System.Collections.Generic.IList<IConstant> GetGlobalConstants(bool searchForTemp)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		/// <summary>
		/// Unlike IdentDictionaryFacade, which reports 0 when it has no persistent store, the count
		/// here throws, so callers cannot read a count before registering.
		/// </summary>
		int IIdentAdministrationFacade.CountPers
		{
			get
			{
				ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
				return 0;
			}
		}

		int IIdentAdministrationFacade.CountTemp
		{
			get
			{
				ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
				return 0;
			}
		}

		public void Remove(IIdent ident)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		public void Add(IIdent ident)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		IIdent IIdentAdministrationFacade.Get(int refId)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		public System.Collections.Generic.ICollection<IIdent> GetCollectionOfPersistentIdents()
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		System.Collections.Generic.IEnumerable<IIdent> IIdentAdministrationFacade.GetEnumeratorForPersistentIdents()
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		System.Collections.Generic.IList<IIdent> IIdentAdministrationFacade.GetConstDbAccesses(int dbNum, IdentSearchMode mode)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		System.Collections.Generic.IEnumerable<IIdent> IIdentAdministrationFacade.GetEnumeratorForPersistentIdents(bool getDependentObjectsFirst)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		System.Collections.Generic.IEnumerable<IIdent> IIdentAdministrationFacade.GetEnumeratorForPersistentIdents(System.Type identType, bool deep)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		System.Collections.Generic.IEnumerable<IIdent> IIdentAdministrationFacade.GetEnumeratorForTemporaryIdents(System.Type identType, bool deep)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		System.Collections.Generic.IEnumerable<IIdent> IIdentAdministrationFacade.GetEnumeratorForTemporaryIdents()
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		System.Collections.Generic.IEnumerable<IIdent> IIdentAdministrationFacade.GetEnumeratorForAllIdents()
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		System.Collections.Generic.IEnumerable<IIdent> IIdentAdministrationFacade.GetEnumeratorForAllIdents(System.Type identType, bool deep)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		/// <summary>
		/// Throws even though there is nothing to purge, so cleanup code that runs before
		/// Register() also fails.
		/// </summary>
		int IIdentAdministrationFacade.Purge()
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return 0;
		}

		IIdent IIdentAdministrationFacade.GetFromSymbolicDictionary(ISymbolicDictionaryKey key, IdentSearchMode searchMode)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		IIdent IIdentAdministrationFacade.GetFromSymbolicDictionary(IdentBl.Interfaces.IIdentPrivate ident, IdentSearchMode searchMode)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		/// <summary>
		/// Clearing is refused like every other call, so code that calls Clear() must run only
		/// while someone is registered.
		/// </summary>
		void IIdentAdministrationFacade.Clear()
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
		}

		System.Collections.Generic.IList<IInterfaceAccess> IIdentAdministrationFacade.GetPersistentInterfaceAccesses(string key, IdentTreeAccessMode mode)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}

		System.Collections.Generic.IList<ISimaticStorage> IIdentAdministrationFacade.GetPersistentSimaticStorages(string key, IdentTreeAccessMode mode)
		{
			ThrowNoOneIsRegisteredToTheIdentDictionaryFacadeException();
			return null;
		}
	}
}
