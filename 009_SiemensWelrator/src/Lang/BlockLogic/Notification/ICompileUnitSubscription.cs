/*
 * Builds a compile unit subscription fluently. Each Add method returns a subscription, so calls
 * can chain to collect creation, deletion, single attributes and change types. Subscribe then
 * registers the notification handler.
 */
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal interface ICompileUnitSubscription : ISubscription<ICompileUnitChanges, ICompileUnitChange, ICompileUnit, ICompileUnitNotificationDescription>
    {
        ICompileUnitSubscription AddCreation();
        ICompileUnitSubscription AddDeletion();
        ICompileUnitSubscription AddAttribute(CompileUnitAttribute attribute);
        ICompileUnitSubscription AddChangeTypes(CompileUnitChangeTypes changesOfInterest);
        void Subscribe(CompileUnitNotificationHandler notificationHandler);
    }
}
