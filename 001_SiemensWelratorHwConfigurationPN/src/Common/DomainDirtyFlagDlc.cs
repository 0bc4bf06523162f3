using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	/// <devdoc>
	/// Domain dirty flag object.
	///
	/// WARNING:
	/// Do not use WorkingContext.DlcManager.GetDlc(Siemens.Welrator.HwConfiguration.PNFunctions.Utilities.SiemensDlcs.DomainDirtyFlag) directly, use
	/// DeviceItem.GetDomainDirtyFlagDlc() instead!
	///
	/// This DLC is technically an application context DLC although it is attached as a document context DLC.
	/// The reason for this is, that the IDlc interface is not based on an IAppDlc interface when using the DLC manager
	/// framework. The IDlc's Attach method does not provide the information if it is loaded as an app or a document
	/// context DLC.
	///
	/// Attach of the Dlc is called twice (when document is initiated2, and when the app is initiated2)
	/// so we have to use the document context (IDocDlc) DLC as application context (IAppDlc) DLC.
	///
	/// Access to this DLC does not happen via WorkingContext.DlcManager.Load() but via Context.DlcManager.Load
	/// and after that the Attach is called so Attach is called twice.
	///
	/// This DLC manages dirty flags for all configuration domains.
	/// Whenever information that is relevant for a configuration domain changes the
	/// dirty flag is set to dirty. This in turn will make sure that check functions
	/// are called when downloading the domain again.
	/// Other problems that could appear occasionally, e.g. error messages about not all
	/// devices have unique device numbers, are avoided with the help of these dirty flags..
	///
	/// Note that dirty flags have to be set AND reset. The method <see
	/// cref="IDomainDirtyFlag.SetDomainDirty"/> is used to indicate that an
	/// action has happened that renders a checked domain out of date. The
	/// method <see cref="IDomainDirtyFlag.ResetDomainDirtyFlag"/> is used to
	/// mark a recently checked domain as not dirty.
	///
	/// </devdoc>
	/// <uix>
	/// <standard type="DLC" monitoring="None" />
	/// </uix>
	internal class DomainDirtyFlagDlc : DlcBase, IDomainDirtyFlag
	{
		#region Private members

		// Description:
		// Observer objects are stored in a dictionary via their domain key.
		// That means there can only ever exist one observer object with a
		// certain domain key. This makes sure that any component that calls
		// the <see cref="GetDomainObserver"/> for a certain domain always
		// gets the same observer object for that domain.
		// When the last subscriber of an observer unsubscribes (removes
		// itself from the observers subscribers list) then the observer
		// object is removed from the dictionary (see method
		// <see cref="HandleLastSubscriberRemovedEvent"/>).
		// This is done to free up memory as soon as possible - there is no
		// need to watch dirty states for domains that are not being used.
		private readonly IDictionary<int, IDomainDirtyFlagObserver> m_DirtyFlagObservers
			= new Dictionary<int, IDomainDirtyFlagObserver>();

		private enum DomainState
		{
			Unchanged = 0,
			Dirty = 1
		}

		// Description:
		// State of each domain, by domain key
		private Dictionary<int, DomainState> m_AllCounters;

		#endregion

		#region IDlc Members

		/// <summary>
		/// Clon the DLC for backed working contents
		/// Not supported, cause the IDLC is an Application DLC
		/// </summary>
		/// <param name="workingContext">The new working contents.</param>
		/// <returns>Not supported, cause the IDLC is an Application DLC</returns>
		public override IDlc Clone(IWorkingContext workingContext)
		{
			return null;
		}

		/// <summary>
		/// Attaches the Application DLC to a WorkingContext.
		/// </summary>
		/// <param name="workingContext">The working context.</param>
		/// <returns>True/False.</returns>
		public override bool Attach(IWorkingContext workingContext)
		{
			// Counters are recreated on every Attach. Attach runs more than once, so domain states
			// recorded before a later Attach are dropped, while the other dictionaries,
			// initialised with their fields, keep their contents.
			m_AllCounters = new Dictionary<int, DomainState>();

			// Guilty management is off after every Attach, so SetFrameListInitialized does nothing
			// until a caller turns it on.
			UseGuiltyManagement = false;

			return base.Attach(workingContext);
		}

		#endregion

		#region IDomainDirtyFlag members

		/// <summary>
		/// Marks the specified domain as dirty.
		/// </summary>
		/// <param name="domainKey">The domain key.</param>
		public void SetDomainDirty(int domainKey)
		{
			if (m_AllCounters.ContainsKey(domainKey))
			{
				m_AllCounters[domainKey] = DomainState.Dirty;
			}
			else
			{
				m_AllCounters.Add(domainKey, DomainState.Dirty);
			}

			// Observers are notified on every call, even when the domain was already dirty.
			NotifyDirtyFlagObservers(domainKey);
		}

		/// <summary>
		/// Mark all domains as dirty
		/// </summary>
		public void SetAllDomainsDirty()
		{
			// The keys are copied first because assigning through the indexer while enumerating
			// Keys would invalidate the enumerator. Only domains already known are touched;
			// unknown ones read as dirty anyway on their first IsDomainDirty.
			foreach (var key in m_AllCounters.Keys.ToArray<int>())
			{
				m_AllCounters[key] = DomainState.Dirty;
				NotifyDirtyFlagObservers(key);
			}
		}

		/// <summary>
		/// Resets the domain dirty flag.
		/// </summary>
		/// <param name="domainKey">The domain key.</param>
		public void ResetDomainDirtyFlag(int domainKey)
		{
			// An unknown key is not added here, so it stays unknown and reads as dirty on the next
			// query. Its observer, if any, is still told about the reset.
			if (m_AllCounters.ContainsKey(domainKey))
			{
				m_AllCounters[domainKey] = DomainState.Unchanged;
			}

			IDomainDirtyFlagObserver observer;
			if (m_DirtyFlagObservers.TryGetValue(domainKey, out observer))
			{
				observer.ResetDirtyFlagChanged();
			}
		}

		/// <summary>
		/// Determines whether the domain is dirty.
		/// </summary>
		/// <param name="domainKey">The domain key.</param>
		/// <returns>
		/// Dirty flag
		/// </returns>
		public bool IsDomainDirty(int domainKey)
		{
			// A domain never seen before counts as dirty and is recorded that way. A domain is
			// therefore always checked at least once before a reset can clear it.
			if (!m_AllCounters.ContainsKey(domainKey))
			{
				m_AllCounters.Add(domainKey, DomainState.Dirty);
			}

			return m_AllCounters[domainKey] == DomainState.Dirty;
		}

		/// <summary>
		/// Gets the observer for the specified dirty flag.
		/// </summary>
		/// <param name="domainKey">The key.</param>
		/// <returns>
		/// The observer.
		/// </returns>
		public IDomainDirtyFlagObserver GetDomainObserver(int domainKey)
		{
			// Is there an observer for that key?
			if (!m_DirtyFlagObservers.ContainsKey(domainKey))
			{
				// no observer found - create one
				IDomainDirtyFlagObserver observer = new DomainDirtyFlagObserver(domainKey);

				//// make sure that when the observer looses its last subscriber it can be removed
				//// from the dictionary - so there will be 0 references to that moment
				//// and the object can be freed by the garbage collector
				observer.LastSubscriberRemovedEvent += HandleLastSubscriberRemovedEvent;

				// insert it into the dictionary
				m_DirtyFlagObservers.Add(domainKey, observer);
			}

			// Always the single observer kept for this key, so every caller shares it until its
			// last subscriber leaves.
			return m_DirtyFlagObservers[domainKey];
		}

		/// <summary>
		/// Gets the pn frame list.
		/// key = SubsystemType, value = FrameDataList
		/// </summary>
		/// <returns></returns>
		public Dictionary<int, List<IPnFrameData>> GetPnFrameList()
		{
			// Returns the live dictionary, so changes made by callers affect the stored frame
			// data.
			return m_PnFrameDataList;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [use guilty management].
		/// </summary>
		/// <value>
		///   <c>true</c> if [use guilty management]; otherwise, <c>false</c>.
		/// </value>
		public bool UseGuiltyManagement { get; set; }

		/// <summary>
		/// Gets a value indicating whether [frame list initialized].
		/// </summary>
		/// <value>
		///   <c>true</c> if [frame list initialized]; otherwise, <c>false</c>.
		/// </value>
		public bool FrameListInitialized(int controllerObjectId)
		{
			// Linear search over the list of controller ids.
			return m_FrameListInitialized.Contains(controllerObjectId);
		}

		/// <summary>
		/// Sets if the FrameList of the controller is initialized
		/// </summary>
		/// <param name="controllerObjectId">The controller object id.</param>
		/// <param name="initValue">if set to <c>true</c> [initialized frame list].</param>
		public void SetFrameListInitialized(int controllerObjectId, bool initValue)
		{
			// The Contains checks keep the list free of duplicates. With guilty management off,
			// both adding and removing are ignored.
			if (UseGuiltyManagement)
			{
				if (!m_FrameListInitialized.Contains(controllerObjectId))
				{
					if (initValue)
					{
						m_FrameListInitialized.Add(controllerObjectId);
					}
				}
				else
				{
					if (!initValue)
					{
						m_FrameListInitialized.Remove(controllerObjectId);
					}
				}
			}
		}

		/// <summary>
		/// Sets the device to guilty.
		/// </summary>
		/// <param name="deviceObjectId">The device object id.</param>
		/// <param name="guiltyPart">The guilty part.</param>
		public void SetGuiltyDevice(int deviceObjectId, GuiltyPart guiltyPart)
		{
			List<GuiltyPart> guiltyDevices;
			// One list of parts per device. A part already listed is not added again.
			if (!m_PnGuiltyDevices.TryGetValue(deviceObjectId, out guiltyDevices))
			{
				guiltyDevices = new List<GuiltyPart>();
				m_PnGuiltyDevices[deviceObjectId] = guiltyDevices;
			}

			if (!guiltyDevices.Contains(guiltyPart))
			{
				guiltyDevices.Add(guiltyPart);
			}
		}

		/// <summary>
		/// Removes the frame data.
		/// </summary>
		/// <param name="deviceObjectId">The device object id.</param>
		public void RemoveFrameData(int deviceObjectId)
		{
			// Frames are removed only from the first list that contains any frame of this device,
			// and the loop then stops.
			foreach (var frameList in m_PnFrameDataList)
			{
				// The query is lazy over frameList.Value, so it is copied with ToList before
				// removing. Removing while enumerating the query itself would throw.
				var frames = frameList.Value.Cast<IPnFrameData>().Where(f => f.CoreId == deviceObjectId);

				if (frames.Count() > 0)
				{
					foreach (var frame in frames.ToList())
					{
						frameList.Value.Remove(frame);
					}

					break;
				}
			}
		}

		/// <summary>
		/// Gets the guilty devices.
		/// </summary>
		/// <returns>The list of guilty devices</returns>
		public Dictionary<int, List<GuiltyPart>> GetGuiltyDevices()
		{
			// Returns the live dictionary, which ClearGuiltyDevices empties in place.
			return m_PnGuiltyDevices;
		}

		/// <summary>
		/// Clears the guilty devices.
		/// </summary>
		public void ClearGuiltyDevices()
		{
			m_PnGuiltyDevices.Clear();
		}

		/// <summary>
		/// Returns the SlcAndCytatoResult for the specified syncDomain.
		/// </summary>
		/// <param name="syncDomainCoreId"></param>
		/// <returns></returns>
		public SlcAndCytatoResults GetSlcAndCytatoResults(int syncDomainCoreId)
		{
			SlcAndCytatoResults slcAndCytatoResults;
			// Yields null when no result is stored for this sync domain.
			m_SlcAndCytatoResults.TryGetValue(syncDomainCoreId, out slcAndCytatoResults);
			return slcAndCytatoResults;
		}

		/// <summary>
		/// Sets the slc and cytato results.
		/// </summary>
		/// <param name="syncDomainCoreId"></param>
		/// <param name="slcAndCytatoResults"></param>
		public void SetSlcAndCytatoResults(int syncDomainCoreId, SlcAndCytatoResults slcAndCytatoResults)
		{
			m_SlcAndCytatoResults[syncDomainCoreId] = slcAndCytatoResults;
		}

		/// <summary>
		/// Gets the pn io possible send clock factors.
		/// </summary>
		/// <param name="controllerId">The controller id.</param>
		/// <returns>A list of send clock factors</returns>
		public List<long> GetPnIoPossibleSendClockFactors(ObjectId controllerId)
		{
			List<long> result;

			if (m_PnIoPossibleSendClockFactors.TryGetValue(controllerId, out result))
			{
				return result;
			}

			// A new empty list is returned each time for an unknown controller, and items added to
			// it are not stored.
			return new List<long>();
		}

		/// <summary>
		/// Sets the pn io possible send clock factors.
		/// </summary>
		/// <param name="controllerId">The controller id.</param>
		/// <param name="possibleSendClockFactors">The possible send clock factors.</param>
		public void SetPnIoPossibleSendClockFactors(ObjectId controllerId, List<long> possibleSendClockFactors)
		{
			if (possibleSendClockFactors == null)
			{
				throw new ArgumentNullException("possibleSendClockFactors");
			}

			m_PnIoPossibleSendClockFactors[controllerId] = possibleSendClockFactors;
		}

		/// <summary>
		/// Gets the pn23.
		/// </summary>
		/// <param name="objectId">The object id.</param>
		/// <returns>Pn23 setting
		/// </returns>
		public IPn23 GetPn23(ObjectId objectId)
		{
			IPn23 result;
			if (m_Pn23Values.TryGetValue(objectId, out result))
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// Sets the pn23.
		/// </summary>
		/// <param name="objectId">The object id.</param>
		/// <param name="newValue">The new value to be set</param>
		public void SetPn23(ObjectId objectId, IPn23 newValue)
		{
			if (m_Pn23Values.ContainsKey(objectId))
			{
				m_Pn23Values[objectId] = newValue;
			}
			else
			{
				m_Pn23Values.Add(objectId, newValue);
			}
		}

		/// <summary>
		/// Sets the pn23.
		/// </summary>
		/// <param name="objectId">The object id.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="newValue">The new value.</param>
		public void SetPn23(ObjectId objectId, string attributeName, uint newValue)
		{
			if (!m_Pn23Values.ContainsKey(objectId))
			{
				// A Pn23 is created on the first attribute write, and the switch then changes that
				// stored object. An unknown attribute name leaves the values untouched, but the
				// entry is still created.
				m_Pn23Values.Add(objectId, new Pn23());
			}

			IPn23 pn23 = m_Pn23Values[objectId];

			switch (attributeName)
			{
				case "PnIrtHighestSyncClass":
					pn23.PnIrtHighestSyncClass = newValue;
					break;

				case "PnIrtMrpdRedundancyLevel":
					pn23.PnIrtMrpdRedundancyLevel = newValue;
					break;

				case "PnIrtPackgroupNumber":
					pn23.PnIrtPackgroupNumber = newValue;
					break;

				case "PnIrtSwitchActualBridgingDelay":
					pn23.PnIrtSwitchActualBridgingDelay = newValue;
					break;
			}
		}

		#endregion

		#region Private Helper Methods

		/// <summary>
		/// Notifies the dirty flag observers.
		/// </summary>
		/// <param name="domainKey">The flag.</param>
		private void NotifyDirtyFlagObservers(int domainKey)
		{
			IDomainDirtyFlagObserver observer;
			if (m_DirtyFlagObservers.TryGetValue(domainKey, out observer))
			{
				observer.DirtyFlagChanged();
			}
		}

		/// <summary>
		/// Handles the last subscriber removed event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void HandleLastSubscriberRemovedEvent(object sender, EventArgs e)
		{
			// Unsubscribing before removal leaves the observer with no reference back to this DLC,
			// so nothing keeps it alive once it leaves the dictionary.
			IDomainDirtyFlagObserver observer = sender as IDomainDirtyFlagObserver;
			if (observer != null)
			{
				// remove the observer from the dictionary
				observer.LastSubscriberRemovedEvent -= HandleLastSubscriberRemovedEvent;
				// The next GetDomainObserver for this key creates a new observer.
				m_DirtyFlagObservers.Remove(observer.DomainKey);
			}
		}

		/// <summary>
		/// FrameData List for graphical infos
		/// If a frame has to be updated because of a guilty device, the device business logic
		/// can run faster, because the frame must not be cleared within the business logic, so a thread block
		/// can be avoided
		/// </summary>
		private Dictionary<int, List<IPnFrameData>> m_PnFrameDataList = new Dictionary<int, List<IPnFrameData>>();

		/// <summary>
		/// List of all controllerIds for which the FrameList is initialized
		/// </summary>
		private List<int> m_FrameListInitialized = new List<int>();

		/// <summary>
		/// List of Devices, which have a wrong business logic
		/// </summary>
		/// <remarks>
		/// There are several reasons for the business logic being wrong:
		///
		/// 1. The business logic might have computed incorrect data.
		/// 2. The business logic might not have updated graphics as a result of changes to data. In this case
		///    the DCO would still remain valid but the business logic will never be invoked with updated DCOs.
		/// 3. There might not even be a DCO for the business logic, in case of device-frame links. In this case
		///    the guilty device must be registered here.
		/// 4. The device might not have been processed (compared) at all because the bus was not available.
		/// </remarks>
		private Dictionary<int, List<GuiltyPart>> m_PnGuiltyDevices = new Dictionary<int, List<GuiltyPart>>();

		/// <summary>
		/// key = syncDomainCoreId, value SlcAndCytatoResults
		/// </summary>
		private Dictionary<int, SlcAndCytatoResults> m_SlcAndCytatoResults = new Dictionary<int, SlcAndCytatoResults>();

		/// <summary>
		/// Pn23 values for all the possible master objects (subnets and devices)
		/// </summary>
		private Dictionary<ObjectId, IPn23> m_Pn23Values = new Dictionary<ObjectId, IPn23>();

		/// <summary>
		/// Lists of possible send clock factors for every controller
		/// </summary>
		private Dictionary<ObjectId, List<long>> m_PnIoPossibleSendClockFactors = new Dictionary<ObjectId, List<long>>();

		#endregion
	}
}
