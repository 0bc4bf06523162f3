/*
 * A loadable component that the printing grid uses as an object factory. GetRootItems checks that
 * the context is a variable table core object and asks the target info cache whether the PLC is
 * supported; if it is, it creates a VarTablePrinting and returns that table's lines as the root
 * collection. The component also serves as the table's service, lazily loading the debug service
 * and core context from the working context's DLC manager, but not while detaching. Attach stores
 * the working context, PreDetach marks detaching and disposes the table, and Detach clears the
 * context. GetService exposes the component itself and the printed table's core object.
 */
using System;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
	/// <summary> Implements IDLC </summary>
	internal class VarTableViewPrinting : IDlc, IDomainGridObjectFactory, IServiceProvider, IVarTableViewPrinting, IDisposable
	{
		#region Fields

		private IWorkingContext m_WorkingContext;
		/// <summary>
		/// Set by PreDetach; stops the lazy getters from loading services once teardown has begun.
		/// </summary>
		private bool m_Detaching;

		// for manual dispose policy support
		private bool m_IsDisposed;
		private bool m_IsDisposing;

		// FrameControl
		private string m_Policy;
		// Data
		private IDomainGridObjectCollectionContext m_CollectionContext;
		/// <summary>
		/// Owned by this object: created in GetRootItems and disposed in Dispose.
		/// </summary>
		private VarTablePrinting m_VarTablePrinting;
		// Frame
		private ICoreContext m_CoreContext;
		// BlockLogic
		private IDebugService m_DebugService;

		#endregion

		#region Constructors

		/// <summary> Constructs VarTableViewPrinting </summary>
		public VarTableViewPrinting()
			: base()
		{
			// FrameControl
			m_CollectionContext = null;
			// Frame
			m_CoreContext = null;
			// BlockLogic
			m_DebugService = null;
			// State variables
			m_Detaching = false;
			// All state starts empty; nothing is loaded until Attach and GetRootItems run.
			m_IsDisposed = false;
			m_IsDisposing = false;
			m_Policy = null;
			m_VarTablePrinting = null;
			m_WorkingContext = null;
		}

		#endregion

		#region Public Properties

		#region IDLC

		public virtual string ClassName
		{
			// Uses the runtime type, so a derived class reports its own name.
			get { return this.GetType().Name; }
		}

		public virtual IWorkingContext WorkingContext
		{
			get { return m_WorkingContext; }
			// Only Attach and Detach change the context from outside this type.
			internal set { m_WorkingContext = value; }
		}

		public virtual PreDetachResults CanUnload
		{
			// Always reports the component as unloadable.
			get { return PreDetachResults.Unloadable; }
		}

		#endregion

		#region private and internal getter / setter


		public string Policy
		{
			get { return m_Policy; }
			set { m_Policy = value; }
		}

		public IDomainGridObjectCollectionContext CollectionContext
		{
			get { return m_CollectionContext; }
			set { m_CollectionContext = value; }
		}

		public VarTablePrinting VarTablePrinting
		{
			get { return m_VarTablePrinting; }
			set { m_VarTablePrinting = value; }
		}

		#endregion

		#region IVarTableViewPrinting

		public IDebugService DebugService
		{
			get
			{
				// Loaded on first access and cached. The getter returns null until a working
				// context is attached, or when the first access happens while detaching. Once
				// cached, the service is returned until Dispose clears it.
				if (m_DebugService == null)
				{
					if (WorkingContext != null && (Detaching == false))
					{
						m_DebugService = m_WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.DebugService") as IDebugService;
					}
				}
				return m_DebugService;
			}
		}

		#endregion

		#endregion

		#region Internal

		/// <summary> Indicates whether this object does currently detach or not </summary>
		internal bool Detaching
		{
			get { return m_Detaching; }
		}

		/// <summary>
		/// Indicates whether this VarTableViewPrinting is disposed.
		/// Manual dispose policy support.
		/// </summary>
		internal bool IsDisposed
		{
			get { return m_IsDisposed; }
		}

		/// <summary>
		/// Indicates whether this is disposing currently.
		/// Manual dispose policy support.
		/// </summary>
		internal bool IsDisposing
		{
			get { return m_IsDisposing; }
		}

		internal ICoreContext CoreContext
		{
			get
			{
				if (m_WorkingContext != null)
				{
					// Same lazy, cached pattern as DebugService; no load happens without a working
					// context or while detaching.
					if (m_CoreContext == null)
					{
						if (!m_Detaching)
						{
							m_CoreContext = m_WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext") as
							                ICoreContext;
						}
					}
				}
				return m_CoreContext;
			}
		}

		public CultureInfo CurrentProjectLanguage
		{
			get
			{
				// Without a core context the invariant culture is used instead of the project
				// language.
				if (CoreContext == null)
				{
					return CultureInfo.InvariantCulture;
				}
				return CoreContext.DefaultLanguage;
			}
		}

		#endregion

		#region Public Methods

		#region IDLC

		public virtual Boolean Attach(IWorkingContext workingContext)
		{
			// A null context is rejected by returning false, and the current state is left
			// unchanged.
			if (workingContext == null)
			{
				return false;
			}
			WorkingContext = workingContext;
			return true;
		}

		public IDlc Clone(IWorkingContext workingContext)
		{
			// The clone is a fresh instance attached to the given context; no policy, table or
			// cached service is copied.
			IDlc clone = new VarTableViewPrinting();
			clone.Attach(workingContext);
			return clone;
		}

		public virtual void Detach()
		{
			WorkingContext = null;
		}

		public virtual void PostAttach()
		{
			//Nothing needs to be done.
		}

		public virtual void PreDetach()
		{
			// The flag is set before Dispose so the lazy getters do not load services again during
			// teardown.
			m_Detaching = true;
			Dispose();
		}

		#endregion

		#region IDomainGridObjectFactory

		object IDomainGridObjectFactory.CreateSortCondition(SortOrder[] sortOrders, object context, string policy)
		{
			// Sorting requests always fail.
			throw new NotSupportedException("Sorting is not supported by the VarLineViewPrinting object.");
		}

		IDomainGridObjectCollection IDomainGridObjectFactory.GetRootItems(object context, string policy, IDomainGridObjectCollectionContext collContext)
		{
			// All three arguments are required, and the context must be a core object of the
			// variable table type.
			if (context == null)
				throw new ArgumentNullException("context");

			if (policy == null)
				throw new ArgumentNullException("policy");

			if (collContext == null)
				throw new ArgumentNullException("collContext");

			if (!(context is ICoreObject))
				throw new ArgumentException("Cannot initialize the VarTableViewPrinting Dlc. The argument 'context' was no core object!.", "context");

			var coreObject = (ICoreObject)context;

			if (!coreObject.IsTypeOf(VarTableData.FullName))
				throw new ArgumentException("Cannot initialize the VarTableViewPrinting Dlc. The argument 'context' had an invalid type " + coreObject.GetType().FullName + ". Only the type " + VarTableData.FullName + " is supported.", "context");

			// Loaded from the working context, so Attach must have succeeded before the grid asks
			// for root items.
			var TargetInfoCache = (ITargetInfoCache)m_WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.TargetInfoCache", false);
			var targetInfoContainer = TargetInfoCache.GetTargetInfoContainer(coreObject);
			// For an unsupported PLC, null is returned; no table is created and Policy and
			// CollectionContext keep their previous values.
			if (!targetInfoContainer.VersionInfo.IsPlcSupported)
			{
				// The loading from the interface dialog was faulty, do not initialize	
				return null;
			}

			Policy = policy;
			CollectionContext = collContext;
			// Creating the table runs its initialization, which reads DebugService from this
			// object.
			VarTablePrinting = new VarTablePrinting(this, coreObject);
			return (IDomainGridObjectCollection)VarTablePrinting.VarLines;
		}

		void IDomainGridObjectFactory.Initialize(string policy)
		{
			// Initialization only records the policy.
			Policy = policy;
		}

		bool IDomainGridObjectFactory.IsResponsibleForItem(IDomainGridObject item)
		{
			throw new NotSupportedException();
		}

		IDomainGridObject IDomainGridObjectFactory.Lookup(object context, object id)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region IServiceProvider Members

		public object GetService(Type serviceType)
		{
			#region always return this

			// IDlc and IDisposable requests always return this object, even after disposal.
			if (serviceType == typeof(IDlc))
			{
				return this;
			}

			if (serviceType == typeof(IDisposable))
			{
				return this;
			}

			#endregion

			// The core object is available only while a table exists and still has storage; after
			// Dispose this returns null.
			if (serviceType == typeof(ICoreObject) && VarTablePrinting != null && VarTablePrinting.Storage != null)
			{
				return VarTablePrinting.Storage.CoreObject;
			}

			return null;
		}

		#endregion

		#region ManualDisposingPolicy

		public void Dispose()
		{
			// Repeated or nested Dispose calls return without doing anything.
			if (m_IsDisposed || m_IsDisposing)
			{
				return;
			}

			m_IsDisposing = true;
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool cleanManagedResources)
		{
			if (cleanManagedResources)
			{
				if (m_VarTablePrinting != null)
				{
					// Disposing the table releases its ident-manager cookie, lines and debug
					// device.
					m_VarTablePrinting.Dispose();
					m_VarTablePrinting = null;
				}

				// The debug service reference is only dropped, not disposed; the core context and
				// working context are not cleared here.
				if (m_DebugService != null)
					m_DebugService = null;
				m_CollectionContext = null;
				m_Policy = null;

				m_IsDisposed = true;
			}
		}

		#endregion

		#endregion //public methods
	}
}
