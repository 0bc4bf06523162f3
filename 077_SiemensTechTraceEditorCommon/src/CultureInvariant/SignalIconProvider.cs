/*
 * Maps each signal icon type to an icon scaled for high-DPI displays. The table is built once, in
 * the static constructor, before the class is first used. Lookups for types missing from the table
 * fall back to the default signal icon, so callers never get an exception or null for an unmapped
 * type.
 */
namespace Siemens.TechTrace.Editor.Common.CultureInvariant
{
    using System.Drawing;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

    /// <summary>
    ///   Returns signal icons per SignalType.
    /// </summary>
    internal class SignalIconProvider : BaseIconProvider
    {
        /// <summary>
        /// Only the static constructor writes to this table, so every later lookup reads the same
        /// fixed set of entries.
        /// </summary>
        private static readonly PEDictionary<SignalIconType, Icon> s_SignalCommonIcons;

        /// <summary>
        ///   Initializes the icon table.
        /// </summary>
        static SignalIconProvider()
        {
            s_SignalCommonIcons = new PEDictionary<SignalIconType, Icon>(10);

            // Several types share one resource: the default and virtual signal icons both use the
            // tag icon. Each entry is scaled through its own GetScaledIcon call.
            s_SignalCommonIcons.Add(SignalIconType.DefaultSignalIcon, GetScaledIcon(Resource.ICO_PE_Tag));
            s_SignalCommonIcons.Add(SignalIconType.VirtualSignalIcon, GetScaledIcon(Resource.ICO_PE_Tag));
            s_SignalCommonIcons.Add(SignalIconType.GraphRecordSignalIcon, GetScaledIcon(Resource.ICO_PE_TagCalculatedSignal));
            s_SignalCommonIcons.Add(SignalIconType.GenericSignalIcon, GetScaledIcon(Resource.ICO_IECPL_ElementDB));
            s_SignalCommonIcons.Add(SignalIconType.FailSafeIcon, GetScaledIcon(Resource.ICO_IECPL_ElementDB_Failsafe));
            s_SignalCommonIcons.Add(SignalIconType.AnalogInputSignalIcon, GetScaledIcon(Resource.ICO_SCOD_InputAnalog));
            s_SignalCommonIcons.Add(SignalIconType.AnalogOutputSignalIcon, GetScaledIcon(Resource.ICO_SCOD_OutputAnalog));
            s_SignalCommonIcons.Add(SignalIconType.DigitalInputSignalIcon, GetScaledIcon(Resource.ICO_SCOD_InputDigital));
            s_SignalCommonIcons.Add(SignalIconType.DigitalOutputSignalIcon, GetScaledIcon(Resource.ICO_SCOD_OutputDigital));
            s_SignalCommonIcons.Add(SignalIconType.HardwareSignalIcon, GetScaledIcon(Resource.ICO_PE_Tag_Failsafe));
            s_SignalCommonIcons.Add(SignalIconType.NamedValueSignalIcon, GetScaledIcon(Resource.ICO_PE_NamedValueType));

        }

        /// <summary>
        ///   Get the icon.
        /// </summary>
        /// <param name="signalIconType"> The signal <see cref="SignalIconType" />. </param>
        /// <returns> Returns the Specific Icon. </returns>
        public static Icon GetSignalIcon(SignalIconType signalIconType)
        {
            // A type that was not added above is not treated as an error. It falls through to the
            // default icon instead.
            if (s_SignalCommonIcons.TryGetValue(signalIconType, out var icon))
            {
                return icon;
            }

            // DefaultSignalIcon is always added in the static constructor, so this indexer lookup
            // always finds an entry.
            return s_SignalCommonIcons[SignalIconType.DefaultSignalIcon];
        }
    } // end SignalIconProvider
} // end namespace
