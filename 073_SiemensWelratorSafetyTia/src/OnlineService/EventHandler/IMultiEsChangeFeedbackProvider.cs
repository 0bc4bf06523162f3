/*
 * Exposes a single callback that receives a multi-ES subscription status together with the
 * affected core object.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal interface IMultiEsChangeFeedbackProvider
    {
        Action<OnlineMultiEsSubscriptionStatus, ICoreObject> ShowMessageCallback { get; }
    }
}
