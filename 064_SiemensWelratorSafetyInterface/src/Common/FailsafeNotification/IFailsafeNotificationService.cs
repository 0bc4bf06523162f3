/*
 * Declares a disposable notification service that registers type ids and raises
 * ChangeOccuredEvent. Register and Unregister come in matching overloads, with and without a
 * context object that implements IAttributeChangedEventProvider. It also creates
 * IAttributeChangedNotification handles for single F-objects, and it can report whether it wraps a
 * given INotificationService.
 */
using System;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification.Implementation;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.FailsafeNotification
{
	public interface IFailsafeNotificationService : IDisposable
	{
		void Register(TypeId typeId);
		void Register(TypeId typeId, IAttributeChangedEventProvider contextObject);
		void Unregister(TypeId typeId);
		void Unregister(TypeId typeId, IAttributeChangedEventProvider contextObject);
		bool WrapsNotificationService(INotificationService notificationService);
		/// <summary>
		/// Because the names are a params array, callers may list them inline, and a call that
		/// lists none gets an empty array.
		/// </summary>
		IAttributeChangedNotification CreateAttributeChangedNotification(IFObject fObject, params string[] attributeNames);
		event EventHandler<ChangeOccuredEventArgs> ChangeOccuredEvent;
	}
}
