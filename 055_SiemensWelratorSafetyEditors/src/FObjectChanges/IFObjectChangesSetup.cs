/*
 * Describes one change subscription. The notification type, the model change types and the type id
 * select the changes. ChangeAction receives the affected object ids together with those values and
 * the model changes.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Editors.FObjectChanges
{
    internal interface IFObjectChangesSetup
    {
        NotificationType NotificationType { get; }

        ModelChangeTypes ModelChangeTypes { get; }

        TypeId TypeId { get; }

        Action<IEnumerable<ObjectId>, NotificationType, ModelChangeTypes, IModelChanges> ChangeAction { get; }
    }
}
