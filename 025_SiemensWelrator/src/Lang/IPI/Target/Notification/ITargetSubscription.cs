/*
 * A fluent builder for one subscription: each Add method returns ITargetSubscription so the calls
 * chain, and Subscribe or Unsubscribe end the chain because they return void.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.BL;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target subscription, as its users call it.
    /// </summary>
    public interface ITargetSubscription
    {
        ITargetSubscription AddInstanceCreation();
        ITargetSubscription AddInstanceDeletion();
        ITargetSubscription AddTrefCreation();
        ITargetSubscription AddTrefDeletion();
        /// <summary>
        /// Takes a flags value, e.g. IpiTargetAttributes.Name (4).
        /// </summary>
        ITargetSubscription AddNotifyAttribute(IpiTargetAttributes attribute);
        void Subscribe(Action<ITargetChanges> callback);
        void Unsubscribe();
    }
}
