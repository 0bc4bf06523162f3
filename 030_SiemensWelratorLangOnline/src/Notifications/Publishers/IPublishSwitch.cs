/*
 * Provides an on/off flag with On and Off events.
 */
using System;

namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    internal interface IPublishSwitch
    {
        bool IsOn { get; }
        event Action On;
        event Action Off;
    }
}
