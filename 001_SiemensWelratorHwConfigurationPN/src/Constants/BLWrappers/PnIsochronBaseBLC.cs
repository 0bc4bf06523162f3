namespace Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers
{
    /// <summary>Names of the business-logic properties of the isochronous mode of an interface, and the results of their checks.</summary>
    public static class PnIsochronBaseBLC
    {
        public const string ClockSyncModePName = "ClockSyncMode";

        public const string ControllerNamePName = "ControllerName";

        public const string ControllerObjectPName = "ControllerObject";

        public const string DeviceNamePName = "DeviceName";

        public const string InterfaceNamePName = "InterfaceName";

        public const string IsOBSettingsAtCPUPName = "IsOBSettingsAtCPU";

        public const string IsoSendclockPName = "IsoSendclock";

        public const string IsochronInterruptsSectionOfCPUPName = "IsochronInterruptsSectionOfCPU";

        public const string NumberOfSyncDomainPName = "NumberOfSyncDomain";

        public const string PnIsochronPName = "PnIsochron";

        public const string SubnetPName = "Subnet";

        /// <summary>Result of checking whether the isochronous mode may be activated.</summary>
        public enum IsochronActivatedBLPCheck
        {
            Okay,
            NotProgrammable,
            WithIoSharing,
            CouplingNotSupported,
            DaisyChainEthernet,
            InvalidAsShdDev,
            InvalidInvalidAsCplSlv,
            IsoactivatedForSharedDevice
        }

        /// <summary>Result of checking the input time Ti.</summary>
        public enum TiBLPCheck
        {
            Ok,
            NoError = Ok,
            InvalidTimeTi,
            GreaterThanTimeRangeMax,
            NotMultipleOfRaster,
            TiBelowRangeMin,
            TiGreaterThanAppCycle,
            TiMinCalulcatedNotSet,
            TiToCannotBeCalculated,
            AdaptTiRaster,
            AppCyleLessThanTImin,
            CausingRedundancyLossOnAppCycle,
            InvalidAboveMaxValue,
            InvalidBelowMinAppCycles,
            InvalidTiToIsNotPossible,
            NonMultiple,
            OutOfRange,
            OutOfTiRange,
            RangeInvalid
        }

        /// <summary>Result of checking the output time To.</summary>
        public enum ToBLPCheck
        {
            Ok,
            NoError = Ok,
            InvalidTimeTo,
            GreaterThanTimeRangeMax,
            NotMultipleOfRaster,
            ToBelowRangeMin,
            TiGreaterThanAppCycle,
            ToMinCalulcatedNotSet,
            TiToCannotBeCalculated,
            AdaptToRaster,
            AppCyleLessThanTomin,
            CausingRedundancyLossOnAppCycle,
            InvalidAboveMaxSendClocks,
            InvalidBelowMinSendClocks,
            InvalidToIsNotPossible,
            NonMultiple,
            OutOfRange,
            OutOfToRange,
            RangeInvalid
        }

        /// <summary>Result of checking the send clock.</summary>
        public enum SendclockBLPCheck
        {
            NoError,
            TiToCannotBeCalculated,
            InvalidAsCplSlv,
            InvalidTiToIsNotPossible,
            SendClockOutOfRange
        }

        /// <summary>Result of checking the application cycle.</summary>
        public enum AppCycleBLPCheck
        {
            NoError,
            AppCycleNonEquiDistance,
            AppCycleRange,
            AppCycleSchort
        }

        /// <summary>What is wrong with the application cycle set at the isochronous interrupt OB.</summary>
        public enum AppCycleErrorTypesOnOB
        {
            None,
            AppCycleIncorrect,
            AppCycleTooHigh,
            AppCycleTooLow
        }

        /// <summary>Result of checking the synchronization mode.</summary>
        public enum SyncModeBLPCheck
        {
            E_OK,
            AdaptValue,
            DecentralIODeviceAvailable
        }

        /// <summary>Names of the business-logic services the isochronous mode links to.</summary>
        public static class BLServiceNames
        {
            public const string PnIsochronItemBL = "PnIsochronItemBL";
        }
    }
}
