/*
 * Turns an OMS counter-change notification into a call to a parameterless action. Whenever
 * OnOmsCounterChanged fires, it ignores the callback data, the object and the changed-element
 * count, and runs the action given at construction. Rid is only stored here.
 */
using System;

using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  internal class ChangeCounterSubscription : IOnlineSubscription
  {
    private readonly Action m_subscriptionCallback;

    public uint Rid { get; set; }

    public ChangeCounterSubscription(Action subscriptionCallback)
    {
      // A null action is rejected at construction, so OnOmsCounterChanged needs no null check.
      if (subscriptionCallback == null)
      {
        throw new ArgumentNullException("subscriptionCallback");
      }

      m_subscriptionCallback = subscriptionCallback;
    }

    public void OnOmsCounterChanged(ServiceCBData callbackData, Siemens.Automation.OMSPlus.Managed.Object subscriptionObject, int changedElements)
    {
      m_subscriptionCallback();
    }
  }
}
