/*
 * Tracks three timing attributes of an IE/PB link IO-device connector: the user-adjusted update
 * time, the device-local reduction ratio and the watchdog factor. Reset stores a snapshot of their
 * current values, and IsChanged compares fresh reads against that snapshot. Attribute-change
 * subscriptions on the connector's config object exist only while ObjectChanged has at least one
 * handler. Each attribute change re-evaluates IsChanged and raises ObjectChanged only when a value
 * differs from the snapshot, so callers call Reset after handling a change to re-arm it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.TimeChangeTracker
{
  internal class IePbLinkTimeChangeTracker : ITimeChangeTracker
  {
    /// <summary>
    /// Snapshot values taken by Reset. They are the baseline for IsChanged and are 0 when an
    /// attribute is absent.
    /// </summary>
    private long m_PnIoUserAdjustedUpdTimeIePbLink;
    private long m_PnDeviceLocalReductionRatioIePbLink;
    private long m_PnWatchdogFactorIePbLink;

    private event EventHandler m_ObjectChanged;

    public IePbLinkTimeChangeTracker(ICoreObject ioDeviceConnector)
    {
      // Reset runs here, so a new tracker starts with IsChanged false until an attribute moves.
      this.IoDeviceConnector = ioDeviceConnector ?? throw new ArgumentNullException(nameof (ioDeviceConnector));
      this.Reset();
    }

    public event EventHandler ObjectChanged
    {
      add
      {
        // Registers the attribute listeners only when the first handler is added, so the config
        // object gets one set of registrations however many handlers subscribe.
        if (this.m_ObjectChanged == null)
          this.SubscribeToTimeAttributeChanges();
        this.m_ObjectChanged += value;
      }
      remove
      {
        // Removing from an empty handler list does nothing, which also avoids a second
        // unregistration.
        if (this.m_ObjectChanged == null)
          return;
        this.m_ObjectChanged -= value;
        // This call unregisters only if the removal left no handlers.
        this.UnSubscribeFromTimeAttributeChanges();
      }
    }

    public ICoreObject IoDeviceConnector { get; }

    public bool IsChanged
    {
      get
      {
        long updateTime;
        long reductionRatio;
        long watchdogFactor;
        this.GetAttributes(out updateTime, out reductionRatio, out watchdogFactor);
        // This is true when any of the update time, the reduction ratio or the watchdog factor
        // differs from the snapshot.
        return this.m_PnIoUserAdjustedUpdTimeIePbLink != updateTime || this.m_PnDeviceLocalReductionRatioIePbLink != reductionRatio || this.m_PnWatchdogFactorIePbLink != watchdogFactor;
      }
    }

    /// <summary>
    /// Takes a new baseline. Until the attributes change again, IsChanged is false and attribute
    /// events raise nothing.
    /// </summary>
    public void Reset()
    {
      long updateTime;
      long reductionRatio;
      long watchdogFactor;
      this.GetAttributes(out updateTime, out reductionRatio, out watchdogFactor);
      this.m_PnIoUserAdjustedUpdTimeIePbLink = updateTime;
      this.m_PnDeviceLocalReductionRatioIePbLink = reductionRatio;
      this.m_PnWatchdogFactorIePbLink = watchdogFactor;
    }

    private void SubscribeToTimeAttributeChanges()
    {
      IConfigObject configObject = (IConfigObject) this.IoDeviceConnector.GetConfigObject();
      configObject.Events.RegisterAttributeChanged("PnIoUserAdjustedUpdTimeIePbLink", new ConfigObjectEventHandler(this.OnTimeAttributesChanged));
      configObject.Events.RegisterAttributeChanged("PnDeviceLocalReductionRatioIePbLink", new ConfigObjectEventHandler(this.OnTimeAttributesChanged));
      configObject.Events.RegisterAttributeChanged("PnWatchdogFactorIePbLink", new ConfigObjectEventHandler(this.OnTimeAttributesChanged));
    }

    private void UnSubscribeFromTimeAttributeChanges()
    {
      // Guard for callers that still have handlers attached; the listeners have to stay registered
      // for them.
      if (this.m_ObjectChanged != null)
        return;
      IConfigObject configObject = (IConfigObject) this.IoDeviceConnector.GetConfigObject();
      configObject.Events.UnregisterAttributeChanged("PnIoUserAdjustedUpdTimeIePbLink", new ConfigObjectEventHandler(this.OnTimeAttributesChanged));
      configObject.Events.UnregisterAttributeChanged("PnDeviceLocalReductionRatioIePbLink", new ConfigObjectEventHandler(this.OnTimeAttributesChanged));
      configObject.Events.UnregisterAttributeChanged("PnWatchdogFactorIePbLink", new ConfigObjectEventHandler(this.OnTimeAttributesChanged));
    }

    /// <summary>
    /// Any of the three registered attributes routes here. An event for a value that has returned
    /// to the snapshot raises nothing.
    /// </summary>
    private void OnTimeAttributesChanged(object sender, ConfigObjectEventArgs e)
    {
      if (!this.IsChanged)
        return;
      // Copies the delegate before invoking it so that a handler removed in the meantime cannot
      // null it between the check and the call.
      EventHandler objectChanged = this.m_ObjectChanged;
      if (objectChanged == null)
        return;
      objectChanged((object) this, EventArgs.Empty);
    }

    private void GetAttributes(
      out long pnIoUserAdjustedUpdTimeIePbLink,
      out long pnDeviceLocalReductionRatioIePbLink,
      out long pnWatchdogFactorIePbLink)
    {
      IConfigBase configObject = this.IoDeviceConnector.GetConfigObject();
      // A missing attribute reads as 0, the same default used for the snapshot.
      pnIoUserAdjustedUpdTimeIePbLink = Utility.GetAttribute<long>((IConfigObject) configObject, "PnIoUserAdjustedUpdTimeIePbLink", 0L);
      pnDeviceLocalReductionRatioIePbLink = Utility.GetAttribute<long>((IConfigObject) configObject, "PnDeviceLocalReductionRatioIePbLink", 0L);
      pnWatchdogFactorIePbLink = Utility.GetAttribute<long>((IConfigObject) configObject, "PnWatchdogFactorIePbLink", 0L);
    }
  }
}
