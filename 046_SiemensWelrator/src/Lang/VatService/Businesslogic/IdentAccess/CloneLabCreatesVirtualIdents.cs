namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
	using Siemens.Welrator.Lang.CrossReference.DOLExternal;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
	using System;

	/// <summary>
	/// Represents a CloneLab that is used to create Idents that never be stored to the ident manager that 
	/// manages the psrtd_s_parsedVatEntryIdents.
	/// </summary>
	internal sealed class CloneLabCreatesVirtualIdents : IIdentCloneLab, IDisposable
	{
		#region Properties

		/// <summary>
		/// The ident cloner
		/// </summary>
		private IIdentDepository IdentCloner
		{
			get
			{
				return (IIdentDepository)m_IdentClonerCookie.IdentManager;
			}
		}

		#endregion Properties

		#region Public API

		/// <summary>
		/// Constructor
		/// </summary>
		public CloneLabCreatesVirtualIdents(IIdentManagerCookie cloneLabCookie)
		{
			if (cloneLabCookie == null)
			{
				throw new ArgumentNullException("cloneLabCookie");
			}

			// The IdentCloner property casts the cookie's manager to IIdentDepository without
			// checking, so any other manager type has to be rejected here.
			if (!(cloneLabCookie.IdentManager is IIdentDepository))
			{
				throw new ArgumentException("The ident manager cookie must reference a IIdentDepository.", "cloneLabCookie");
			}

			m_IdentClonerCookie = cloneLabCookie;
		}

		/// <summary>
		/// Returns null if there is no ident with this id
		/// </summary>
		/// <param name="refId"></param>
		/// <returns></returns>
		public IIdent Get(int refId)
		{
			return this.IdentCloner.Get(refId);
		}

		/// <summary>
		/// See Interface for documentation
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="ident"></param>
		public T Clone<T>(T ident) where T : IIdent
		{
			// The copy goes only into this lab's own depository and never into the ident manager
			// that holds the parsed entries.
			T newIdent = (T)IdentCloner.DepositIdent((IIdent)ident);
			return newIdent;
		}

		/// <summary>
		/// Releases the ident from the clone lab, if there is an ident with refId
		/// </summary>
		/// <param name="refId"></param>
		public void Release(int refId)
		{
			// An unknown or already released refId is ignored, so calling Release again does
			// nothing.
			IIdent ident = Get(refId);
			if (ident != null)
			{
				IdentCloner.ReleaseIdent(ident);
			}
		}

		#endregion Public API

		#region VAT Internal
		/// <summary>
		/// Deposit where the ident manager is stored
		/// </summary>
		private IIdentManagerCookie m_IdentClonerCookie;
		#endregion VAT Internal

		#region IDisposable Members
		/// <summary cref="IDisposable.Dispose">
		/// Releases the ident manager cookie
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		internal void Dispose(bool cleanManagedResources)
		{
			// Only the managed path does any work, so calling with false does nothing.
			if (cleanManagedResources)
			{
				((IDisposable)this.m_IdentClonerCookie).Dispose();
				// After this, every member that reaches the depository fails because the cookie is
				// null.
				this.m_IdentClonerCookie = null;
			}
		}

		#endregion
	}
}
