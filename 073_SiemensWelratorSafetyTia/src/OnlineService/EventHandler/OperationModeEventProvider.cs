/*
 * Watches the operation mode of registered online CPUs and raises OpModePropertyChanged only when
 * a CPU's mode differs from a known earlier value. Each registered CPU gets a cache entry that
 * starts empty. The first usable mode report only fills the cache, and later reports fire the
 * event when they differ. Certain error reports unregister the CPU automatically.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
  internal class OperationModeEventProvider : IOperationModeEventProvider
  {
    /// <summary>
    /// A null value means the CPU is registered but no mode has been seen yet. A CPU present as a
    /// key is subscribed to its OperationModeChanged event.
    /// </summary>
    private readonly IDictionary<IUnspecificOnlineCpu, OnlineOperatingMode?> m_CachedCpuOnlineOperatingModes;

    public event EventHandler<FailsafeOperationModeChangedEventArgs> OpModePropertyChanged;

    public OperationModeEventProvider()
    {
      this.m_CachedCpuOnlineOperatingModes = (IDictionary<IUnspecificOnlineCpu, OnlineOperatingMode?>) new Dictionary<IUnspecificOnlineCpu, OnlineOperatingMode?>();
    }

    public void RegisterOperationModeChangedEvent(IUnspecificOnlineCpu onlineCpu)
    {
      // Registering twice is ignored, so the handler is attached at most once per CPU.
      if (this.m_CachedCpuOnlineOperatingModes.ContainsKey(onlineCpu))
        return;
      this.m_CachedCpuOnlineOperatingModes.Add(onlineCpu, new OnlineOperatingMode?());
      onlineCpu.OperationModeChanged += new OperationModeChangedDelegate(this.OnOperationModeChanged);
    }

    public void UnRegisterOperationModeChangedEvent(IUnspecificOnlineCpu onlineCpu)
    {
      if (!this.m_CachedCpuOnlineOperatingModes.ContainsKey(onlineCpu))
        return;
      onlineCpu.OperationModeChanged -= new OperationModeChangedDelegate(this.OnOperationModeChanged);
      this.m_CachedCpuOnlineOperatingModes.Remove(onlineCpu);
    }

    private void OnOperationModeChanged(object sender, OperationModeChangedEventArgs e)
    {
      IUnspecificOnlineCpu onlineCpu = (IUnspecificOnlineCpu) sender;
      OnlineErrorState errorState = e.ErrorState;
      // Example: a PlcNotAccessible report unregisters the CPU and drops its cached mode, so the
      // CPU must be registered again. After that, its first mode report will not fire. Other error
      // states fall through to the mode handling.
      if (errorState != OnlineErrorState.NoError && this.HasToUnregisterOperationModeChangeEvent(errorState))
      {
        this.UnRegisterOperationModeChangedEvent(onlineCpu);
      }
      else
      {
        OnlineOperatingMode operationMode = e.OperationMode;
        // Unknown and Offline reports neither update the cache nor fire.
        if (operationMode == OnlineOperatingMode.Unknown || operationMode == OnlineOperatingMode.Offline)
          return;
        // A missing entry is added with this mode as its first known value, without firing.
        if (!this.m_CachedCpuOnlineOperatingModes.ContainsKey(onlineCpu))
        {
          this.m_CachedCpuOnlineOperatingModes.Add(onlineCpu, new OnlineOperatingMode?(operationMode));
        }
        else if (!this.m_CachedCpuOnlineOperatingModes[onlineCpu].HasValue)
        {
          this.m_CachedCpuOnlineOperatingModes[onlineCpu] = new OnlineOperatingMode?(operationMode);
        }
        else
        {
          // Example: with mode A cached, another A report returns here. A report of mode B stores
          // B and fires once.
          if (this.m_CachedCpuOnlineOperatingModes[onlineCpu].Value == operationMode)
            return;
          this.m_CachedCpuOnlineOperatingModes[onlineCpu] = new OnlineOperatingMode?(operationMode);
          if (this.OpModePropertyChanged == null)
            return;
          // Only the online CPU is passed in the event arguments.
          this.OpModePropertyChanged((object) this, new FailsafeOperationModeChangedEventArgs(onlineCpu));
        }
      }
    }

    private bool HasToUnregisterOperationModeChangeEvent(OnlineErrorState errState)
    {
      // UpdateError, PlcNotAccessible and Conflict lead to unregistration; every other error state
      // is handled like a normal mode report.
      switch (errState)
      {
        case OnlineErrorState.UpdateError:
        case OnlineErrorState.PlcNotAccessible:
        case OnlineErrorState.Conflict:
          return true;
        default:
          return false;
      }
    }
  }
}
