namespace Siemens.Welrator.Lang.Tags.DOLInternal
{
    using System;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;

    /// <summary>The events of a tag service, to which its subscribers attach their handlers.</summary>
    internal sealed class NotificationService : INotificationService
    {
        public event EventHandler<ITagChanges> TagsChanged;

        public event EventHandler<IGlobalConstantChanges> GlobalConstantsChanged;
    }
}
