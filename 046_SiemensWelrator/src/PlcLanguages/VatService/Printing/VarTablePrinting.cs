/*
 * Wraps one variable table core object for printing. The constructor creates storage for the
 * object. BasicInitialization then gets a debug device for the table's target from the owning
 * view's debug service, registers read-only with the ident manager, and builds the line
 * collection, handing it this table. Lines and value adapters reach the ident manager, debug
 * device, service and force flag through this table. Dispose releases the ident-manager cookie,
 * the line collection and the debug device in that order and drops the storage; after that
 * IdentManager and IsForceTable can no longer be read.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.VatService.Businesslogic.GenericResourceKeys;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.ClientContextMessage;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
	/// <summary> Implements IVarTable </summary>
	internal class VarTablePrinting : IVarTablePrinting, IDisposable
	{
		#region Fields

		private IVarTableStorage m_Storage; // is null after dispose called
		private VarTableViewPrinting m_Service; // is null after dispose called
		private VarLinePrintingCollection m_VarLinePrintingCollection; // is null after dispose called

		// for manual dispose policy support
		private bool m_IsDisposed;
		/// <summary>
		/// Set at the start of Dispose, so a nested Dispose call made during cleanup returns
		/// immediately.
		/// </summary>
		private bool m_IsDisposing;

		private IIdentManagerCookie m_IdentManagerRegisterCookie; // is null after dispose called!
		private IDebugDevice m_DebugDevice; // is null after dispose called!

		#endregion

		#region Properties

		public IVarLinePrintingCollection VarLines
		{
			get { return m_VarLinePrintingCollection; }
		}

		internal bool IsDisposed
		{
			get { return m_IsDisposed; }
		}

		internal bool IsDisposing
		{
			get { return m_IsDisposing; }
		}

		public IVarTableStorage Storage
		{
			get { return m_Storage; }
		}

		public IIdentManager IdentManager
		{
			// Valid only between BasicInitialization and Dispose, because the cookie field is null
			// outside that span.
			get { return (IIdentManager)m_IdentManagerRegisterCookie.IdentManager; }
		}

		public IVarTableViewPrinting Service
		{
			get { return m_Service; }
		}

		public IDebugDevice DebugDevice
		{
			get { return m_DebugDevice; }
		}

		/// <summary> Indicates whether the this VarTable is a force table. </summary>
		public bool IsForceTable
		{
			// Read from storage on each access, so it depends on m_Storage, which is null after
			// Dispose.
			get { return m_Storage.IsForceTable; }
		}

		#endregion

		#region Constructors

		/// <summary> Constructs VarTablePrinting </summary>
		public VarTablePrinting(VarTableViewPrinting service, ICoreObject coreObject)
		{
			// Storage is created first because BasicInitialization and GetTarget both read it.
			m_Storage = new VarTableStorage(coreObject, null);
			// The service must be assigned before BasicInitialization, which reads its
			// DebugService.
			m_Service = service;
			BasicInitialization();
		}

		#endregion

		#region Public Methods

		public ICoreObject GetTarget()
		{
			// Resolves the target from the table's core object; the debug device and the value
			// range checks use it.
			return Storage.CoreObject.GetTarget();
		}

		#endregion

		#region ManualDisposingPolicy

		public void Dispose()
		{
			// Makes repeated Dispose calls no-ops.
			if (m_IsDisposed || m_IsDisposing)
				return;

			m_IsDisposing = true;
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion



		#region Private and Protected Methods

		private void BasicInitialization()
		{
			if (Storage == null)
				throw new VatServiceException("Cannot initialize the VarLinePrinting. The VarTable CoreObject of 'm_VarTablePrinting' is null.");

			#region DebugDeviceRegister

			ICoreObject target = GetTarget();
			// The debug device is created per table for its target, and this table disposes it.
			m_DebugDevice = Service.DebugService.GetDevice(target);

			#endregion

			#region IdentManagerRegister

			IIdentManager identManager = IdentManagerUtilities.GetIdentManagerFor(Storage.CoreObject);
			// The cookie is kept so that Dispose can end the read-only registration; IdentManager
			// is read through it.
			m_IdentManagerRegisterCookie = identManager.Register(IdentManagerRegisterMode.Readonly);

			#endregion

			#region Initialize Collection

			// Get collection object
			IVarLineCollectionStorage collection = m_Storage.GetVarLineCollectionStorage();

			// Create Collection
			m_VarLinePrintingCollection = new VarLinePrintingCollection(this, collection);

			#endregion
		}

		/// <summary>The basic disposable pattern</summary>
		/// <param name="cleanManagedResources">TRUE to clean managed resources</param>
		private void Dispose(bool cleanManagedResources)
		{
			if (cleanManagedResources)
			{
				// Each resource is disposed once and its field set to null, so a second cleanup
				// pass would skip it.
				if (m_IdentManagerRegisterCookie != null)
				{
					m_IdentManagerRegisterCookie.Dispose();
					m_IdentManagerRegisterCookie = null;
				}

				if (m_VarLinePrintingCollection != null)
				{
					m_VarLinePrintingCollection.Dispose();
					m_VarLinePrintingCollection = null;
				}

				if (m_DebugDevice != null)
				{
					m_DebugDevice.Dispose();
					m_DebugDevice = null;
				}

				// Storage is only dropped, not disposed.
				m_Storage = null;
				m_IsDisposed = true;
			}
		}

		#endregion
	}
}
