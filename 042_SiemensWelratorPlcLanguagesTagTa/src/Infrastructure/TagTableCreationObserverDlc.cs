/*
 * DLC that owns a TagTableCreationObserver and ends its subscription when the DLC is detached. It
 * also holds a helper that looks up the notification service from a persistence object.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Infrastructure {
	internal class TagTableCreationObserverDlc : AbstractDlc {
		private TagTableCreationObserver m_TagTableObserver;
		protected override void OnDetach() {
			// The observer field is cleared even if Unsubscribe throws.
			try {
				m_TagTableObserver?.Unsubscribe();
			}
			finally {
				m_TagTableObserver = null;
			}
			base.OnDetach();
		}
		/// <summary>
		/// Uses the persistence object itself if it is a notification service. Otherwise it asks it
		/// as an IServiceProvider, and it returns null when neither gives a service.
		/// </summary>
		private static INotificationService NotificationService(ICorePersistence corePersistence) {
			INotificationService notificationService = corePersistence as INotificationService;
			if (notificationService != null) {
				return notificationService;
			}
			System.IServiceProvider provider = corePersistence as System.IServiceProvider;
			INotificationService providedService = (INotificationService)((provider != null) ? provider.GetService(typeof(INotificationService)) : null);
			return providedService;
		}
	}
}
