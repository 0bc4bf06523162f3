/*
 * Private helpers of the static Utility class, none of which share state. One helper turns a send
 * clock into a maximum bandwidth value. It picks a bandwidth level, either the one passed in or
 * the sync domain's highest available, capped at Level_4. It then applies a piecewise formula
 * split at two send-clock limits and damped when the domain cannot fragment. Other helpers decide
 * whether slave registration may be skipped, ask the resolved RSI ipless service whether RSI is
 * enabled between two interfaces, declare two callback signatures, and carry a submodule with a
 * size for error reporting.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Resources;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Attributes;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.DeviceDescription;
using Siemens.Welrator.HwConfiguration.Basics.DiagnosticAddresses;
using Siemens.Welrator.HwConfiguration.Basics.GlobalValue;
using Siemens.Welrator.HwConfiguration.Basics.Localization;
using Siemens.Welrator.HwConfiguration.Basics.Localization.Resolver;
using Siemens.Welrator.HwConfiguration.Basics.PortInterconnection;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.PNFunctions.Connection;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.RTClass;
using Siemens.Welrator.HwConfiguration.Resources;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemRedundancy;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Services.IM;
using Siemens.Welrator.HwConfiguration.Basics.Services.Localization;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Log;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.GlobalValue;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressAllocator;
using Siemens.Welrator.HwConfiguration.PNFunctions.Connection.Exceptions;
using Siemens.Welrator.HwConfiguration.PNFunctions.DeviceTemplate;
using Siemens.Welrator.HwConfiguration.PNFunctions.DiagnosticAddresses;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Services;
using Siemens.Welrator.HwConfiguration.PNFunctions.RSI;
using Siemens.Welrator.HwConfiguration.PNFunctions.SymbolGeneration;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Represents a static helper class
    /// </summary>
    public static partial class Utility
    {
        /// <summary>
        /// Every branch derives its value from sendClock, so the result is in sendClock's units.
        /// Without fragmentation, results are limited to sendClock - 125000 and, in most branches,
        /// floored at 0. Example for Level_4 without fragmentation below the low limit: sendClock
        /// 250000 gives min(100000, 125000) = 100000, while 150000 gives min(60000, 25000) = 25000.
        /// A level that matches no case leaves the result at 0. Convert.ToInt32 rounds to the
        /// nearest integer and throws OverflowException outside the int range.
        /// </summary>
        private static int GetMaxBandwidthLevelUninitialized(int sendClockLowClassLimit, int sendClockMiddleClassLimit, int maximumBandwithBase, long sendClock, AcfSyncDomain acfSyncDomain, byte previousLevel)
        {
            int maxBandwidthLevel = 0;
            PnIrtBandwidthLevel currentBandwidthLevel;
            // A previousLevel of 0 means no level was given, so the domain's available level is
            // used, which can select only Level_4 or lower.
            if (previousLevel == 0)
            {
                var maxAvailbleBandwidthLevel = acfSyncDomain.GetMaxAvailableBandwidthLevel(false);
                currentBandwidthLevel = maxAvailbleBandwidthLevel < PnIrtBandwidthLevel.Level_4
                    ? maxAvailbleBandwidthLevel
                    : PnIrtBandwidthLevel.Level_4; // In MaximumBandwith() calculation, level 4 will be used to calculate for all the higher levels
            }
            else
            {
                // A nonzero previousLevel is cast straight to the enum and can select Level_5 or
                // Level_6, which the domain path never reaches.
                currentBandwidthLevel = (PnIrtBandwidthLevel)previousLevel;
            }

            switch (currentBandwidthLevel)
            {
                case PnIrtBandwidthLevel.Level_2:
                    {
                        // Below the low limit, Level_2 is half of the Level_4 figure: with
                        // fragmentation 0.2 versus 0.4 of sendClock; without it, 0.5 times min(0.4
                        // * sendClock, sendClock - 125000), so sendClock 150000 gives 12500.
                        if (sendClock < sendClockLowClassLimit)
                        {
                            maxBandwidthLevel = acfSyncDomain.IsFragmentationPossible
                                ? Convert.ToInt32(0.2 * sendClock)
                                : Convert.ToInt32(Math.Max(0.5 * Math.Min(0.4 * sendClock, (sendClock - 125000)), 0));
                        }
                        else if (sendClock < sendClockMiddleClassLimit)
                        {
                            // Between the two limits the base value rises linearly from
                            // maximumBandwithBase at the low limit with slope 0.6; for example low
                            // 1000000, base 400000, sendClock 1500000 gives 700000, then 350000
                            // after halving.
                            maxBandwidthLevel = Convert.ToInt32(0.6 * (sendClock - sendClockLowClassLimit) + maximumBandwithBase);
                            maxBandwidthLevel = acfSyncDomain.IsFragmentationPossible
                                ? Convert.ToInt32(0.5 * maxBandwidthLevel)
                                : Convert.ToInt32(Math.Max(Math.Min(0.5 * maxBandwidthLevel, (sendClock - 125000)), 0));
                        }
                        else
                        {
                            // At or above the middle limit the base value is half the send clock
                            // but never more than the middle limit itself.
                            maxBandwidthLevel = Convert.ToInt32(Math.Min(0.5 * sendClock, sendClockMiddleClassLimit));
                            maxBandwidthLevel = acfSyncDomain.IsFragmentationPossible
                                ? Convert.ToInt32(0.5 * maxBandwidthLevel)
                                : Convert.ToInt32(Math.Max(Math.Min(0.5 * maxBandwidthLevel, (sendClock - 125000)), 0));
                        }

                        break;
                    }

                case PnIrtBandwidthLevel.Level_3:
                    {
                        if (sendClock < sendClockLowClassLimit)
                        {
                            // Level_3 mirrors Level_2 with a factor of 0.75 instead of 0.5, which
                            // places it between Level_2 and Level_4.
                            maxBandwidthLevel = acfSyncDomain.IsFragmentationPossible
                                ? Convert.ToInt32(0.3 * sendClock)
                                : Convert.ToInt32(Math.Max(0.75 * Math.Min(0.4 * sendClock, (sendClock - 125000)), 0));
                        }
                        else if (sendClock < sendClockMiddleClassLimit)
                        {
                            maxBandwidthLevel = Convert.ToInt32(0.6 * (sendClock - sendClockLowClassLimit) + maximumBandwithBase);
                            maxBandwidthLevel = acfSyncDomain.IsFragmentationPossible
                                ? Convert.ToInt32(0.75 * maxBandwidthLevel)
                                : Convert.ToInt32(Math.Max(Math.Min(0.75 * maxBandwidthLevel, (sendClock - 125000)), 0));
                        }
                        else
                        {
                            maxBandwidthLevel = Convert.ToInt32(Math.Min(0.5 * sendClock, sendClockMiddleClassLimit));
                            maxBandwidthLevel = acfSyncDomain.IsFragmentationPossible
                                ? Convert.ToInt32(0.75 * maxBandwidthLevel)
                                : Convert.ToInt32(Math.Max(Math.Min(0.75 * maxBandwidthLevel, (sendClock - 125000)), 0));
                        }

                        break;
                    }

                case PnIrtBandwidthLevel.Level_4:
                    {
                        if (sendClock < sendClockLowClassLimit)
                        {
                            maxBandwidthLevel = acfSyncDomain.IsFragmentationPossible
                                ? Convert.ToInt32(0.4 * sendClock)
                                : Convert.ToInt32(Math.Max(Math.Min(0.4 * sendClock, (sendClock - 125000)), 0));
                        }
                        else if (sendClock < sendClockMiddleClassLimit)
                        {
                            // For Level_4, only the low-class branch looks at fragmentation; at or
                            // above the low limit the base value is used undamped.
                            maxBandwidthLevel = Convert.ToInt32(0.6 * (sendClock - sendClockLowClassLimit) + maximumBandwithBase);
                        }
                        else
                        {
                            maxBandwidthLevel = Convert.ToInt32(Math.Min(0.5 * sendClock, sendClockMiddleClassLimit));
                        }

                        break;
                    }

                case PnIrtBandwidthLevel.Level_5:
                    {
                        if (sendClock < sendClockLowClassLimit)
                        {
                            maxBandwidthLevel = acfSyncDomain.IsFragmentationPossible
                                ? Convert.ToInt32(0.5 * sendClock)
                                : Convert.ToInt32(Math.Max(Math.Min(0.5 * sendClock, (sendClock - 125000)), 0));
                        }
                        else
                        {
                            // At or above the low limit, Level_5 ignores fragmentation and takes
                            // the smaller of 90 percent of sendClock and sendClock - 125000, with
                            // no floor at 0.
                            maxBandwidthLevel = Convert.ToInt32(Math.Min(0.9 * sendClock, (sendClock - 125000)));
                        }

                        break;
                    }

                case PnIrtBandwidthLevel.Level_6:
                    {
                        // Level_6 checks fragmentation before any send-clock limit, so with
                        // fragmentation it is 90 percent of sendClock whatever the class.
                        if (acfSyncDomain.IsFragmentationPossible)
                        {
                            maxBandwidthLevel = Convert.ToInt32(0.9 * sendClock);
                        }
                        else if (sendClock < sendClockLowClassLimit)
                        {
                            maxBandwidthLevel = Convert.ToInt32(Math.Max(Math.Min(0.5 * sendClock, (sendClock - 125000)), 0));
                        }
                        else
                        {
                            maxBandwidthLevel = Convert.ToInt32(Math.Min(0.9 * sendClock, (sendClock - 125000)));
                        }

                        break;
                    }
            }

            return maxBandwidthLevel;
        }

        /// <summary>
        /// Returns true only when all three conditions hold: the system is one of the two redundant
        /// IO system kinds, a virtual slave exists for the interface submodule, and the
        /// shareable-device check passes.
        /// </summary>
        private static bool CanSlaveRegistrationBeSkipped(RedundancyLevel redundancyLevel, ICoreObject interfaceSubmodule)
        {
            var isRedundantSystem = redundancyLevel == RedundancyLevel.RedundantIOSystem || redundancyLevel == RedundancyLevel.FailsafeRedundantIOSystem;
            var isVirtualSubslotModuleAllowed = NavigationUtilities.GetVirtualSlave(interfaceSubmodule, false) != null;
            // Despite its name, this flag is true when the check passes; it defaults to true so
            // that the check passes whenever SDR system redundancy is unsupported.
            var isIntegratedShareableDevice = true;
            var isSdrSystemRedundancySupported = new SystemRedundancyFeatureChecks().IsSdrSystemRedundancySupported();
            if (isSdrSystemRedundancySupported)
            {
                // When SDR is supported, the flag is the negation, so an integrated shareable
                // device blocks skipping.
                isIntegratedShareableDevice = !IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(interfaceSubmodule);
            }

            return isRedundantSystem && isVirtualSubslotModuleAllowed && isIntegratedShareableDevice;
        }

        //Summary:
        //  This function is used to get whether RSI protocol is enabled on this data exchange.
        private static bool IsRsiProtocolEnabled(IConfigBase controllerInterfaceSubmodule, IConfigBase deviceInterfaceSubmodule)
        {
            // A null controller returns false without touching the device; for a non-null
            // controller the device argument must be non-null, because its CoreObject is read.
            if (controllerInterfaceSubmodule != null)
            {
                // The RSI service is resolved from the controller's working context on every call,
                // and the decision is delegated to it with both core objects.
                var rsiIplessCommunication = controllerInterfaceSubmodule.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();
                return rsiIplessCommunication.IsRsiProtocolEnabled(controllerInterfaceSubmodule.CoreObject, deviceInterfaceSubmodule.CoreObject);
            }

            return false;
        }

        /// <summary>
        /// Callback shape for reporting a message against a configuration object, with a message
        /// ID, default section, format parameters, severity and preferred editor.
        /// </summary>
        internal delegate void MessageLogger(IConfigBase configObject, String messageID, string defaultSection, object[] parameters, ActionReturnCode messageType, String preferredEditor);
        /// <summary>
        /// Callback shape for adjusting both VGA offsets in place through ref parameters, given the
        /// controller, consistency-check data, data set numbers, the max-VGA-address flag and the
        /// device interface.
        /// </summary>
        internal delegate void VgaCorrector(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData, ref int offsetVGAInput, ref int offsetVGAOutput, int inputDSNr, int outputDSNr, bool hasPnIoMaxVgaAddress, IConfigBase deviceInterface);

        /// <summary>
        /// Pairs a submodule with a size value; both are set once by the constructor, because the
        /// setters are private.
        /// </summary>
        internal class SubmoduleSizeError
        {
            internal ICoreObject Submodule { get; private set; }

            internal int Size { get; private set; }

            internal SubmoduleSizeError(ICoreObject submodule, int size)
            {
                Submodule = submodule;
                Size = size;
            }
        }
    }
}
