/*
 * Carries one batch of IPI target changes to the Action<ITargetChanges> callback of a subscription
 * or subscriber.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.BL;
using Siemens.Welrator.Lang.IPI.Target.Notification;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target changes, as its users call it.
    /// </summary>
    public interface ITargetChanges
    {
        /// <summary>
        /// Each entry pairs a changed instance proxy with its notification type and its changed
        /// attributes.
        /// </summary>
        IEnumerable<ITargetChange> ObjectChanges { get; }
    }
}
