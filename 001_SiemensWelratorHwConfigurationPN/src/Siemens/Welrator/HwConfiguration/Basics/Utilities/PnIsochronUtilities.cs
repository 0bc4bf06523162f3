using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Isochronous mode of PROFINET IO devices. The application cycle of an IO system is its send clock (the controller
    /// interface's "PnIoSendClockFactor" times 31.25 us) times its controller application cycle factor ("PnIsoCacf").
    /// A device interface reads its inputs Ti before and writes its outputs To after the cycle start ("PnIsoTi",
    /// "PnIsoTo", in ns, in steps of "PnIsoT_IO_BASE" and not below "PnIsoTiMinCalculated"/"PnIsoToMinCalculated").
    /// The checks log their messages to the consistency check data and set its return code.
    /// </summary>
    public static class PnIsochronUtilities
    {
        private const string c_FeedbackServiceId = "PnFunctionsIsochronFeedback";
        private const double c_SendClockUnitMs = 0.03125;
        private const long c_NsPerMs = 1000000L;
        private const int c_MaxCacf = 14;

        // ---- values ----------------------------------------------------------------------------------------

        /// <summary>The subtype of the object (e.g. "CALRATIA.Keyplug"); empty when it has none.</summary>
        public static string GetSubType(IConfigBase configObject)
        {
            return Subtype.Get(configObject)?.SubType ?? string.Empty;
        }

        public static string GetSubType(ICoreObject coreObject) => GetSubType(coreObject?.GetConfigObject());

        public static string GetFwVersion(IConfigBase configObject) => AttributeUtilities.GetFwVersion(configObject);

        /// <summary>The section of the isochronous settings: devices from firmware V2.0 on show them in the interface's isochronous menu, older ones in their interrupt section.</summary>
        public static string GetIsochronousSectionNameBasedOnFwVersion(string fwVersion)
        {
            AttributeUtilities.ParseFwVersion(fwVersion, out int major, out int minor);
            return major >= 2 ? "ParameterIsochronMenu" : "IsochronInterruptsSection";
        }

        /// <summary>The application cycle (ms) of the IO system the device interface is assigned to; 0 when it is in none.</summary>
        public static float GetAppCycleFromDeviceInterface(IConfigBase deviceInterfaceSubmodule)
        {
            IConfigObject ioSystem = deviceInterfaceSubmodule == null ? null : NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(deviceInterfaceSubmodule);
            return ioSystem == null ? 0f : (float)GetAppCycle(ioSystem, ioSystem.AttributeAccess.GetAnyAttribute("PnIsoCacf", new AttributeAccessCode(), 1));
        }

        /// <summary>The send clock (ms) of the IO system's controller interface.</summary>
        private static double GetSendClock(IConfigBase ioSystem)
        {
            IConfigObject controllerInterface = NavigationUtilities.GetParent(NavigationUtilities.GetControllerOfIOSystem(ioSystem));
            IConfigBase carrier = controllerInterface ?? (IConfigBase)NavigationUtilities.GetControllerOfIOSystem(ioSystem);
            long factor = carrier == null ? 32L : carrier.AttributeAccess.GetAnyAttribute("PnIoSendClockFactor", new AttributeAccessCode(), 32L);
            return factor * c_SendClockUnitMs;
        }

        private static double GetAppCycle(IConfigBase ioSystem, long cacf)
        {
            return GetSendClock(ioSystem) * Math.Max(1L, cacf);
        }

        /// <summary>The process image partitions of the IO system's isochronous mode ("PnIsoPips", numbers separated by ';').</summary>
        public static IList<int> GetAssignedPIPs(IConfigBase ioSystem)
        {
            return ParseNumbers(ioSystem?.AttributeAccess.GetAnyAttribute("PnIsoPips", new AttributeAccessCode(), string.Empty));
        }

        /// <summary>The process image partitions of a classic CPU's isochronous OBs 61 to 64 ("PipOB61" ...); 65535 (none) is left out.</summary>
        public static IList<int> GetIsochronousOBPIPs(IConfigBase cpu)
        {
            List<int> pips = new List<int>();
            for (int ob = 61; cpu != null && ob <= 64; ob++)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                int pip = cpu.AttributeAccess.GetAnyAttribute("PipOB" + ob.ToString(CultureInfo.InvariantCulture), code, 65535);
                if (code.IsOkay && pip != 65535 && !pips.Contains(pip))
                {
                    pips.Add(pip);
                }
            }
            return pips;
        }

        /// <summary>Adds the IO controller interface's global Ti/To attributes (ns, calculated automatically by default) when it lacks them.</summary>
        public static void InitGlobalTiToAttributes(IConfigBase controllerInterfaceSubmodule)
        {
            if (controllerInterfaceSubmodule == null)
            {
                return;
            }
            IAttributeAccess access = controllerInterfaceSubmodule.AttributeAccess;
            if (access.GetAttributeProperties("PnIsoGlobalTi") == null)
            {
                access.AddAnyAttribute("PnIsoGlobalTi", "PnIsoGlobalTi", 0L, true);
            }
            if (access.GetAttributeProperties("PnIsoGlobalTo") == null)
            {
                access.AddAnyAttribute("PnIsoGlobalTo", "PnIsoGlobalTo", 0L, true);
            }
            if (access.GetAttributeProperties("PnIsoGlobalTiToAutoCalc") == null)
            {
                access.AddAnyAttribute("PnIsoGlobalTiToAutoCalc", "PnIsoGlobalTiToAutoCalc", true, true);
            }
        }

        /// <summary>A navigator to the OB in the program blocks (to its isochronous settings or to the block itself); null without an OB or a facade.</summary>
        public static ILocationNavigator GetLocationNavigatorToObjectBlock(IWorkingContext workingContext, IOBInfo obInfo, Enum selectedAttribute)
        {
            IHwcnBasicsFacade facade = workingContext?.LoadHwcnBasicsFacadeDlc();
            if (facade == null || obInfo == null)
            {
                return null;
            }
            return facade.CreateLocationNavigator(obInfo, Convert.ToString(selectedAttribute, CultureInfo.InvariantCulture), "ProgramBlocks");
        }

        // ---- application cycle input -------------------------------------------------------------------------

        /// <summary>
        /// Whether the application cycle (ms) typed for the device interface is one the IO system can run: a whole
        /// multiple (1 .. 14) of the send clock of the IO controller's interface; gives the smallest and largest too.
        /// </summary>
        public static (bool isValid, double minValue, double maxValue) Appcycle2ndLevelValidationValueCheck(IConfigBase controller, IConfigBase deviceInterfaceSubmodule, double value)
        {
            IConfigObject ioSystem = deviceInterfaceSubmodule == null ? null : NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(deviceInterfaceSubmodule);
            double sendClock = ioSystem == null ? 32 * c_SendClockUnitMs : GetSendClock(ioSystem);
            double min = sendClock;
            double max = sendClock * c_MaxCacf;
            double factor = value / sendClock;
            bool valid = value >= min - 1e-9 && value <= max + 1e-9 && Math.Abs(factor - Math.Round(factor)) < 1e-6;
            return (valid, min, max);
        }

        /// <summary>The message of an application cycle that fails <see cref="Appcycle2ndLevelValidationValueCheck"/>.</summary>
        public static string AppcycleTextBoxErrorFormat((bool isValid, double minValue, double maxValue) result)
        {
            return string.Format(CultureInfo.InvariantCulture, "The application cycle must be a multiple of the send clock between {0:0.000} ms and {1:0.000} ms.", result.minValue, result.maxValue);
        }

        // ---- consistency checks ------------------------------------------------------------------------------

        /// <summary>Whether Ti and To of the device interface fit into the application cycle; logs an error when they don't.</summary>
        public static bool CheckUpdateTimeGreaterThanTiToValue(IConfigBase deviceInterfaceSubmodule, ICheckConsistencyMethodData checkData, object service)
        {
            float appCycleMs = GetAppCycleFromDeviceInterface(deviceInterfaceSubmodule);
            if (deviceInterfaceSubmodule == null || appCycleMs <= 0f)
            {
                return true;
            }
            long appCycleNs = (long)Math.Round(appCycleMs * c_NsPerMs);
            long ti = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoTi", new AttributeAccessCode(), 0L);
            long to = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoTo", new AttributeAccessCode(), 0L);
            if (ti <= appCycleNs && to <= appCycleNs)
            {
                return true;
            }
            Report(checkData, deviceInterfaceSubmodule, service, "Msg_TiToGreaterThanAppCycle", ActionReturnCode.Error, AttributeUtilities.GetName(deviceInterfaceSubmodule));
            return false;
        }

        /// <summary>Checks that Ti and To are multiples of the time base and not below the calculated minimums.</summary>
        public static void CheckIsochronTiToValueRange(IConfigBase deviceInterfaceSubmodule, ICheckConsistencyMethodData checkData, object service)
        {
            if (deviceInterfaceSubmodule == null)
            {
                return;
            }
            long timeBase = Math.Max(1L, deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoT_IO_BASE", new AttributeAccessCode(), 1L));
            foreach (string value in new[] { "Ti", "To" })
            {
                long time = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIso" + value, new AttributeAccessCode(), 0L);
                long min = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIso" + value + "MinCalculated", new AttributeAccessCode(), 0L);
                if (time % timeBase != 0 || time < min)
                {
                    Report(checkData, deviceInterfaceSubmodule, service, "Msg_ValidationErrorInvalid" + value + "Value", ActionReturnCode.Error,
                        time / (double)c_NsPerMs, min / (double)c_NsPerMs);
                }
            }
        }

        /// <summary>Isochronous coupling (a link passing its isochronous mode on) needs the device's "PnIsoCouplingSupported".</summary>
        public static void CheckIfIsoCouplingSupported(IConfigBase deviceInterfaceSubmodule, ICheckConsistencyMethodData checkData, object service)
        {
            if (deviceInterfaceSubmodule == null || NavigationUtilities.GetVirtualIoSystem(deviceInterfaceSubmodule) == null)
            {
                return;
            }
            if (!deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoCouplingSupported", new AttributeAccessCode(), false))
            {
                Report(checkData, deviceInterfaceSubmodule, service, "CC_ISOCHRONOUS_COUPLING_NOT_SUPPORTED", ActionReturnCode.Error, AttributeUtilities.GetName(deviceInterfaceSubmodule));
            }
        }

        /// <summary>An isochronous IO device needs its IO system to have a process image partition for isochronous mode.</summary>
        public static void CheckPIPSettingsOfIODevice(IConfigBase deviceInterfaceSubmodule, ICheckConsistencyMethodData checkData, ICoreObject compileScope)
        {
            IConfigObject ioSystem = deviceInterfaceSubmodule == null ? null : NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(deviceInterfaceSubmodule);
            if (ioSystem == null || (compileScope != null && !Equals(NavigationUtilities.GetDeviceFromDeviceItem(compileScope), NavigationUtilities.GetDeviceFromDeviceItem(NavigationUtilities.GetControllerOfIOSystem(ioSystem)?.CoreObject))))
            {
                return;
            }
            if (GetAssignedPIPs(ioSystem).Count == 0)
            {
                Report(checkData, deviceInterfaceSubmodule, null, "CC_ISOCHRONOUS_NO_PIP_ASSIGNED", ActionReturnCode.Warning, AttributeUtilities.GetName(deviceInterfaceSubmodule));
            }
        }

        /// <summary>An isochronous IO device needs at least one submodule that runs isochronously ("ClockSyncMode" on).</summary>
        public static void CheckIsochronSubmodulesInIoDevice(ICoreObject deviceInterfaceSubmodule, ICheckConsistencyMethodData checkData, object service)
        {
            IConfigObject deviceInterface = deviceInterfaceSubmodule?.GetConfigObject();
            if (deviceInterface == null || !deviceInterface.AttributeAccess.GetAnyAttribute("PnIsochron", new AttributeAccessCode(), false))
            {
                return;
            }
            bool anyIsochronous = NavigationUtilities.GetModulesOfDevice(NavigationUtilities.GetDeviceFromDeviceItem(deviceInterfaceSubmodule), true)
                .Select(item => item.GetConfigObject())
                .Any(item => item != null && item.AttributeAccess.GetAnyAttribute("ClockSyncMode", new AttributeAccessCode(), false));
            if (!anyIsochronous)
            {
                Report(checkData, deviceInterface, service, "CC_ISOCHRONOUS_REQUIRED_AT_SUBMODUL", ActionReturnCode.Warning, AttributeUtilities.GetName(deviceInterface));
            }
        }

        /// <summary>An isochronous IO device needs IRT with high performance ("PnIrtTopology" set): isochronous mode without it is an error.</summary>
        public static void CheckIRTtopAndIsochronMode(IConfigBase deviceInterfaceSubmodule, ICheckConsistencyMethodData checkData)
        {
            if (deviceInterfaceSubmodule == null || !deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsochron", new AttributeAccessCode(), false))
            {
                return;
            }
            IConfigObject connector = NavigationUtilities.GetIODevice(deviceInterfaceSubmodule);
            long frameClass = (connector ?? deviceInterfaceSubmodule.ConfigObject).AttributeAccess.GetAnyAttribute("PnIoFrameClass", new AttributeAccessCode(), 0L);
            if (frameClass != 3L)
            {
                Report(checkData, deviceInterfaceSubmodule, null, "CC_ISOCHRONOUS_IRT_REQUIRED", ActionReturnCode.Error, AttributeUtilities.GetName(deviceInterfaceSubmodule));
            }
        }

        /// <summary>The CPU's interface must be synchronized (have a sync role) when one of its OBs runs isochronously.</summary>
        public static void CheckIfCPUInterfaceSynchronised(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData, IOBAccess obAccess)
        {
            IConfigObject cpu = controllerInterfaceSubmodule == null ? null : NavigationUtilities.GetContainer(controllerInterfaceSubmodule);
            if (cpu == null || obAccess == null)
            {
                return;
            }
            bool isochronousOb = (obAccess.GetAllOBsFiltered(AttributeUtilities.GetName(cpu), new[] { OBType.IsochronousOb, OBType.HSync }) ?? Enumerable.Empty<IOBInfo>())
                .Any(ob => ob?.HwcnIsoInfo != null);
            uint syncRole = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIrtSyncRole", new AttributeAccessCode(), 0U);
            if (isochronousOb && syncRole == 0U)
            {
                Report(checkData, controllerInterfaceSubmodule, null, "CC_ISOCHRONOUS_DISABLED_AT_CPU", ActionReturnCode.Error, AttributeUtilities.GetName(cpu));
            }
        }

        /// <summary>The controller application cycle (send clock times the factor) must not exceed the IO system's maximum ("PnIsoMaxAppCycle", ms).</summary>
        public static void CheckMaxControllerAppTime(IConfigBase ioSystem, long cacf, ICheckConsistencyMethodData checkData, string obNumber)
        {
            if (ioSystem == null)
            {
                return;
            }
            double appCycle = GetAppCycle(ioSystem, cacf);
            double max = ioSystem.AttributeAccess.GetAnyAttribute("PnIsoMaxAppCycle", new AttributeAccessCode(), GetSendClock(ioSystem) * c_MaxCacf);
            if (cacf < 1 || cacf > c_MaxCacf || appCycle > max + 1e-9)
            {
                Report(checkData, ioSystem, null, "CC_ERROR_OB_APPCYCLE_TOO_HIGH", ActionReturnCode.Error, obNumber, appCycle, max);
            }
        }

        /// <summary>The OB's delay time (us) must lie within the application cycle of the IO system.</summary>
        public static void CheckDelayTimeInRange(long delayTime, IConfigBase ioSystem, ICheckConsistencyMethodData checkData, string obNumber)
        {
            if (ioSystem == null)
            {
                return;
            }
            double appCycleUs = GetAppCycle(ioSystem, ioSystem.AttributeAccess.GetAnyAttribute("PnIsoCacf", new AttributeAccessCode(), 1)) * 1000.0;
            if (delayTime < 0 || delayTime > appCycleUs)
            {
                Report(checkData, ioSystem, null, "CC_ERROR_OB_DELAYTIME_OUT_OF_RANGE", ActionReturnCode.Error, obNumber, delayTime, appCycleUs);
            }
        }

        private static void Report(ICheckConsistencyMethodData checkData, IConfigBase configObject, object service, string messageId, ActionReturnCode returnCode, params object[] arguments)
        {
            if (checkData == null || configObject == null)
            {
                return;
            }
            string serviceId = service as string;
            checkData.Log(configObject, string.IsNullOrEmpty(serviceId) ? c_FeedbackServiceId : serviceId, messageId,
                new MessageCellParameters(GeneralUtilities.GetLocationNavigator(configObject, "LogicalNet", "ParameterIsochronMenu"), arguments));
            if (checkData.GetReturnCode(configObject) < returnCode)
            {
                checkData.SetReturnCode(configObject, returnCode);
            }
        }

        private static IList<int> ParseNumbers(string text)
        {
            List<int> numbers = new List<int>();
            foreach (string part in (text ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int number) && !numbers.Contains(number))
                {
                    numbers.Add(number);
                }
            }
            return numbers;
        }
    }
}
