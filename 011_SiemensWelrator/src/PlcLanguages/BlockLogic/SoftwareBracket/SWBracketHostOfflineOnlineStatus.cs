/*
 * Aggregates the compare states of all brackets of one host into a single OnlineCompareState.
 * Reading CompareState without subscribers queries the host's brackets afresh. The first
 * subscriber makes the instance cache the brackets' ISWBracketOfflineOnlineStatus objects, listen
 * to each of them and to the host's collection changes, and seed the last known state. On each
 * such notification the state is recomputed, and CompareStateChanged fires only when it differs
 * from the stored value; the last subscriber leaving drops all these subscriptions and the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainModel;

using Siemens.Welrator.PlcLanguages.SoftwareBracket;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.SoftwareBracket
{
	/// <summary>
	/// Computes the aggregated representation of all software brackets that belong the to given bracket host.
	/// </summary>
	internal class SWBracketHostOfflineOnlineStatus : ISWBracketHostOfflineOnlineStatus
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SWBracketHostOfflineOnlineStatus"/> class.
		/// </summary>
		/// <param name="swBracketHost">The sw bracket host whose child brackets are inspected by this instance.</param>
		public SWBracketHostOfflineOnlineStatus(ISWBracketHost swBracketHost)
		{
			if (swBracketHost == null)
				throw new ArgumentNullException("swBracketHost");

			m_SwBracketHost = swBracketHost;
		}

		#endregion

		#region Public members

		public OnlineCompareState CompareState
		{
			get { return GetOnlineOwnCompareState (); }
		}

		event EventHandler<EventArgs> ISWBracketHostOfflineOnlineStatus.CompareStateChanged
		{
			add
			{
				if (value == null)
					return;

				// Only the transition from no subscribers to one sets up the listening below;
				// later additions just join the event.
				bool wasEmpty = CompareStateChanged == null;

				CompareStateChanged += value;

				if (wasEmpty)
				{
					m_SwBracketHost.BracketItemsCollectionChanged += SwBracketHostOnBracketItemsCollectionChanged;

					// The cache must be null at that transition, since the remove accessor clears
					// it when the last handler leaves; a non-null cache throws.
					if (m_RegisteredOfflineOnlineStates != null)
						throw new InvalidOperationException ();

					m_RegisteredOfflineOnlineStates = GetSoftwareBracketStatus (m_SwBracketHost).ToArray ();

					foreach (ISWBracketOfflineOnlineStatus offlineOnlineStatus in m_RegisteredOfflineOnlineStates)
						offlineOnlineStatus.CompareStateChanged += HostedBLStatusChanged;

					// Seeds the baseline that HasCompareStateChanged compares against, so the
					// first notification reports a change only if the aggregate really moved.
					m_OnlineCompareState = GetOnlineOwnCompareState ();
				}
			}
			remove
			{
				if (value == null)
					return;

				bool wasNotEmpty = CompareStateChanged != null;

				CompareStateChanged -= value;

				// Teardown happens only when this removal empties the event. The stored state is
				// kept and is reseeded on the next first subscription.
				if (wasNotEmpty && CompareStateChanged == null)
				{
					m_SwBracketHost.BracketItemsCollectionChanged -= SwBracketHostOnBracketItemsCollectionChanged;

					if (m_RegisteredOfflineOnlineStates != null)
					{
						foreach (var offlineOnlineStatus in m_RegisteredOfflineOnlineStates)
							offlineOnlineStatus.CompareStateChanged -= HostedBLStatusChanged;

						m_RegisteredOfflineOnlineStates = null;
					}
				}
			}
		}

		private void SwBracketHostOnBracketItemsCollectionChanged(object sender, EventArgs eventArgs)
		{
			// Subscribes to the fresh set before unsubscribing the old one. A status object in
			// both sets gets a second handler and loses one, ending with exactly one, while
			// objects only in the old set lose theirs.
			var newOfflineOnlineStatusRegistrations = GetSoftwareBracketStatus(m_SwBracketHost).ToArray();
			var oldOfflineOnlineStatusRegistrations = m_RegisteredOfflineOnlineStates;

			foreach (var wasAddedSinceLastEvent in newOfflineOnlineStatusRegistrations )
				wasAddedSinceLastEvent.CompareStateChanged += HostedBLStatusChanged;

			if (oldOfflineOnlineStatusRegistrations != null)
			{
				foreach (var wasPossiblyRemoved in oldOfflineOnlineStatusRegistrations)
					wasPossiblyRemoved.CompareStateChanged -= HostedBLStatusChanged;
			}

			m_RegisteredOfflineOnlineStates = newOfflineOnlineStatusRegistrations;

			// Raised with the host as sender, and only if the recomputed aggregate differs from
			// the stored one.
			if (CompareStateChanged != null)
			{
				if (HasCompareStateChanged ())
					CompareStateChanged(sender, eventArgs);
			}
		}

		#endregion

		#region Local helpers

		/// <summary>
		/// Brackets that are not service providers, or that return no status service, are skipped.
		/// </summary>
		private static IEnumerable<ISWBracketOfflineOnlineStatus> GetSoftwareBracketStatus(ISWBracketHost bracketHost)
		{
			foreach (var swBracket in bracketHost.Brackets)
			{
				var serviceProvider = swBracket as IServiceProvider;
				var swBracketOfflineOnlineStatus = serviceProvider != null
					? (ISWBracketOfflineOnlineStatus)serviceProvider.GetService(typeof (ISWBracketOfflineOnlineStatus))
					: null;

				if (swBracketOfflineOnlineStatus != null)
					yield return swBracketOfflineOnlineStatus;
			}
		}

		/// <summary>
		/// Passes on the inner bracket status object as sender, not this instance.
		/// </summary>
		private void HostedBLStatusChanged(object sender, EventArgs e)
		{
			if ( CompareStateChanged != null )
			{
				if ( HasCompareStateChanged() )
					CompareStateChanged(sender, e);
			}
		}

		// -----------------------------------------------------------------------------

		private static OnlineCompareState ComputeCompareState(IEnumerable<ISWBracketOfflineOnlineStatus> statusItems)
		{
			// Starts at OfflineOnly, which is also the result for no brackets. Any OnlineOnly
			// returns at once, and any other state that is not OfflineOnly turns the result into
			// OnlineOffline. Example: OfflineOnly, OnlineOffline, OfflineOnly gives OnlineOffline;
			// OfflineOnly, OnlineOnly gives OnlineOnly without looking further.
			OnlineCompareState result = OnlineCompareState.OfflineOnly;

			foreach (ISWBracketOfflineOnlineStatus status in statusItems)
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
			// Uses the cached status objects while subscribed; otherwise it enumerates the host's
			// brackets on each call.
			return m_RegisteredOfflineOnlineStates != null
							? ComputeCompareState(m_RegisteredOfflineOnlineStates)
							: ComputeCompareState(GetSoftwareBracketStatus(m_SwBracketHost));
		}

		private bool HasCompareStateChanged()
		{
			// Updates the stored state as a side effect, so each call compares against the value
			// left by the previous call.
			OnlineCompareState previousState = m_OnlineCompareState;
			m_OnlineCompareState = GetOnlineOwnCompareState();

			return m_OnlineCompareState != previousState;
		}

		#endregion

		#region event

		/// <summary>
		/// The event that gets fired if the computed state changes with <see cref="ISWBracketOfflineOnlineStatus"/> of one of the 
		/// bracket items.
		/// </summary>
		private event EventHandler<EventArgs> CompareStateChanged;

		#endregion

		#region Members

		/// <summary>
		/// Will be instantiated only if someone has registered for the <see cref="CompareStateChanged"/> event. Null otherwise.
		/// </summary>
		private ISWBracketOfflineOnlineStatus[] m_RegisteredOfflineOnlineStates;

		private readonly ISWBracketHost m_SwBracketHost;
		/// <summary>
		/// Last computed aggregate; it is only kept current while there are subscribers.
		/// </summary>
		private OnlineCompareState m_OnlineCompareState;

		#endregion
	}
}
