using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Checks whether a fail-safe CPU can use OPC UA safety.
    /// </summary>
    public static class SafetySupportValidator
    {
        // minimum stati for supporting FOpcUa Capabilities
        private static readonly Version S1500MinimumSupportedFirmwareVersion = new Version(4, 0);

        private static readonly Version SPCPlusMinimumSupportedFirmwareVersion = new Version(40, 0);

        private static readonly Version SMinimumSafetySystemVersion = new Version(2, 7);


        // status flags
        private const long FailsafeCapable = 16;

        /// <summary>
        /// The result is a set of flags, and 0 means supported. Each check only adds flags, so the
        /// call order doesn't change the result.
        /// </summary>
        public static FeatureStatus FOpcUaFeatureStatus(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            FeatureStatus status = 0;

            status = IsCpuTypeSupported(fCpu, status);
            status = IsFirmwareVersionSupported(fCpu, status);

            // A leading "V" is removed, e.g. "V2.7" becomes 2.7. An unparsable string throws
            // instead of setting a flag.
            Version safetySystemVersion = Version.Parse(fCpu.FProgramSettings.SafetySystemVersion.TrimStart('V'));
            if (safetySystemVersion < SMinimumSafetySystemVersion)
            {
                status |= FeatureStatus.SafetySystemVersionUnsupported;
            }

            return status;
        }

        public static bool IsOpcUaSafetySupported(string configObjectTypeName, Version firmwareVersion, // NOSONAR
            long deviceItemFeatures)
        {
            // Bit 16 of the device item features must be set.
            if ((deviceItemFeatures & FailsafeCapable) == 0)
            {
                return false;
            }

            // The type name must have at least four backslash-separated parts, and the first part
            // is the CPU family.
            string[] typeInfos = configObjectTypeName.Split('\\');
            if (typeInfos.Length < 4)
            {
                return false;
            }

            return IsCpuTypeSupported(typeInfos[0], firmwareVersion);
        }

        private static FeatureStatus IsCpuTypeSupported(IFCpu fCpu, FeatureStatus status)
        {
            Version fw;
            try
            {
                fw = fCpu.TypeInformation.FirmwareVersion;
                if (fw == null)
                {
                    status |= FeatureStatus.PlcFirmwareVersionUnsupported;
                    return status;
                }
            }
            catch (ArgumentException)
            {
                // fallback -> could not determine FirmwareVersion, do not support FOPCUA
                // this can happen in some corner cases e.g. PCPlusCpu: determination STEP7 settings failed
                status |= FeatureStatus.PlcFirmwareVersionUnsupported;
                return status;
            }

            // A supported family and firmware is still rejected on a 1500H system.
            status |= IsCpuTypeSupported(fCpu.TypeInformation.PlcType.ToString(), fw) &&
                      !fCpu.TypeInformation.Is1500HSystem
                ? 0
                : FeatureStatus.PlcTypeUnsupported;

            return status;
        }

        private static bool IsCpuTypeSupported(string family, Version firmwareVersion) // NOSONAR
        {
            // The family names must match exactly; any other family is unsupported.
            switch (family)
            {
                case "PCPlus":
                    return IsFirmwareVersionSupported(firmwareVersion, SPCPlusMinimumSupportedFirmwareVersion);

                case "S71500":
                    return IsFirmwareVersionSupported(firmwareVersion, S1500MinimumSupportedFirmwareVersion);

                default:
                    return false;
            }
        }

        private static FeatureStatus IsFirmwareVersionSupported(IFCpu fCpu, FeatureStatus status)
        {
            Version fw;
            try
            {
                fw = fCpu.TypeInformation.FirmwareVersion;
                if (fw == null)
                {
                    status |= FeatureStatus.PlcFirmwareVersionUnsupported;
                    return status;
                }
            }
            catch (ArgumentException)
            {
                // fallback -> could not determine FirmwareVersion, do not support FOPCUA
                // this can happen in some corner cases e.g. PCPlusCpu: determination STEP7 settings failed
                status |= FeatureStatus.PlcFirmwareVersionUnsupported;
                return status;
            }

            // This check always uses the S7-1500 minimum of 4.0, whatever the family.
            status |= IsFirmwareVersionSupported(fw, S1500MinimumSupportedFirmwareVersion)
                ? 0
                : FeatureStatus.PlcFirmwareVersionUnsupported;

            return status;
        }

        private static bool IsFirmwareVersionSupported(Version deviceVersion, Version minimumVersion)
        {
            // Version comparison treats missing parts as lower, so 4.0 is lower than 4.0.0.
            return deviceVersion >= minimumVersion;
        }
    }
}
