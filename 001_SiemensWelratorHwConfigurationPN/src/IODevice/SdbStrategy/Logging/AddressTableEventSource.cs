/*
 * Event source for logging error events, reached only through the static Logger instance because
 * the constructor is private. Each method writes its event only when the local flag is set and a
 * listener has enabled the source. A null or blank argument is replaced with a fixed placeholder
 * text.
 */
using System.Diagnostics.Tracing;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.Logging
{
  [EventSource(Name = "Siemens-Welrator-Hwcn-IODevice-AcfPnDeviceSdbStrategy")]
  internal sealed class AddressTableEventSource : EventSource
  {
    private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";
    private bool m_Enabled = true;
    public static AddressTableEventSource Logger { get; } = new AddressTableEventSource();

    private AddressTableEventSource() { }

    /// <summary>
    /// The event id in each attribute must match the id that method passes to WriteEvent.
    /// </summary>
    [Event(1, Level = EventLevel.Error, Message = "Cannot find the attribute: {0}, because the module is null.")]
    public void InputAddressPreferredAsDiagAddress(string controllerHeadmodule)
    {
      if (IsEventSourceEnabled())
      {
        WriteEvent(1, string.IsNullOrWhiteSpace(controllerHeadmodule) ? c_NullReferenceEventData : controllerHeadmodule);
      }
    }

    [Event(2, Level = EventLevel.Error, Message = "{0} should not be null")]
    public void CheckAddressRequiredFor4100CPU(string s7ControllerTarget)
    {
      if (IsEventSourceEnabled())
      {
        WriteEvent(2, string.IsNullOrWhiteSpace(s7ControllerTarget) ? c_NullReferenceEventData : s7ControllerTarget);
      }
    }

    /// <summary>
    /// Both conditions must hold, so no event is written without an enabled listener.
    /// </summary>
    private bool IsEventSourceEnabled() => m_Enabled && IsEnabled();
  }
}
