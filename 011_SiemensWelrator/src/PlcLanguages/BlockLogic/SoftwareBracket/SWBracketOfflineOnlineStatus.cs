/*
 * Aggregates the IOfflineOnlineStatus of each item in one software bracket into a single
 * OnlineCompareState, using the same rule as the host-level aggregate. Without subscribers,
 * CompareState queries the bracket's items each time. The first subscriber makes the instance
 * cache the items' status objects and listen to their StatusChanged and to the bracket's
 * collection changes; the last one leaving undoes this. Unlike the host-level class, it keeps no
 * previous state: each item StatusChanged and each collection change of this bracket is passed on
 * as CompareStateChanged without checking whether the aggregate changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainModel;

using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.SoftwareBracket;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.SoftwareBracket
{
	/// <summary>
	/// Computes the aggregated representations of the offline/online states of all items withing a <see cref="ISWBracket"/>.
	/// </summary>
	internal class SWBracketOfflineOnlineStatus : ISWBracketOfflineOnlineStatus
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SWBracketOfflineOnlineStatus"/> class.
		/// </summary>
		/// <param name="swBracket">The sw bracket.</param>
		public SWBracketOfflineOnlineStatus (ISWBracket swBracket)
		{
			if (swBracket == null)
				throw new ArgumentNullException("swBracket");

			m_SwBracket = swBracket;
		}

		#endregion

		#region Public members

		public OnlineCompareState CompareState
		{
			get { return GetOnlineOwnCompareState (); }
		}

		event EventHandler<EventArgs> ISWBracketOfflineOnlineStatus.CompareStateChanged
		{
			add
			{
				if (value == null)
					return;

				// Only the transition from no subscribers to one sets up the listening below.
				bool wasEmpty = CompareStateChanged == null;

				CompareStateChanged += value;

				if (wasEmpty)
				{
					m_SwBracket.BracketItemsCollectionChanged += BracketCollectionChanged;

					// The cache must still be null here, because the remove accessor clears it
					// when the last handler leaves; a non-null cache throws.
					if (m_RegisteredOfflineOnlineStates != null)
						throw new InvalidOperationException();

					m_RegisteredOfflineOnlineStates = GetSoftwareBracketStatus(m_SwBracket).ToArray();

					foreach (IOfflineOnlineStatus offlineOnlineStatus in m_RegisteredOfflineOnlineStates)
						offlineOnlineStatus.StatusChanged += HostedOnOfflineStatusBLChanged;
				}
			}
			remove
			{
				if (value == null)
					return;

				bool wasNotEmpty = CompareStateChanged != null;

				CompareStateChanged -= value;

				// Teardown happens only when this removal empties the event.
				if (wasNotEmpty && CompareStateChanged == null)
				{
					m_SwBracket.BracketItemsCollectionChanged -= BracketCollectionChanged;

					if (m_RegisteredOfflineOnlineStates != null)
					{
						foreach (var offlineOnlineStatus in m_RegisteredOfflineOnlineStates)
							offlineOnlineStatus.StatusChanged -= HostedOnOfflineStatusBLChanged;

						m_RegisteredOfflineOnlineStates = null;
					}
				}
			}
		}

		#endregion

		#region Local helpers

		private static IEnumerable<IOfflineOnlineStatus> GetSoftwareBracketStatus(ISWBracket bracketHost)
		{
			foreach (var bracketItem in bracketHost.Items)
			{
				// Each item must be an IServiceProvider or the cast throws InvalidCastException;
				// items without an IOfflineOnlineStatus service are skipped.
				var item = ((IServiceProvider)bracketItem).GetService(typeof(IOfflineOnlineStatus));

				if (item != null)
					yield return (IOfflineOnlineStatus)item;
			}
		}

		//// -----------------------------------------------------------------------------

		private static OnlineCompareState ComputeCompareState(IEnumerable<IOfflineOnlineStatus> statusItems)
		{
			// Same rule as at host level: empty input gives OfflineOnly, any OnlineOnly wins
			// immediately, and any other state that is not OfflineOnly yields OnlineOffline.
			OnlineCompareState result = OnlineCompareState.OfflineOnly;

			foreach (IOfflineOnlineStatus status in statusItems)
			{
				if (status.CompareState == OnlineCompareState.OnlineOnly)
					return OnlineCompareState.OnlineOnly;

				if (status.CompareState != OnlineCompareState.OfflineOnly)
					result = OnlineCompareState.OnlineOffline;
			}
			return result;
		}

		// ---------------------------------------------------------------------------

		private OnlineCompareState GetOnlineOwnCompareState()
		{
			// Uses the cached status objects while subscribed; otherwise it enumerates the
			// bracket's items afresh.
			return m_RegisteredOfflineOnlineStates != null 
							? ComputeCompareState(m_RegisteredOfflineOnlineStates)
							: ComputeCompareState(GetSoftwareBracketStatus(m_SwBracket));
		}

		/// <summary>
		/// Passes on the item status object, or the bracket after a collection change, as sender.
		/// </summary>
		private void HostedOnOfflineStatusBLChanged(object sender, EventArgs e)
		{
			if (CompareStateChanged != null)
				CompareStateChanged(sender, e);
		}

		private void BracketCollectionChanged(object sender, EventArgs args)
		{
			// Notifications whose sender is not this exact bracket, compared by reference, are
			// ignored.
			if (sender != m_SwBracket)
				return;

			// Resubscribes to the new set before unsubscribing the old one. An item status present
			// in both sets ends with one handler, and one found only in the old set ends with
			// none.
			var newOfflineOnlineStatusRegistrations = GetSoftwareBracketStatus(m_SwBracket).ToArray();
			var oldOfflineOnlineStatusRegistrations = m_RegisteredOfflineOnlineStates;

			foreach (var wasAddedSinceLastEvent in newOfflineOnlineStatusRegistrations)
				wasAddedSinceLastEvent.StatusChanged += HostedOnOfflineStatusBLChanged;

			if (oldOfflineOnlineStatusRegistrations != null)
			{
				foreach (var wasPossiblyRemoved in oldOfflineOnlineStatusRegistrations)
					wasPossiblyRemoved.StatusChanged -= HostedOnOfflineStatusBLChanged;
			}

			m_RegisteredOfflineOnlineStates = newOfflineOnlineStatusRegistrations;

			HostedOnOfflineStatusBLChanged(sender, args); // Fire the event in any case, maybe the compare state has changed.
		}

		#endregion

		/// <summary>
		/// The event that gets fired if the computed state (<see cref="CompareState"/>) changes.
		/// </summary>
		private event EventHandler<EventArgs> CompareStateChanged;

		/// <summary>
		/// Will be instantiated only if someone has registered for the <see cref="CompareStateChanged"/> event. Null otherwise.
		/// </summary>
		private IOfflineOnlineStatus[] m_RegisteredOfflineOnlineStates;

		/// <summary>
		/// The bracket whose items are aggregated; it is fixed at construction.
		/// </summary>
		private readonly ISWBracket m_SwBracket;
	}
}
