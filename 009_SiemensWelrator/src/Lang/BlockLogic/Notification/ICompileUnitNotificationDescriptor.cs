/*
 * Describes what a compile unit subscriber wants: a notification type, whether creation and
 * deletion are reported, and which attributes to watch.
 */
using Siemens.Automation.ObjectFrame.Notification;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal interface ICompileUnitNotificationDescriptor
    {
        NotificationType NotificationType { get; }
        bool NotifyCreation { get; }
        bool NotifyDeletion { get; }
        IEnumerable<CompileUnitAttribute> NotifyAttributes { get; }
    }
}
