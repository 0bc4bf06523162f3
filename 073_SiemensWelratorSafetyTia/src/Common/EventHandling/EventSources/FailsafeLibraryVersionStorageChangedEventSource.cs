using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Platform.Core;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using TIAPlcPortalInternalPrism.Main;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources
{
	/// <summary>
	/// Reports changed <see cref="ILibraryVersionService"/> data. 
	/// </summary>
	/// <remarks>
	/// See also notification information of <see cref="ILibraryVersionServiceNotification"/>.
	/// That one has the disadvantage of not providing coherent information about the new versions.
	/// </remarks>
	internal class FailsafeLibraryVersionStorageChangedEventSource : IFailsafeEventSourcePlugin
	{
		/// <summary>
		/// Held so the handler can be detached from the same service it was attached to.
		/// </summary>
		private readonly ILibraryVersionService m_LibraryVersionService;
		private bool m_Active;
		#region IClassPlugin Members

		/// <summary>
		/// Unique identifier of this Plugin
		/// </summary>
		public string UniqueIdentifier => "FailsafeLibraryVersionStorageChangedEventSource";

		internal FailsafeLibraryVersionStorageChangedEventSource(ILibraryVersionService libraryVersionService)
		{
			m_LibraryVersionService = libraryVersionService ?? throw new ArgumentNullException(nameof(libraryVersionService));
		}
		/// <summary>
		/// Event to receive FailsafeInterfaceChanges
		/// </summary>
		public event EventHandler<FailsafeChangeEventArgs> ObjectChanged;

		#endregion

		#region IFailsafeEventSourcePlugin Members

		/// <summary>
		/// Deactivates the event source plugin. It no longer propagates identified changes to the
		/// <see cref="ObjectChanged" /> event. If an event source is deactivated during an update of the model,
		/// <see cref="M:Siemens.Simatic.Safety.Tia.Common.EventHandling.Engine.IFailsafeEngine.UpdateModel" />, still
		/// identified changes can be notified to the
		/// <see cref="ObjectChanged" /> event but they are not further processed.
		/// </summary>
		public void Deactivate()
		{
			if (m_Active)
			{
				// The handler is detached before the flag changes; a notification already underway
				// is still dropped by the m_Active check in the handler.
				m_LibraryVersionService.StorageChangedEvent -= LibraryVersionServiceOnStorageChangedEvent;
				m_Active = false;
			}
		}

		/// <summary>
		/// Activates an event source plugin to broadcast identified changes to the
		/// <see cref="ObjectChanged" /> event. The event source plugin starts identifying changes.
		/// </summary>
		public void Activate()
		{
			if (!m_Active)
			{
				// Attaching only when inactive prevents a second subscription, which would raise
				// every storage change twice.
				m_LibraryVersionService.StorageChangedEvent += LibraryVersionServiceOnStorageChangedEvent;
				m_Active = true;
			}
		}

		private void LibraryVersionServiceOnStorageChangedEvent(object sender, LVSStorageChangedEventArgs storageChangedEventArgs)
		{
			// Storage changes whose DoNotification is false are never reported, even while active.
			if (m_Active && storageChangedEventArgs.DoNotification)
			{
				// Unlike the per-element notification, the whole GUID list of the storage change
				// is reported in one event for its controller target.
				ObjectChanged?.Invoke(sender, new FailsafeLibraryElementChangedEventArgs(new ChangedCoreObject(storageChangedEventArgs.ControllerTarget.Id, storageChangedEventArgs.ControllerTarget), storageChangedEventArgs.GuidList));
			}
		}

		#endregion
	}
}
