/*
 * Brings the IPI target proxies under a device target in line with the instances and types of its
 * file target. Update runs all work inside a change detector and raises IpiTargetObjectChanged
 * from the detector's callback. Instance proxies are handled first, then the structure
 * notification forwarder is flushed, and type proxies are handled only when the DB multiplexing
 * toggle is on. For both kinds, an existing proxy with no co-persistence object is deleted and the
 * others are updated from it. Then each file-side object is asked for its co-persistence instance
 * with true.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.BL;
using Siemens.Welrator.Lang.IPI.DOLInternal.Notifications;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.IPI.Utilities;
using Toggles = Siemens.Welrator.Lang.IPI.Utilities.Toggles;

namespace Siemens.Welrator.Lang.IPI.Target.BL {
	internal sealed class IpiUpdateService : AbstractDlc, IIpiUpdater, IIpiTargetObjectObserver {

		#region public events

		/// <summary>
		/// Event fired when one ore more IPI target objects were changed
		/// </summary>
		public event IpiTargetObjectChangedEventHandler IpiTargetObjectChanged;

		#endregion

		#region private functions

		/// <summary>
		/// get the structure notification forwarder
		/// </summary>
		private IpeStructureNotificationForwarder StructureNotificationForwarder {
			get {
				// Loaded once by name from the DLC manager and cached in the field. The cast
				// throws if the loaded DLC is of another type.
				return m_StructureNotificationForwarder ??
					   (m_StructureNotificationForwarder =
						   (IpeStructureNotificationForwarder)
						   WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.IPE.BlockInterface.NotificationManager"));
			}
		}

		#endregion

		#region interface IIpiUpdater

		/// <summary>
		/// Update of the types / instances on the target via <paramref name="updateContext"/>
		/// </summary>
		public void Update(IIpiUpdateContext updateContext) {
			if (updateContext == null) {
				throw new ArgumentNullException("updateContext");
			}

			var targetProxy = updateContext.TargetProxy;
			var detector = new IpiTargetObjectChangeDetector(new IpiTargetMuxableObjectCollector(targetProxy, IpiTargetLookupUtilities.Instance));

			// The first delegate does the work. The second receives the change args and raises the
			// event, and the ?.Invoke makes it harmless when nothing is subscribed.
			detector.NotifyChangesIn(() => {
				UpdateTargetInstances(targetProxy);
				StructureNotificationForwarder.Flush();

				if (Toggles.ToggleDbMultiplexing.Instance.IsON) {
					this.UpdateTargetTypes(targetProxy);
				}
				
			}, args => { IpiTargetObjectChanged?.Invoke(this, args); });
		}

		private void UpdateTargetTypes(ICoreObject targetProxy) {
			var ipiTargetTypes = IpiTargetLookupUtilities.Instance.GetIpiTargetTypes(targetProxy);
			if (!ipiTargetTypes.IsNullOrEmpty()) {
				UpdateIpiTargetTypes(ipiTargetTypes);
			}
			// This runs even when no target types exist, so the file types are still processed on
			// an empty target. The instance step follows the same rule.
			this.CreateRemainingIpiTargetTypes(targetProxy);
		}

		private static void UpdateTargetInstances(ICoreObject targetProxy) {
			var ipiTargetInstances = IpiTargetLookupUtilities.Instance.GetIpiTargetInstances(targetProxy);
			if (!ipiTargetInstances.IsNullOrEmpty()) {
				UpdateIpiTargetInstances(ipiTargetInstances);
			}
			CreateRemainingIpiTargetInstances(targetProxy);
		}

		/// <summary>
		/// Checks whether the Update methods can be called with the passed parameters
		/// </summary>
		public bool CanUpdate(IIpiUpdateContext updateContext) {
			// Always true, for any context including null, while Update itself throws on null.
			return true;
		}

		private static void CreateRemainingIpiTargetInstances(ICoreObject targetProxy) {
			var fileInstances = GetFileInstanceProxies(targetProxy);
			// Null means the device proxy has no file target, and nothing is created.
			if (fileInstances == null) {
				return;
			}

			foreach (var fileInstance in fileInstances) {
				// The returned object is discarded. Only the effect of the call with true matters
				// here.
				fileInstance.GetCoPersistenceInstance(true);
			}
		}

		private void CreateRemainingIpiTargetTypes(ICoreObject targetProxy) {
			var fileTypes = GetFileTypeProxies(targetProxy);
			if (fileTypes == null) {
				return;
			}

			foreach (var fileType in fileTypes) {
				fileType.GetCoPersistenceInstance(true);
			}
		}

		private static void UpdateIpiTargetTypes(IEnumerable<ICoreObject> targetTypes) {
			foreach (var targetTypeObject in targetTypes) {
				var targetTypeProxy = targetTypeObject.GetBusinessLogic<IpiTargetTypeProxy>();
				Update_IpiTargetType(targetTypeProxy);
			}
		}

		private static void Update_IpiTargetType(IpiTargetTypeProxy targetTypeProxy) {
			var ipiTargetType = targetTypeProxy.GetCoPersistenceObject();
			// With no co-persistence object left, the proxy has nothing to mirror and its core
			// object is deleted. Otherwise the proxy is updated from that object.
			if (ipiTargetType == null) {
				targetTypeProxy.CoreObject.Delete();
			}
			else {
				targetTypeProxy.Update(ipiTargetType);
			}
		}

		private static void UpdateIpiTargetInstances(IEnumerable<ICoreObject> targetInstances) {
			foreach (var targetInstanceObject in targetInstances) {
				var targetInstanceProxy = targetInstanceObject.GetBusinessLogic<IpiTargetInstanceProxy>();
				Update_IpiTargetInstance(targetInstanceProxy);
			}
		}

		private static void Update_IpiTargetInstance(IpiTargetInstanceProxy targetInstance) {
			var fileInstance = targetInstance.GetCoPersistenceObject();
			// Same rule as for types: delete when the co-persistence object is null, else update
			// from it.
			if (fileInstance == null) {
				targetInstance.CoreObject.Delete();
			}
			else {
				targetInstance.Update(fileInstance);
			}
		}

		private static IEnumerable<IIpiTypeProxy> GetFileTypeProxies(ICoreObject targetProxy) {
			var targetInFile = targetProxy.GetFileTargetFromDeviceProxy();
			if (targetInFile == null) {
				return null;
			}

			var multiplexingService = targetInFile.GetIpiFileAccessService();
			// Only muxable types are returned, so only those are handled by
			// CreateRemainingIpiTargetTypes.
			return multiplexingService.GetMuxableIpiTypes();
		}

		private static IEnumerable<IIpiInstanceProxy> GetFileInstanceProxies(ICoreObject targetProxy) {
			var targetInFile = targetProxy.GetFileTargetFromDeviceProxy();
			if (targetInFile == null) {
				return null;
			}

			var fileInstanceService = targetInFile.GetIpiFileAccessService();
			return fileInstanceService.GetIpiInstances();
		}

		#endregion

		protected override IDlc OnRequestNewInstance() {
			// Each request yields a fresh service whose forwarder cache starts empty.
			return new IpiUpdateService();
		}

		#region Fields

		private IpeStructureNotificationForwarder m_StructureNotificationForwarder;

		#endregion
	}
}
