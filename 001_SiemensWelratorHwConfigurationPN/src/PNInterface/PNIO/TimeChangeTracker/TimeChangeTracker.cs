/*
 * Tracks the user-adjusted update time and the device-local reduction ratio of an IO-device
 * connector. It keeps a Reset snapshot, compares it against fresh reads in IsChanged, and
 * subscribes to changes of the two attributes only while handlers are attached. The constructor
 * takes the first snapshot, so IsChanged starts out false. After each notification, callers call
 * Reset to set the new values as the baseline.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.TimeChangeTracker
{
  /// <summary>
  /// Watches the connector's update time and device-local reduction ratio and raises ObjectChanged
  /// when either differs from the Reset snapshot.
  /// </summary>
  internal class TimeChangeTracker : ITimeChangeTracker
  {
    private const long s_DefaultPnIoDeviceLocalReductionRatio = 1;
    /// <summary>
    /// Baseline values from the last Reset. They use the same defaults as GetAttributes, 1 for the
    /// ratio and 32 for the time, so an absent attribute never reads as a change.
    /// </summary>
    private long m_LastPnIoUserAdjustedUpdTime;
    private long m_LastPnIoDeviceLocalReductionRatio;

    private event EventHandler m_ObjectChanged;

    public TimeChangeTracker(ICoreObject ioDeviceConnector)
    {
      this.IoDeviceConnector = ioDeviceConnector ?? throw new ArgumentNullException(nameof (ioDeviceConnector));
      this.Reset();
    }

    public event EventHandler ObjectChanged
    {
      add
      {
        // The listeners are registered only on the transition from no handlers to one.
        if (this.m_ObjectChanged == null)
          this.SubscribeToUpdateTimeAttributeChanges();
        this.m_ObjectChanged += value;
      }
      remove
      {
        if (this.m_ObjectChanged == null)
          return;
        this.m_ObjectChanged -= value;
        // The listeners are unregistered only after the last handler is gone; the method itself
        // checks this.
        this.UnSubscribeFromUpdateTimeAttributeChangesWhenNeeded();
      }
    }

    public ICoreObject IoDeviceConnector { get; }

    public bool IsChanged
    {
      get
      {
        long ioDeviceLocalReductionRatio;
        long userAdjustedUpdTime;
        this.GetAttributes(out ioDeviceLocalReductionRatio, out userAdjustedUpdTime);
        // A difference in either attribute makes this true.
        return this.m_LastPnIoDeviceLocalReductionRatio != ioDeviceLocalReductionRatio || this.m_LastPnIoUserAdjustedUpdTime != userAdjustedUpdTime;
      }
    }

    /// <summary>
    /// Re-baselines both values. If it is not called after handling an event, later unrelated
    /// attribute events keep raising ObjectChanged while the values differ from the old snapshot.
    /// </summary>
    public void Reset()
    {
      long ioDeviceLocalReductionRatio;
      long userAdjustedUpdTime;
      this.GetAttributes(out ioDeviceLocalReductionRatio, out userAdjustedUpdTime);
      this.m_LastPnIoDeviceLocalReductionRatio = ioDeviceLocalReductionRatio;
      this.m_LastPnIoUserAdjustedUpdTime = userAdjustedUpdTime;
    }

    private void SubscribeToUpdateTimeAttributeChanges()
    {
      IConfigObject configObject = (IConfigObject) this.IoDeviceConnector.GetConfigObject();
      configObject.Events.RegisterAttributeChanged("PnIoDeviceLocalReductionRatio", new ConfigObjectEventHandler(this.OnUpdateTimeAttributeChanged));
      configObject.Events.RegisterAttributeChanged("PnIoUserAdjustedUpdTime", new ConfigObjectEventHandler(this.OnUpdateTimeAttributeChanged));
    }

    private void UnSubscribeFromUpdateTimeAttributeChangesWhenNeeded()
    {
      if (this.m_ObjectChanged != null)
        return;
      IConfigObject configObject = (IConfigObject) this.IoDeviceConnector.GetConfigObject();
      configObject.Events.UnregisterAttributeChanged("PnIoDeviceLocalReductionRatio", new ConfigObjectEventHandler(this.OnUpdateTimeAttributeChanged));
      configObject.Events.UnregisterAttributeChanged("PnIoUserAdjustedUpdTime", new ConfigObjectEventHandler(this.OnUpdateTimeAttributeChanged));
    }

    /// <summary>
    /// Fires for either attribute, but raises ObjectChanged only if a value really differs from the
    /// snapshot.
    /// </summary>
    private void OnUpdateTimeAttributeChanged(object sender, ConfigObjectEventArgs e)
    {
      if (!this.IsChanged)
        return;
      // The local copy keeps the null check and the invocation on the same delegate instance.
      EventHandler objectChanged = this.m_ObjectChanged;
      if (objectChanged == null)
        return;
      objectChanged((object) this, EventArgs.Empty);
    }

    private void GetAttributes(out long pnIoDeviceLocalReductionRatio, out long pnIoUserAdjustedUpdTime)
    {
      IConfigBase configObject = this.IoDeviceConnector.GetConfigObject();
      pnIoDeviceLocalReductionRatio = Utility.GetAttribute<long>((IConfigObject) configObject, "PnIoDeviceLocalReductionRatio", 1L);
      // Missing attributes fall back to a reduction ratio of 1 and an update time of 32. These are
      // also the baselines Reset stores for an unconfigured connector.
      pnIoUserAdjustedUpdTime = Utility.GetAttribute<long>((IConfigObject) configObject, "PnIoUserAdjustedUpdTime", 32L);
    }
  }
}
