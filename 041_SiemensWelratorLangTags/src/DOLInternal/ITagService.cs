/*
 * Internal extension of the public tag service that adds an export helper and a notification
 * service chosen by priority.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal
{
    using Siemens.Welrator.Lang.Tags.DOLExternal;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;
    using Siemens.Welrator.Lang.Tags.DOLInternal.Export;

    internal interface ITagService : DOLExternal.ITagService
    {
        ITagServiceExportHelper ExportHelper { get; }

        /// <summary>
        /// Through this interface a call with no argument binds here with Default, since C#
        /// overload resolution drops base-interface candidates when a derived one applies.
        /// </summary>
        INotificationService GetNotificationService(NotificationPriority priority = NotificationPriority.Default);
    }
}
