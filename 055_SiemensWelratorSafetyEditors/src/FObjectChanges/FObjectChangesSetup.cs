using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Safety.Editors.FObjectChanges
{
    /// <summary>
    /// One notification an F-object change watcher sets up: the type, the changes and the kind it is
    /// told about, and what it does then.
    /// </summary>
    internal class FObjectChangesSetup : IFObjectChangesSetup
    {
        public FObjectChangesSetup(TypeId typeId, ModelChangeTypes modelChangeTypes, NotificationType notificationType,
            Action<IEnumerable<ObjectId>, NotificationType, ModelChangeTypes, IModelChanges> changeAction)
        {
            TypeId = typeId;
            ModelChangeTypes = modelChangeTypes;
            NotificationType = notificationType;
            ChangeAction = changeAction ?? throw new ArgumentNullException(nameof(changeAction));
        }

        public NotificationType NotificationType { get; }

        public ModelChangeTypes ModelChangeTypes { get; }

        public TypeId TypeId { get; }

        public Action<IEnumerable<ObjectId>, NotificationType, ModelChangeTypes, IModelChanges> ChangeAction { get; }
    }
}
