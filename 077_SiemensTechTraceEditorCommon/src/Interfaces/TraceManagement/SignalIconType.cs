/*
 * Icons a signal is shown with; a configuration signal's SetAddressInformation takes one of them.
 */
namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>The icon a signal is shown with.</summary>
    public enum SignalIconType
    {
        DefaultSignalIcon,
        VirtualSignalIcon,
        GenericSignalIcon,
        HardwareSignalIcon,
        AnalogInputSignalIcon,
        AnalogOutputSignalIcon,
        DigitalInputSignalIcon,
        DigitalOutputSignalIcon,
        FailSafeIcon,
        GraphRecordSignalIcon,
        NamedValueSignalIcon,
        StatelessSafetyGlobal,
        StatelessStandardGlobal,
        TimeVarSafetyLocal,
        TimeVarStandardLocal,
        NvtType,
        /// <summary>
        /// Default is an alias of DefaultSignalIcon, the zero value, so an unset field also gives
        /// the default icon.
        /// </summary>
        Default = DefaultSignalIcon
    }
}
