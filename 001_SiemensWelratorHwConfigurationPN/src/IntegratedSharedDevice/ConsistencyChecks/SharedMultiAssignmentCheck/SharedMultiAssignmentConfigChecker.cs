/*
 * Validates a multi-assignment configuration in which several PLCs share one device, returning the
 * first failed rule as a result carrying a message ID, message parameters and a navigator to the
 * setting to fix. IsValid stores the configuration and then runs one of two rule chains, depending
 * on whether the shared device is shared-I-device capable. Both chains check the PLC count limit,
 * PLC capability, the AR budget, name extension use and send clock agreement. Only the second
 * chain also requires every controller to have assigned modules. Every failure result is built by
 * ConfigurationIsInvalid, which prefixes the consistency target's name to the message parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks.SharedMultiAssignmentCheck.Dto;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks.SharedMultiAssignmentCheck
{
    internal class SharedMultiAssignmentConfigChecker : IMultiAssignmentChecker
    {
        private const string s_ErrorMsgIdNonCapablePlcInPisdScenarioFound = "CC_ERROR_PISD_CONSISTENCY_CHECK_NON_CAPABLE_PLC_IN_PISD_SCENARIO_FOUND";

        private const string s_ErrorMsgIdPisdMoreThanTwoPlcsNotSupported = "CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_MORE_THAN_TWO_PLCS_NOT_SUPPORTED";

        private const string s_ErrorMsgIdPisdTooManyInternalAndExternalPlcsNotSupported = "CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_TOO_MANY_INTERNAL_AND_EXTERNAL_PLCS_NOT_SUPPORTED";

        private const string s_ErrorMsgIdPisdPlcMustNotUseNameExtensionInPisdCase = "CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_PLC_MUST_NOT_USE_NAME_EXTENSION_IN_PISD_CASE";

        private const string s_ErrorMsgIdPisdPlcMustHaveAtLeastOneAssignedSubmodule = "CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_PLC_MUST_HAVE_AT_LEAST_ONE_ASSIGNED_SUBMODULE";

        private const string s_ErrorMsgIdPisdPlcsMustNotHaveDifferentSendClockValues = "CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_PLCS_MUST_NOT_HAVE_DIFFERENT_SEND_CLOCK_VALUES";

        /// <summary>
        /// Supplies every fact the rules read: the shared device's AR numbers and flags, the IO
        /// system's name extension and send clock data, and the navigator provider.
        /// </summary>
        private IPnIoSharedConsistencySupportAspect PnIoSharedConsistencySupportAspect { get; }

        /// <summary>
        /// Set on each IsValid call and read by all rule helpers, so a helper gives correct results
        /// only after IsValid has stored the configuration being checked.
        /// </summary>
        private IMultiAssignmentConfigurationDto CurrentConfiguration { get; set; }

        /// <summary>
        /// The cast throws InvalidCastException if the stored configuration does not implement
        /// IRedundantConfigurationDtoExtended.
        /// </summary>
        private ICoreObject ConsistencyTarget => ((IRedundantConfigurationDtoExtended)CurrentConfiguration).ConsistencyTarget;


        /// <summary>
        /// The cast throws InvalidCastException if the stored configuration does not implement
        /// IPisdConfigurationDtoExtended.
        /// </summary>
        private IList<ICoreObject> AllAssignedPlcs => ((IPisdConfigurationDtoExtended)CurrentConfiguration).TargetPlcs;


        /// <summary>
        /// Builds a new passing result on each access, with all constructor defaults.
        /// </summary>
        private static SharedMultiAssignmentConfigCheckResult ConfigurationIsValid => new SharedMultiAssignmentConfigCheckResult();

        public SharedMultiAssignmentConfigChecker(IPnIoSharedConsistencySupportAspect pnIoSharedConsistencySupportAspect)
        {
            PnIoSharedConsistencySupportAspect = pnIoSharedConsistencySupportAspect ?? throw new ArgumentNullException("pnIoSharedConsistencySupportAspect");
        }

        /// <summary>
        /// The rules run in a fixed order and the first one that fails decides the result, so a
        /// configuration with several problems reports only one of them.
        /// </summary>
        public IMultiAssignmentCheckResultDto IsValid(IMultiAssignmentConfigurationDto configDto)
        {
            CurrentConfiguration = configDto;
            if (PnIoSharedConsistencySupportAspect.SharedDevice.IsSharedIDeviceCapable)
            {
                return CheckPisidScenario();
            }
            return CheckPisdScenario();
        }

        /// <summary>
        /// Unlike CheckPisdScenario, this chain limits the total PLC count, not only the capable
        /// ones, and does not check submodule assignment.
        /// </summary>
        private SharedMultiAssignmentConfigCheckResult CheckPisidScenario()
        {
            int plcCount = AllAssignedPlcs.Count;
            // The limit of two applies only while the feature toggle is off; the "2" becomes a
            // message parameter after the target's name.
            if (plcCount > 2 && !IntegratedSharedIAndIoDeviceService.IsCompileMoreThanTwoPlcsFeatureToggleEnabled)
            {
                return ConfigurationIsInvalid("CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_MORE_THAN_TWO_PLCS_NOT_SUPPORTED", CurrentConfiguration, new string[1] { "2" });
            }
            // Fails if even one assigned PLC is not capable. GetMessageParameters then lists the
            // names of the offending PLCs.
            if (AllAssignedPlcs.Count((ICoreObject a) => IntegratedSharedIAndIoDeviceService.BelongsToIntegratedSharedCapableTarget(a)) != plcCount)
            {
                return ConfigurationIsInvalid("CC_ERROR_PISD_CONSISTENCY_CHECK_NON_CAPABLE_PLC_IN_PISD_SCENARIO_FOUND", CurrentConfiguration);
            }
            // Each helper hands back its failure result through the out parameter, and that result
            // is returned unchanged.
            if (!CheckSumOfInternalExternalPlcNumberNotExceedsMaxNumberAr(plcCount, out var checkResult))
            {
                return checkResult;
            }
            if (!CheckNameExtensionNotUsedInPisdCase(out checkResult))
            {
                return checkResult;
            }
            if (!CheckAllPlcsHaveIdenticalSendClockValuesPisdCase(out checkResult))
            {
                return checkResult;
            }
            return ConfigurationIsValid;
        }

        /// <summary>
        /// Because only capable PLCs count toward the limit, three PLCs with one non-capable pass
        /// the more-than-two rule here and then fail the capability rule, whereas
        /// CheckPisidScenario rejects the same set on the count.
        /// </summary>
        private SharedMultiAssignmentConfigCheckResult CheckPisdScenario()
        {
            int capablePlcCount = AllAssignedPlcs.Count((ICoreObject a) => IntegratedSharedIAndIoDeviceService.BelongsToIntegratedSharedCapableTarget(a));
            if (capablePlcCount > 2 && !IntegratedSharedIAndIoDeviceService.IsCompileMoreThanTwoPlcsFeatureToggleEnabled)
            {
                return ConfigurationIsInvalid("CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_MORE_THAN_TWO_PLCS_NOT_SUPPORTED", CurrentConfiguration, new string[1] { "2" });
            }
            // Once this passes, every PLC is capable, so capablePlcCount equals the full PLC count
            // in the rules that follow.
            if (!AllAssignedPlcs.All((ICoreObject a) => IntegratedSharedIAndIoDeviceService.BelongsToIntegratedSharedCapableTarget(a)))
            {
                return ConfigurationIsInvalid("CC_ERROR_PISD_CONSISTENCY_CHECK_NON_CAPABLE_PLC_IN_PISD_SCENARIO_FOUND", CurrentConfiguration);
            }
            if (!CheckSumOfInternalExternalPlcNumberNotExceedsMaxNumberAr(capablePlcCount, out var checkResult))
            {
                return checkResult;
            }
            if (!CheckNameExtensionNotUsedInPisdCase(out checkResult))
            {
                return checkResult;
            }
            if (!CheckAllPlcsHaveSubmoduleAssignedInPisdCase(out checkResult))
            {
                return checkResult;
            }
            if (!CheckAllPlcsHaveIdenticalSendClockValuesPisdCase(out checkResult))
            {
                return checkResult;
            }
            return ConfigurationIsValid;
        }

        /// <summary>
        /// Passes only if the new PLCs, added to the ARs the device already uses, stay within its
        /// AR maximum, and the device does not fill its maximum while it has a submodule outside
        /// the project. Both failures report the maximum as a message parameter.
        /// </summary>
        private bool CheckSumOfInternalExternalPlcNumberNotExceedsMaxNumberAr(int plcCount, out SharedMultiAssignmentConfigCheckResult checkResult)
        {
            uint pnIoMaxNumberOfAR = PnIoSharedConsistencySupportAspect.SharedDevice.PnIoMaxNumberOfAR;
            uint pnIoNumberOfAR = PnIoSharedConsistencySupportAspect.SharedDevice.PnIoNumberOfAR;
            // int plus uint is evaluated as long, so the sum cannot wrap around. Example: maximum
            // 4, already used 2, plcCount 3 gives 5 > 4, which fails.
            if (plcCount + pnIoNumberOfAR > pnIoMaxNumberOfAR)
            {
                ISharedAccessInfo sharedAccessInfo = PnIoSharedConsistencySupportAspect.SharedDevice.SharedAccessInfo;
                string subPathFragment = "";
                // The I/O device and drive cases are tested before the I-device case, so if
                // several flags are set, the first match picks the IO cycle path. If none is set,
                // the path fragment stays empty.
                if (sharedAccessInfo.BelongsToIntegratedSharedCapableIODevice || sharedAccessInfo.BelongsToIntegratedSharedCapableIDeviceDrive)
                {
                    subPathFragment = "AdvancedOptions.sec_RealtimeSettingsHeader.sec_IoCycleHeader";
                }
                else if (sharedAccessInfo.BelongsToIntegratedSharedCapableIDevice)
                {
                    subPathFragment = "PNOperatingModeMenu.sec_RealtimeSettingsHeader.sec_IoCycleHeader";
                }
                Siemens.Automation.CommonServices.ILocationNavigator navigator = PnIoSharedConsistencySupportAspect.LocationNavigatorProvider.ToInterfaceSubmodule("LogicalNet", subPathFragment, "PnIoNumberOfAR", null);
                checkResult = ConfigurationIsInvalid("CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_TOO_MANY_INTERNAL_AND_EXTERNAL_PLCS_NOT_SUPPORTED", CurrentConfiguration, new object[1] { pnIoMaxNumberOfAR }, navigator);
                return false;
            }
            // This also fails when the sum fits, for example maximum 2, used 0 and plcCount 2
            // while a submodule lies outside the project.
            if (plcCount == pnIoMaxNumberOfAR && PnIoSharedConsistencySupportAspect.SharedDevice.HasOutsideOfProjectSubmodule)
            {
                Siemens.Automation.CommonServices.ILocationNavigator navigator2 = null;
                ISharedAccessInfo sharedAccessInfo2 = PnIoSharedConsistencySupportAspect.SharedDevice.SharedAccessInfo;
                string subPathFragment = string.Empty;
                // If no capability flag matches, navigator2 stays null and the failure carries no
                // navigator.
                if (sharedAccessInfo2.BelongsToIntegratedSharedCapableIDeviceDrive)
                {
                    subPathFragment = "CyclicDataExchange";
                    navigator2 = PnIoSharedConsistencySupportAspect.LocationNavigatorProvider.ToInterfaceSubmodule("LogicalNet", subPathFragment, null, null);
                }
                else if (sharedAccessInfo2.BelongsToIntegratedSharedCapableIDevice)
                {
                    subPathFragment = "PNOperatingModeMenu.sec_PnIDeviceCommunication";
                    navigator2 = PnIoSharedConsistencySupportAspect.LocationNavigatorProvider.ToInterfaceSubmodule("LogicalNet", subPathFragment, null, null);
                }
                else if (sharedAccessInfo2.BelongsToIntegratedSharedCapableIODevice)
                {
                    subPathFragment = "ParameterMenu.sec_SharedAccess";
                    navigator2 = PnIoSharedConsistencySupportAspect.LocationNavigatorProvider.ToHeadModuleIfPossible("LogicalNet", subPathFragment, null, null);
                }
                checkResult = ConfigurationIsInvalid("CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_TOO_MANY_INTERNAL_AND_EXTERNAL_PLCS_NOT_SUPPORTED", CurrentConfiguration, new object[1] { pnIoMaxNumberOfAR }, navigator2);
                return false;
            }
            checkResult = ConfigurationIsValid;
            return true;
        }

        /// <summary>
        /// The IO system reports the producers whose consumers use a name extension. The navigator
        /// points to the first consumer's general section, and the message names all producers,
        /// separated by commas.
        /// </summary>
        private bool CheckNameExtensionNotUsedInPisdCase(out SharedMultiAssignmentConfigCheckResult checkResult)
        {
            if (PnIoSharedConsistencySupportAspect.IOSystem.IsNameExtensionUsed(out var consumerMap))
            {
                Siemens.Automation.CommonServices.ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject)consumerMap.First().Item2, "LogicalNet", "sec_General", string.Empty, null);
                string messageParameter = string.Join(", ", consumerMap.Select(((ICoreObject producer, IConfigBase consumer) x) => x.producer.GetName()));
                checkResult = ConfigurationIsInvalid("CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_PLC_MUST_NOT_USE_NAME_EXTENSION_IN_PISD_CASE", CurrentConfiguration, new string[1] { messageParameter }, locationNavigator);
                return false;
            }
            checkResult = ConfigurationIsValid;
            return true;
        }

        /// <summary>
        /// The default navigator is built first and replaced only for devices that are neither GSD
        /// nor GSDML, which expose the shared access section under ParameterMenu.
        /// </summary>
        private bool CheckAllPlcsHaveSubmoduleAssignedInPisdCase(out SharedMultiAssignmentConfigCheckResult checkResult)
        {
            if (!PnIoSharedConsistencySupportAspect.SharedDevice.AllControllersHaveAssignedModules)
            {
                Siemens.Automation.CommonServices.ILocationNavigator navigator = GeneralUtilities.GetLocationNavigator(ConsistencyTarget, "LogicalNet", "sec_SharedAccess", string.Empty, null);
                Subtype subtype = Subtype.Get(ConsistencyTarget);
                if (!subtype.GSD && !subtype.GSDML)
                {
                    navigator = GeneralUtilities.GetLocationNavigator(ConsistencyTarget, "LogicalNet", "ParameterMenu", "sec_SharedAccess", null);
                }
                checkResult = ConfigurationIsInvalid("CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_PLC_MUST_HAVE_AT_LEAST_ONE_ASSIGNED_SUBMODULE", CurrentConfiguration, null, navigator);
                return false;
            }
            checkResult = ConfigurationIsValid;
            return true;
        }

        private bool CheckAllPlcsHaveIdenticalSendClockValuesPisdCase(out SharedMultiAssignmentConfigCheckResult checkResult)
        {
            // More than one send clock group means the PLCs disagree on the send clock, and the
            // navigator points to the controller interface's IO communication settings.
            if (PnIoSharedConsistencySupportAspect.IOSystem.GetSendClockGroups().Count() > 1)
            {
                string subPathFragment = "ParameterAdvancedOptionsMenu.sec_RealtimeSettingsHeader.sec_IoCommunicationHeader";
                Siemens.Automation.CommonServices.ILocationNavigator navigator = PnIoSharedConsistencySupportAspect.LocationNavigatorProvider.ToControllerInterface("LogicalNet", subPathFragment, string.Empty, null);
                checkResult = ConfigurationIsInvalid("CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_PLCS_MUST_NOT_HAVE_DIFFERENT_SEND_CLOCK_VALUES", CurrentConfiguration, null, navigator);
                return false;
            }
            checkResult = ConfigurationIsValid;
            return true;
        }

        /// <summary>
        /// Uses the same feedback service ID as the default result, so passing and failing results
        /// share one service.
        /// </summary>
        private SharedMultiAssignmentConfigCheckResult ConfigurationIsInvalid(string errorId, IMultiAssignmentConfigurationDto target, IEnumerable<object> additionalMessageParameters = null, Siemens.Automation.CommonServices.ILocationNavigator navigator = null)
        {
            return new SharedMultiAssignmentConfigCheckResult(isValid: false, errorId, "Hwcn-PnFunctions-SharedDeviceFeedback", GetMessageParameters(errorId, target, additionalMessageParameters), navigator);
        }

        /// <summary>
        /// Parameter order is: the consistency target's name, then for the non-capable PLC error
        /// the comma-joined names of the non-capable PLCs, then the additional parameters. Example:
        /// the more-than-two error yields the target name followed by "2".
        /// </summary>
        private IEnumerable<object> GetMessageParameters(string errorId, IMultiAssignmentConfigurationDto target, IEnumerable<object> additionalMessageParameters)
        {
            List<object> parameters = new List<object>();
            // Matches only the concrete RedundantConfigurationDto type. For any other
            // configuration type, just the additional parameters are returned.
            if (target is RedundantConfigurationDto redundantConfigurationDto)
            {
                parameters.Add(AttributeUtilities.GetName(redundantConfigurationDto.ConsistencyTarget));
                if (errorId == "CC_ERROR_PISD_CONSISTENCY_CHECK_NON_CAPABLE_PLC_IN_PISD_SCENARIO_FOUND")
                {
                    IList<ICoreObject> targetPlcs = redundantConfigurationDto.TargetPlcs;
                    if (targetPlcs != null)
                    {
                        string item = string.Join(", ", from a in targetPlcs
                            where !IntegratedSharedIAndIoDeviceService.BelongsToIntegratedSharedCapableTarget(a)
                            select AttributeUtilities.GetName(a));
                        parameters.Add(item);
                    }
                }
            }
            // Concat is deferred, so the sequence is built only when enumerated. A null additional
            // list adds nothing.
            return parameters.Concat(additionalMessageParameters ?? Enumerable.Empty<object>());
        }
    }
}
