/*
 * Translates OB identifiers between the forms Openness uses. The classic mapper turns an OB number
 * into a secondary type name through a fixed table. The plus mapper renames Openness secondary
 * types on export and, on import, resolves them through the MDD OB type service. Invalid input is
 * reported as a UserException with a FeedbackOpenness resource key and the offending value. The
 * three dictionaries are static, filled at type initialization and only read afterwards, so the
 * methods can be called in any order.
 */
using System;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Resources;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOL.Support
{
    /// <summary>
    /// Provides static OB domain service access to different versions of OB name mappings.
    /// </summary>
    internal static class ClassicOBSecondaryTypeMapper
    {
        /// <summary>
        /// Keys are OB numbers, and several numbers can share one secondary type; for example, 10
        /// through 17 all map to TimeOfDay. Numbers that are not listed, such as 2 or 50, have no
        /// entry.
        /// </summary>
        private static readonly PEDictionary<ushort, string> s_UShortToSecondaryType = new PEDictionary<ushort, string>
        {
            { 1, "ProgramCycle" },
            { 10, "TimeOfDay" },
            { 11, "TimeOfDay" },
            { 12, "TimeOfDay" },
            { 13, "TimeOfDay" },
            { 14, "TimeOfDay" },
            { 15, "TimeOfDay" },
            { 16, "TimeOfDay" },
            { 17, "TimeOfDay" },
            { 20, "TimeDelayInterrupt" },
            { 21, "TimeDelayInterrupt" },
            { 22, "TimeDelayInterrupt" },
            { 23, "TimeDelayInterrupt" },
            { 30, "CyclicInterrupt" },
            { 31, "CyclicInterrupt" },
            { 32, "CyclicInterrupt" },
            { 33, "CyclicInterrupt" },
            { 34, "CyclicInterrupt" },
            { 35, "CyclicInterrupt" },
            { 36, "CyclicInterrupt" },
            { 37, "CyclicInterrupt" },
            { 38, "CyclicInterrupt" },
            { 40, "HardwareInterrupt" },
            { 41, "HardwareInterrupt" },
            { 42, "HardwareInterrupt" },
            { 43, "HardwareInterrupt" },
            { 44, "HardwareInterrupt" },
            { 45, "HardwareInterrupt" },
            { 46, "HardwareInterrupt" },
            { 47, "HardwareInterrupt" },
            { 55, "Status" },
            { 56, "Update" },
            { 57, "Profile" },
            { 60, "MulticomputingInterrupt" },
            { 61, "SynchronousCycle" },
            { 62, "SynchronousCycle" },
            { 63, "SynchronousCycle" },
            { 64, "SynchronousCycle" },
            { 65, "TechnologySynchronizationInterrupt" },
            { 66, "TechnologySynchronizationInterrupt" },
            { 67, "MCPreServo" },
            { 68, "MCPreInterpolator" },
            { 80, "TimeErrorInterrupt" },
            { 81, "PowerSupplyError" },
            { 82, "DiagnosticErrorInterrupt" },
            { 83, "PullOrPlugOfModules" },
            { 84, "CPUHardwareError" },
            { 85, "AccessError" },
            { 86, "RackOrStationFailure" },
            { 87, "CommunicationError" },
            { 88, "ProcessingInterrupt" },
            { 90, "Background" },
            { 91, "MCServo" },
            { 92, "MCInterpolator" },
            { 95, "MCPostServo" },
            { 96, "MCPostInterpolator" },
            { 100, "Startup" },
            { 101, "Startup" },
            { 102, "Startup" },
            { 121, "ProgrammingError" },
            { 122, "IOAccessError" }
        };

        /// <summary>
        /// Maps the given OB number to corresponding OB Secondary Type (Non Plus).
        /// </summary>
        /// <param name="number">The OB number.</param>
        /// <returns>Mapped OB Secondary Type.</returns>
        public static string Map(ushort number)
        {
            string secondaryType;
            // Map(35) finds CyclicInterrupt; a number without an entry throws instead of returning
            // null.
            if (!s_UShortToSecondaryType.TryGetValue(number, out secondaryType))
            {
                // The number is passed as text formatted with the invariant culture, so the
                // message does not depend on the thread culture.
                throw new UserException("FeedbackOpenness", nameof(ServiceRes.Openness_FeedBack_InvalidOBNumber), number.ToString(CultureInfo.InvariantCulture));
            }

            return secondaryType;
        }
    }

    /// <summary>
    /// Utility class to handle OB Creation and Exporting from TIA Openness.
    /// </summary>
    internal static class PlusOBSecondaryTypeMapper
    {
        // OpennessSecondaryType to InternalSecondaryType
        private static readonly PEDictionary<string, string> s_PlusOpnsMapToInternal = new PEDictionary<string, string>
        {
            { "HWProcessInterruptExtended", "HardwareInterrupt" },
            { "HWProcessInterrupt", "HardwareInterrupt" },
            { "PullPlug", "PullOrPlugOfModules" },
            { "RackStationFailure", "RackOrStationFailure" },
            { "SMC.Servo.V1.0", "MCServo" },
            { "SMC.Ipo.V1.0", "MCInterpolator" }
        };

        // SecondaryType to OB Display Name
        private static readonly PEDictionary<string, string> s_MapOpnsSecondaryTypeToOBDisplayName = new PEDictionary<string, string>
        {
            { "HardwareInterrupt", "Hardware interrupt" },
            { "PullOrPlugOfModules", "Pull or plug of modules" },
            { "RackOrStationFailure", "Rack or station failure" },
            { "MCServo", "MC-Servo" },
            { "MCInterpolator", "MC-Interpolator" }
        };

        /// <summary>
        /// Converts the Plus Openness secondary type to internal one.
        /// </summary>
        /// <param name="secondaryType">secondaryType.</param>
        /// <returns>Mapped OB Secondary Type (Plus).</returns>
        public static string ExportPlusOB(string secondaryType)
        {
            string internalSecondraryType;
            // Only the six Openness names in the table are renamed; for example, PullPlug becomes
            // PullOrPlugOfModules, and both hardware interrupt names become HardwareInterrupt.
            if (s_PlusOpnsMapToInternal.TryGetValue(secondaryType, out internalSecondraryType))
            {
                return internalSecondraryType;
            }

            // Names that are not in the table, such as ProgramCycle, pass through unchanged.
            return secondaryType;
        }

        /// <summary>
        /// Converts the Plus Openness secondary type to internal one.
        /// </summary>
        /// <param name="mddService">mddService.</param>
        /// <param name="secondaryType">secondaryType.</param>
        /// <returns>Mapped OB Secondary Type (Plus).</returns>
        public static string ImportPlusOB(IMDDServiceOBTypes mddService, string secondaryType)
        {
            //Exception if secondary type is not allowed
            if (s_PlusOpnsMapToInternal.ContainsKey(secondaryType))
            {
                // On import, the Openness-only names from the export table are refused, so the
                // caller must supply the internal name, for example HardwareInterrupt rather than
                // HWProcessInterrupt.
                throw new UserException("FeedbackOpenness", nameof(ServiceRes.Openness_FeedBack_ImportOB_OBCreationError), secondaryType);
            }

            // Converting OpnsSecondary type to OB Display Name
            if (!s_MapOpnsSecondaryTypeToOBDisplayName.TryGetValue(secondaryType, out var oBDisplayName))
            {
                // Names with no display name entry, such as Startup, are returned as given,
                // without asking the service.
                return secondaryType;
            }

            // Getting OB Type from the display name using MDD call
            var oBType = mddService.GetOBTypeByDisplayName(oBDisplayName);
            // For the five names that have a display name, the service must know that display
            // name; for example, MCServo is looked up as MC-Servo. When the lookup fails, the
            // error carries the display name rather than the secondary type.
            if (oBType == null)
            {
                throw new UserException("FeedbackOpenness", nameof(ServiceRes.Openness_FeedBack_ImportOB_OBCreationError), oBDisplayName);
            }

            // The result is the service's TypeName, which can differ from the secondary type
            // passed in.
            return oBType.TypeName;
        }
    }
}
