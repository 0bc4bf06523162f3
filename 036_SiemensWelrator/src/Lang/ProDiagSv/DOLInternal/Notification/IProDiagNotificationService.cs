using System;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification
{
    /// <summary>
    /// Notifies subscribers when supervisions of an object are added or removed.
    /// </summary>
    public interface IProDiagNotificationService
    {
        /// <summary>
        /// Subscribes the handler to the supervisions of the object that are added or removed, as the type
        /// says; the handler is told the supervision, what happened and the properties changed.
        /// </summary>
        /// <returns>The cookie that ends the subscription.</returns>
        ICookie SubscribeSupervisionChanged(IIECPLObject supervisedObject, SupervisionSubscriptionType subscriptionType,
            Action<ISupervision, SupervisionSubscriptionType, SupervisionProperties> handler);

        void UnSubscribe(ICookie cookie);
    }
}
