using System;
using System.Collections.Generic;
using System.Linq;
using Notifications=Siemens.Welrator.Lang.Online.Notifications;
using NotificationTypes=Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using OnlineStateTransition = Siemens.Automation.DomainServices.OnlineStateTransition;

namespace Siemens.Welrator.Lang.Online.Matching
{
	/// <summary>
	/// Lives while the target is online, pairs high-priority objects first and lets the caller run
	/// the rest through one propagator; it disposes itself when the target goes offline.
	/// </summary>
	internal class OnlineMatchContext<TLeft, TRight> : IOnlineMatchContext<TLeft, TRight>, IDisposable,
		Notifications::INotificationConsumer<Notifications::NotificationTypes.OnlineTargetOnlineStateNotification>
	{
		private readonly IMatchServiceInternal<TLeft, TRight> m_MatchService;
		private readonly Notifications::IOnlineNotificationRegistryService m_NotificationRegistryService;
		private readonly ISwControllerTarget m_OnlineTarget;
		private readonly ITimeProvider m_TimeProvider;

		//high priority objects, ex. opened editors
		private IReadOnlyCollection<TRight> m_HighPrioOnlineObjects;

		//We create a propagator which will be used to run a loop in SetOnline. We do not need to create a new one for every Propagate
		private MatchPropagator<TLeft, TRight> m_MatchPropagator;

		//This value is used as return value for the propagator. It stores wheter the match changed for
		//the objects in the high prio list (==> editors), so high prio updates wont be lost when the object
		//was for example opened right before the switch online was started
		private Boolean m_HighPrioOnlineObjectsChangedMatches;

		private Boolean m_isDisposed;

		public OnlineMatchContext(	IMatchServiceInternal<TLeft, TRight> matchService,
									Notifications::IOnlineNotificationRegistryService notificationRegistryService,
									ISwControllerTarget onlineTarget, ITimeProvider timeProvider)
		{
			m_MatchService = matchService ?? throw new ArgumentNullException(nameof(matchService));
			m_NotificationRegistryService = notificationRegistryService ?? throw new ArgumentNullException(nameof(notificationRegistryService));
			m_OnlineTarget = onlineTarget ?? throw new ArgumentNullException(nameof(onlineTarget));
			m_TimeProvider = timeProvider ?? throw new ArgumentNullException(nameof(timeProvider));

			m_HighPrioOnlineObjects = Array.Empty<TRight>();
			m_MatchPropagator = null;
			m_HighPrioOnlineObjectsChangedMatches = false;

			//Wait till online, we do not need to match changed before online, because no online data exists
			m_NotificationRegistryService.Subscribe<NotificationTypes.OnlineTargetOnlineStateNotification>(onlineTarget, this);
		}

		/// <summary>
		/// Only one propagator may be made per context; a second call throws.
		/// </summary>
		public Func<Boolean> CreateMatchPropagator(Func<Action, InvocationResult> syncToScope)
		{
			if (syncToScope == null)
				throw new ArgumentNullException(nameof(syncToScope));
			if (m_MatchPropagator != null)
				throw new InvalidOperationException("Match propagator is already created!");

			var cacheDelta = m_MatchService.CalculateDeltaForPropagatingOnlineChanges();
			//Apply some optimizations so we do not need to do all the work for the prio objects
			//again, when we open them in the editor during the PE->Online propagation

			//Calculate how many non-prio matched changed, to save the info
			Boolean hasAnyNonHighPrioMatchChanged = cacheDelta.AddedItems.Any() || cacheDelta.RemovedItems.Any();

			// Untouched pairs of high-priority objects were already compare-updated by
			// MatchHighPrioObjects, so they are dropped to avoid repeating that work; added and
			// removed pairs stay.
			if (m_HighPrioOnlineObjects.Count > 0)
			{
				var filteredUntouchedMatches = cacheDelta.UntouchedItems.
					Where(match => !m_HighPrioOnlineObjects.Contains(match.Right));
				cacheDelta = new CacheDelta<TLeft, TRight>(cacheDelta.AddedItems, cacheDelta.RemovedItems, filteredUntouchedMatches);
			}

			m_MatchPropagator = new MatchPropagator<TLeft, TRight>(cacheDelta, m_MatchService, syncToScope, m_TimeProvider);
			// The returned function reports true when either high-priority or other matches
			// changed, even if the propagator stopped early.
			return () =>
			{
				m_MatchPropagator.Propagate();
				return m_HighPrioOnlineObjectsChangedMatches | hasAnyNonHighPrioMatchChanged;
			};
		}

		/// <summary>
		/// Ignored after dispose; a null collection throws.
		/// </summary>
		public void MatchHighPrioObjects(IReadOnlyCollection<TRight> highPrioOnlineObjects)
		{
			if (m_isDisposed)
				return;
			m_HighPrioOnlineObjects = highPrioOnlineObjects ?? throw new ArgumentNullException(nameof(highPrioOnlineObjects));
			//Keep the information, if the match changed. Since we match and apply highpriomatches
			//before we match non-prio objects
			m_HighPrioOnlineObjectsChangedMatches = m_MatchService.MatchHighPrioObjectsForOnline(highPrioOnlineObjects);
		}

		/// 
		/// <see cref="INotificationConsumer{T}"/>
		/// 
		public void OnNotify(NotificationTypes.OnlineTargetOnlineStateNotification notification)
		{
			//Unregister if matching is done. We do not have to wait for scope sync,
			//an online context will be always created again when needed
			if (notification.Transition == OnlineStateTransition.Offline)
				Dispose();
		}
		#region IDisposable implementation

		/// <summary>
		/// Runs once; later calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!m_isDisposed)
			{
				m_isDisposed = true;
				if (disposing)
				{
					//Dispose Managed Objects
					m_NotificationRegistryService.Unsubscribe<NotificationTypes.OnlineTargetOnlineStateNotification>(m_OnlineTarget, this);

					//Dispose may be caled from the any object that referes to this, so while
					//propagator is active. We stop its worker loop even if we dont have the scope
					if (m_MatchPropagator != null)
						m_MatchPropagator.Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
