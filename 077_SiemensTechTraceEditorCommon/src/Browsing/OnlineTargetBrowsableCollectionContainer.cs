/*
 * Extends a sorted container for an offline software target so that it holds a collection of the
 * matching online target's related objects only while that target is online. The constructor
 * obtains the online service and the state change provider and registers callbacks for going
 * online and going offline. If the service is already online, it runs the online callback at once.
 * Going online builds the collection through BrowsableCollectionTools with this class's iterator
 * factories. Going offline removes and disposes it, so the next online transition can rebuild it.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.TechTrace.Editor.Common.OnlineService;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common._Helper.CoreObject;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
	internal class OnlineTargetBrowsableCollectionContainer
		: BrowsableCollectionSortedContainer
	{
		#region fields

		private readonly ICoreObject m_CoreOfflineTarget;
		private readonly string[] m_RelationNames;

		private readonly IWorkingContext m_WorkingContext;
		private IOnlineService m_OnlineService;

		private IOnlineStateChangedProvider m_StateChangedProvider;
		private OnlineStateChangeNotification m_OnlineStateChangeNotification;

		/// <summary>
		/// Will be set if the onlineService is started and a OnlineObject could be found.
		/// </summary>
		private IBrowsableCollection m_CoreObjectCollection;

		#endregion

		#region constructors

		internal OnlineTargetBrowsableCollectionContainer(ICoreObject coreOfflineTarget, string[] relationNames, BrowsableCollectionBehavior behavior)
			: base(behavior)
		{
			ExceptionHelper.ThrowIfNull(coreOfflineTarget, "coreOfflineTarget");

			m_CoreOfflineTarget = coreOfflineTarget;
			m_RelationNames = relationNames;

			m_WorkingContext = CoreObjectHelper.Instance.GetWorkingContext(coreOfflineTarget);

			// The service provider is unloaded in the finally block even when a lookup or the
			// registration throws; the service references obtained from it stay in fields.
			var serviceprovider = BusinessLogicHelper.LoadDlc<IServiceProvider>(m_WorkingContext.DlcManager, DlcServiceId.OnlineTreeService, true);
			try
			{
				m_OnlineService = serviceprovider.GetService(typeof(IOnlineService)) as IOnlineService;
				m_StateChangedProvider = serviceprovider.GetService(typeof(IOnlineStateChangedProvider)) as IOnlineStateChangedProvider;

				if (m_StateChangedProvider != null)
				{
					m_OnlineStateChangeNotification = new OnlineStateChangeNotification(m_StateChangedProvider,
						OnOnlineServiceGoneOnline, OnOnlineServiceGoingOffline, offlineTarget => { });

					m_StateChangedProvider.RegisterForOnlineStateChanged(m_OnlineStateChangeNotification);
				}

				// Covers a target that was already online before this container registered for
				// state changes.
				if (m_OnlineService != null && m_OnlineService.IsOnline)
				{
					this.OnOnlineServiceGoneOnline(m_CoreOfflineTarget);
				}
			}
			finally
			{
				m_WorkingContext.DlcManager.Unload((IDlc)serviceprovider);
			}

		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Unregisters the notification from the provider and then disposes it; both fields are
		/// cleared, so a repeated Dispose skips these steps.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_StateChangedProvider != null)
			{
				m_StateChangedProvider.UnRegisterForOnlineStateChanged(m_OnlineStateChangeNotification);
				m_StateChangedProvider = null;
			}

			if (m_OnlineStateChangeNotification != null)
			{
				DisposeHelper.CallDispose(m_OnlineStateChangeNotification);
				m_OnlineStateChangeNotification = null;
			}

			m_OnlineService = null;

			base.Dispose(disposing);
		}
		#endregion


		#region protected members

		#region from class CoreObjectCollectionContainer

		/// <summary>
		/// These virtual factories are passed to CreateCoreObjectCollection when the target goes
		/// online, so a subclass can change how types and relations are iterated.
		/// </summary>
		protected virtual Iterator CreateTypeIterator(IObjectTypeInfo objectTypeInfo)
		{
			return new TypeIterator(objectTypeInfo, true, true);
		}

		protected virtual Iterator CreateRelationIterator(Iterator lastIterator, IRelationInfo relationInfo)
		{
			return new RelationIterator(lastIterator, relationInfo);
		}

		#endregion

		#endregion

		#region private members

		/// <summary>
		/// Returns early when a collection already exists, when the notified target's software
		/// target is not this container's target, or when no online target is found; only otherwise
		/// is the online collection built and added.
		/// </summary>
		private void OnOnlineServiceGoneOnline(ICoreObject offlineTarget)
		{
			if (m_CoreObjectCollection != null)
			{
				// that should never occur
				return;
			}

			if (m_CoreOfflineTarget != BusinessLogicHelper.GetSWTarget(m_WorkingContext, offlineTarget))
			{
				// parameter is not dependent from m_Offlin target
				// nothing to do
				return;
			}

			// now find corresponding onlineObject
			var onlineTarget = BusinessLogicHelper.FindOnlineTarget(m_WorkingContext, m_OnlineService, offlineTarget);
			if (onlineTarget == null)
			{
				return;
			}

			m_CoreObjectCollection = BrowsableCollectionTools.CreateCoreObjectCollection(onlineTarget, m_RelationNames, BrowsableCollectionTools.ToCollectionFlag(this.Behavior),
				CreateTypeIterator, CreateRelationIterator);

			this.AddCollection(m_CoreObjectCollection);
		}

		/// <summary>
		/// Clearing the field after disposal lets a later online notification build a new
		/// collection.
		/// </summary>
		private void OnOnlineServiceGoingOffline(ICoreObject offlineTarget)
		{
			if (m_CoreOfflineTarget != BusinessLogicHelper.GetSWTarget(m_WorkingContext, offlineTarget))
			{
				// parameter is not dependent from m_Offlin target
				// nothing to do
				return;
			}

			if (m_CoreObjectCollection != null)
			{
				this.RemoveCollection(m_CoreObjectCollection);
				m_CoreObjectCollection.Dispose();
				m_CoreObjectCollection = null;
			}
		}

		#endregion
	}
}
