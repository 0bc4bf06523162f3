/*
 * Events carrying tag or global constant change sets; obtained from
 * ITagService.GetNotificationService.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Notification
{
    using System;

    public interface INotificationService
    {
        event EventHandler<ITagChanges> TagsChanged;

        event EventHandler<IGlobalConstantChanges> GlobalConstantsChanged;
    }
}
