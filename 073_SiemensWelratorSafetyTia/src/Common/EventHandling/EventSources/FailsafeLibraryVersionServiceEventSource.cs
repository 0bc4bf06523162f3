using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using TIAPlcPortalInternalPrism.Main;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources
{
	/// <summary>
	/// Represents a plugin that reports changed LVS data
	/// </summary>
	internal class FailsafeLibraryVersionServiceEventSource : AbstractDlc, ILibraryVersionServiceNotification, IFailsafeEventSourcePlugin
	{
		/// <summary>
		/// Only gates notification; this instance is notified by the caller through
		/// ILibraryVersionServiceNotification whether active or not.
		/// </summary>
		private bool m_Active;
		#region IClassPlugin Members

		/// <summary>
		/// Unique identifier of this Plugin
		/// </summary>
		public string UniqueIdentifier => "FailsafeLibraryVersionServiceEventSource";

		/// <summary>
		/// Event to receive FailsafeInterfaceChanges
		/// </summary>
		public event EventHandler<FailsafeChangeEventArgs> ObjectChanged;

		private FailsafeLibraryVersionServiceEventSource()
		{
		}

		#endregion

		protected override void OnPostAttach()
		{
		}

		protected override void OnPreDetach()
		{
		}

		#region IFailsafeEventSourcePlugin Members

		public void Deactivate()
		{
			m_Active = false;
		}


		public void Activate()
		{
			m_Active = true;
		}

		#endregion

		#region ILibraryVersionServiceNotification Members

		/// <summary>
		/// Called as notification if the library version of a library element changes (Used in particular for F-InterfaceLibrary).
		/// </summary>
		/// <param name="controllerTarget">Used core object</param>
		/// <param name="libGuid">GUID of the changed library element</param>
		/// <param name="displayVersion">New displayed version</param>
		/// <param name="prevDisplayVersion">Previous display version</param>
		/// <exception cref="ArgumentNullException">If controllerTarget is null</exception>
		[BaselinePostCheckInformation(BaselinePostCheckType.PossiblyReinterpretsSafetyRelatedData, Comment = "J. Doe: Probably not relevant for safety, i.e. the event will not be notified while saving the project. Something to keep in mind when considering a \"Force Apply\".")]
		public void NotifyLibraryVersionChange(ICoreObject controllerTarget, Guid libGuid, string displayVersion, string prevDisplayVersion)
		{
			// The null check runs before the active check, so a null target throws even while
			// deactivated.
			if (controllerTarget == null)
				throw new ArgumentNullException("controllerTarget");
			if (m_Active)
			{
				// controllerTarget is the sender, and each call reports exactly one library GUID,
				// wrapped in a single-element array.
				ObjectChanged?.Invoke(controllerTarget, new FailsafeLibraryElementChangedEventArgs(new ChangedCoreObject(controllerTarget.Id, controllerTarget), new[]
					{
						libGuid
					}));
			}
		}

		#endregion
	}
}
