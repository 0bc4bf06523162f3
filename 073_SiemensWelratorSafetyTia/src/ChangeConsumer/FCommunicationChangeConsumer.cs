/*
 * Keeps the UDT name stored on F-communications in step with renamed user data types. After
 * attach, in a writable context that has a notification service, it subscribes synchronously to
 * attribute changes on UserTypeData objects. For each changed object whose changed attributes
 * include "Name", it looks the object up, wraps it as a failsafe UDT and writes its current name
 * to every associated F-communication. The same checks guard unsubscribing before detach.
 */
namespace Siemens.Welrator.Safety.Tia.ChangeConsumer
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Automation.ObjectFrame.Notification;
  using Siemens.Welrator.Lang.Model.Blocks;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.FOM.Internal;
  using System.Linq;

  internal class FCommunicationChangeConsumer : ChangeConsumerBase
  {
    /// <summary>
    /// Subscription id, used both to unsubscribe and to pick this subscription's objects out of the
    /// model changes.
    /// </summary>
    private NotificationId m_AttributeChangedNotificationId;

    private FCommunicationChangeConsumer()
    {
    }

    protected override void OnPostAttach()
    {
      // Registers the core context that NeedToSubscribe and the notification lookup resolve next.
      base.OnPostAttach();
      if (!this.NeedToSubscribe || !this.IsNotificationServiceAvailable)
        return;
      this.SubscribeUdtNameChangedEvent();
    }

    protected override void OnPreDetach()
    {
      // Mirrors the attach condition so the stored id is unsubscribed only under the state in
      // which it was subscribed.
      if (!this.NeedToSubscribe || !this.IsNotificationServiceAvailable)
        return;
      this.UnsubscribeUdtNameChangedEvent();
    }

    private void SubscribeUdtNameChangedEvent() => this.m_AttributeChangedNotificationId = this.GetNotificationService().SubscribeNotification(NotificationType.SYNC, ModelChangeTypes.OBJECT_ATTRIBUTES_CHANGED, UserTypeData.TypeId, new ModelChangedNotificationHandler(this.OnUdtAttributeChanged));

    private void UnsubscribeUdtNameChangedEvent() => this.GetNotificationService().UnsubscribeNotification(this.m_AttributeChangedNotificationId);

    private void OnUdtAttributeChanged(
      NotificationType notificationType,
      ModelChangeTypes changeType,
      IModelChanges modelChanges)
    {
      foreach (ObjectId changedObject in modelChanges.GetChangedObjects(this.m_AttributeChangedNotificationId))
      {
        // Changes whose AttributeInfo is null compare unequal to "Name" and are skipped.
        if (modelChanges.GetObjectChanges(changedObject).GetChangedAttributes().Any<IAttributeChange>((IAttributeChange t) => t.AttributeInfo?.Name == "Name"))
          this.UpdateUdtName(changedObject);
      }
    }

    private void UpdateUdtName(ObjectId id)
    {
      ICoreObject coreObject = this.CoreContext.LookupInstance(id);
      IUdt failsafeObject;
      // Objects that can no longer be found, or that cannot be wrapped as failsafe UDTs, are
      // ignored.
      if (coreObject == null || !((IAbstractFailsafeObjectFactory<ICoreObject>) this.FailsafeObjectFactory).TryCreate<IUdt>(coreObject, out failsafeObject))
        return;
      foreach (IFCommunication failsafeObjectFrom in failsafeObject.AssociatedFCommunications)
        failsafeObjectFrom.UdtName = coreObject.GetName();
    }
  }
}
