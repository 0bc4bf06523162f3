using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;
namespace Siemens.Welrator.PlcLanguages.SharedServices {	
	/// <summary>
	/// Notification system to distribute certain changes in case of a given check consequence
	/// </summary>    
	public interface ICheckConsequenceNotificationService : IDisposable {
		/// <summary>
		/// Subscribes to a notification for a given type of notification chain and a given consequence of the type
		/// <paramref value="CheckConsequenceResult"/>. This way the caller does not have to check every single entry
		/// if a consequence affects a object to be notified.
		/// </summary>
		/// <param name="notificationType">Notification type to be notified with</param>
		/// <param name="consequencesOfInterest">consequences the caller is interested in</param>
		/// <param name="notificationHandler">method to be called in case of the desired change occured</param>
		/// <returns>Cookie to identify the subscription</returns>
		INotificationCookie SubscribeForConsequences(NotificationType notificationType, CheckConsequenceResult consequencesOfInterest,
			Action<NotificationType, CheckConsequenceResult, IIdentChanges> notificationHandler);

		/// <summary>
		/// Gets the IdentManager the notification is subscribed for
		/// </summary>
		IIdentManager SubscriptionParent { get; }
	}
}
