using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO._Interface
{
  internal class NullPnIOIFDecentralIoConnectorBlWrapper : IPnIOIFDecentralIOConnectorBLWrapperInternal, IPnIOIFDecentralIOConnectorBLWrapper, IPnIOIFDecentralCycleTimesBLWrapper, IDisposable
  {
    private readonly PnIOIFDecentralBLWrapperPoc m_InterfaceBLWrapper;

    /// <summary>
    /// A null parent throws, even though the class takes no behaviour from the parent.
    /// </summary>
    internal NullPnIOIFDecentralIoConnectorBlWrapper(PnIOIFDecentralBLWrapperPoc parent)
    {
      if (parent == null)
        throw new ArgumentNullException(nameof (parent));
      this.m_InterfaceBLWrapper = parent;
    }

    public IConfigBase ControllerSubmodule { get; }

    /// <summary>
    /// The only writable member. It keeps whatever mode is assigned and affects nothing else in
    /// this class.
    /// </summary>
    public PnUpdateTimeMode UpdateTimeMode { get; set; }

    public float UpdateTime { get; }

    public float WatchdogTime { get; }

    public long WatchdogFactor { get; }

    public string AutomaticUpdateTime { get; }

    public void SetWatchdogFactor(long value)
    {
    }

    public void InitUpdateTimeInNotAutomaticCase()
    {
    }

    /// <summary>
    /// Each call returns a new empty list, so a caller that adds items to it changes nothing
    /// shared.
    /// </summary>
    public List<NamedValue> GetUpdateTimes() => new List<NamedValue>();

    public void RegisterBLEventHandlers()
    {
    }

    public bool IsFastStartUpEnabled() => false;

    public bool IsFixedUpdateTimeModeDisabled() => false;

    public void UpdateIoCycleVariables()
    {
    }

    public void UpdateUserAdjustedValuesDuringUndo()
    {
    }

    public void SetAdjustableUpdateTime(float value)
    {
    }

    public void SetFactorDepUpdateTime(bool value)
    {
    }

    /// <summary>
    /// An empty string here means the watchdog factor is accepted without any message.
    /// </summary>
    public string SecondLevelValidationWatchdogFactor(object inputValue) => string.Empty;

    /// <summary>
    /// Both second-level validations always report no error, whatever the input.
    /// </summary>
    public UpdateTimeError SecondLevelValidationUpdateTime(float toSingle) => UpdateTimeError.Empty;

    public UpdateTimeError SecondLevelValidationModularUpdateTime(float toSingle) => UpdateTimeError.Empty;

    /// <summary>
    /// Both overloads return a new empty list, so no watchdog factors are offered for any update
    /// time.
    /// </summary>
    public List<NamedValue> GetWatchDogFactors(float updateTime) => new List<NamedValue>();

    public List<NamedValue> GetWatchDogFactors() => new List<NamedValue>();

    public IConfigBase IOConnector { get; }

    public IPnIOIFDecentralBLWrapper ParentBl { get; }

    /// <summary>
    /// Always false, because this property is never assigned.
    /// </summary>
    public bool IsConnected { get; }

    public event EventHandler OnIsConnectedChanged;

    public string ControllerName { get; }

    public event EventHandler OnControllerNameChanged;

    /// <summary>
    /// The handlers passed in are ignored and never registered, so they will never be called from
    /// this object.
    /// </summary>
    public void RegisterIrtEventhandlers(
      ConfigObjectEventHandler eHOnReductionRatioChanged,
      ConfigObjectEventHandler eHOnWatchdogFactorChanged,
      ConfigObjectEventHandler eHOnPnUpdateTimeModeChanged,
      ConfigObjectEventHandler eHOnIrtSyncRoleChanged)
    {
    }

    public void RegisterEventHandlers(
      ConfigObjectEventHandler eHOnIoSystemAdded,
      ConfigObjectEventHandler eHOnIoSystemRemoved,
      Action<string, object[]> createMessage)
    {
    }

    public void UnregisterEventHandlers(
      ConfigObjectEventHandler eHOnReductionRatioChanged,
      ConfigObjectEventHandler eHOnIoSystemAdded,
      ConfigObjectEventHandler eHOnIoSystemRemoved,
      ConfigObjectEventHandler eHOnIrtSyncRoleChanged)
    {
    }

    public void UpdatePersistentSlcVariables()
    {
    }

    /// <summary>
    /// Holds no resources, so Dispose can be called any number of times.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
