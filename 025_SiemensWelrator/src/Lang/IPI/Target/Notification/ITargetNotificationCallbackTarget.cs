using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.BL;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target notification callback target, as its users call it.
    /// </summary>
    public interface ITargetNotificationCallbackTarget
    {
        Action<ITargetChanges> Callback { get; }
    }
}
