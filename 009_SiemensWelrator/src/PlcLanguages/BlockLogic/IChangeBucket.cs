/*
 * Collects changes of one notification type: attribute changes and link changes for each changed
 * object, plus created and deleted objects.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal interface IChangeBucket
    {
        NotificationType NotificationType { get; }
        void Add(ICoreObject changedObject, ISafeAttributeChange attributeChange);
        void Add(ICoreObject changedObject, ILinkChange linkChange);
        void AddCreation(ICoreObject createdObject);
        void AddDeletion(ICoreObject deletedObject);
    }
}
