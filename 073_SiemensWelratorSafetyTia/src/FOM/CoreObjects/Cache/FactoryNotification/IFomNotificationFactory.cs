/*
 * Creates a type-id wrapper for a TypeId and a notification service for a core object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal interface IFomNotificationFactory
    {
        IFomTypeId CreateFomTypeId(TypeId typeId);
        IFomNotificationService CreateFomNotificationService(ICoreObject coreObject);
    }
}
