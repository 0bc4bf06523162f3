/*
 * Implements both decentral IO interface wrapper contracts as an inert object. Apart from
 * disposal, every method either does nothing or returns a fixed neutral value: false, 0, null, an
 * empty string, a new empty list or an Empty enum member. Every event silently drops its
 * subscribers. Settable auto-properties keep whatever is assigned, while get-only ones stay at
 * their defaults or at the empty sequences set at construction, so no call order is needed.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO._Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// Nothing here reads or changes configuration objects, so two instances behave the same
    /// whatever they are asked.
    /// </summary>
    internal class PnIOIFDecentralNullBlWrapper : IPnIOIFDecentralBLWrapper, INewPnIOIFDecentralBLWrapper
    {
        #region IDisposable Support
        /// <summary>
        /// Follows the dispose pattern: the virtual overload lets a subclass release its own
        /// resources, and SuppressFinalize keeps a finalizer from running for an already disposed
        /// object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empty because this class holds no handles, subscriptions or other resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

        public IConfigBase ControllerSubmodule
        {
            get;
        }

        public PnUpdateTimeMode UpdateTimeMode { get; set; }

        public float UpdateTime { get; }

        public float WatchdogTime { get; }

        public long WatchdogFactor { get; }

        /// <summary>
        /// The accessors discard handlers, so the event is never raised and removing an unknown
        /// handler is harmless; it is reachable only through an INewPnIOIFDecentralBLWrapper
        /// reference.
        /// </summary>
        event EventHandler INewPnIOIFDecentralBLWrapper.OnAssignedConnectorsChanged { add { } remove { } }
        /// <summary>
        /// Returns null for any id, including ids taken from Connectors, which is always empty
        /// anyway.
        /// </summary>
        public IPnIOIFDecentralIOConnectorBLWrapper GetConnectorBL(ObjectId id) => null;
        /// <summary>
        /// The empty sequences are created once, so these properties are never null, unlike
        /// DefaultConnector.
        /// </summary>
        public IEnumerable<IPnIOIFDecentralIOConnectorBLWrapper> Connectors { get; } = Enumerable.Empty<IPnIOIFDecentralIOConnectorBLWrapper>();
        public IEnumerable<IPnIOIFDecentralIOConnectorBLWrapper> AssignedConnectors { get; } = Enumerable.Empty<IPnIOIFDecentralIOConnectorBLWrapper>();

        public IPnIOIFDecentralIOConnectorBLWrapper DefaultConnector { get; }

        event EventHandler INewPnIOIFDecentralBLWrapper.OnDefaultConnectorChanged { add { } remove { } }

        /// <summary>
        /// Handlers are not stored, so calling this overload or its Unregister counterpart in any
        /// order has no effect.
        /// </summary>
        public void RegisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged, ConfigObjectEventHandler eHOnMrpDomainChanged, ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged, ConfigObjectEventHandler eHOnSelectedRingPortChanged)
        {
        }

        public void UnregisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged, ConfigObjectEventHandler eHOnMrpDomainChanged, ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged, ConfigObjectEventHandler eHOnSelectedRingPortChanged)
        {
        }

        /// <summary>
        /// Never raised, including by ExecuteCytatoAndSlcSequence.
        /// </summary>
        event EventHandler<CytatoExecutedEventArgs> INewPnIOIFDecentralBLWrapper.OnCytatoAndSlcSequenceExecuted { add { } remove { } }

        /// <summary>
        /// Stays 0 because SetNumberOfExternalIoControllers ignores its argument, which matches
        /// GetNumberOfExternalIoControllers.
        /// </summary>
        public uint NumberOfExternalIoControllers { get; } = 0;

        /// <summary>
        /// A plain auto-property: a value set here is returned unchanged and is not used by any
        /// method.
        /// </summary>
        public float ExternalSendClock { get; set; }

        public IConfigBase SyncDomain { get; }
        public IConfigBase MrpDomain { get; }

        public IConfigBase IODevice { get; }

        public bool IsPisdUseCase { get => false; }

        public IAcfSyncDomain AcfSyncDomain { get; }

        public bool MrpSupported { get; }
        public bool SharedDeviceSupported { get; }
        public IAcfMediaRedDomain AcfMrpDomain { get; }

        public IConfigBase InterfaceSubmodule { get; }

        /// <summary>
        /// These three keep assigned values, but no method reads them. For example, setting
        /// RedundancyRole to 2 does not change GetSupportedMrpRoles, which stays empty.
        /// </summary>
        public bool AlternativeRedundancy { get; set; } = false;

        public bool MrpDiagnosis { get; set; } = false;

        public uint RedundancyRole { get; set; } = 0;

        /// <summary>
        /// Left null rather than an empty collection, so callers that enumerate it need a null
        /// check.
        /// </summary>
        public ReadOnlyCollection<IConfigObject> SelectedRingPorts { get; }

        public string AutomaticUpdateTime { get; }

        /// <summary>
        /// SetDomainOnInterface does not write this property; only a direct assignment changes it.
        /// </summary>
        public string MRPDomainName { get; set; }

        public void RegisterIrtEventhandlers(ConfigObjectEventHandler eHOnReductionRatioChanged, ConfigObjectEventHandler eHOnWatchdogFactorChanged, ConfigObjectEventHandler eHOnPnUpdateTimeModeChanged, ConfigObjectEventHandler eHOnIrtSyncRoleChanged, Action<bool> refreshGUIAfterCytatoAndSlcSequence)
        {
        }

        public void RegisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged, ConfigObjectEventHandler eHOnMrpDomainChanged, ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged, ConfigObjectEventHandler eHOnSelectedRingPortChanged, ConfigObjectEventHandler eHOnIoSystemAdded, ConfigObjectEventHandler eHOnIoSystemRemoved, Action<string, object[]> createMessage, Action<bool> refreshGUIAfterCytatoAndSlcSequence)
        {
        }

        public void UnregisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged, ConfigObjectEventHandler eHOnMrpDomainChanged, ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged, ConfigObjectEventHandler eHOnSelectedRingPortChanged, ConfigObjectEventHandler eHOnReductionRatioChanged, ConfigObjectEventHandler eHOnIoSystemAdded, ConfigObjectEventHandler eHOnIoSystemRemoved, ConfigObjectEventHandler eHOnIrtSyncRoleChanged, Action<bool> refreshGUIAfterCytatoAndSlcSequence)
        {
        }

        public bool SelectedRingPortsSupportDiagnosis()
        {
            return false;
        }

        public bool PnMrpSupportsRingConfig(int ringPortNumber)
        {
            return false;
        }

        public void InitUpdateTimeInNotAutomaticCase()
        {
        }

        /// <summary>
        /// Each call builds a new list, so a caller may add to the result without affecting later
        /// calls.
        /// </summary>
        public List<NamedValue> GetUpdateTimes()
        {
            return new List<NamedValue>();
        }

        public List<NamedValue> GetWatchDogFactors(float updateTime)
        {
            return new List<NamedValue>();
        }

        public List<NamedValue> GetWatchDogFactors()
        {
            return new List<NamedValue>();
        }

        public List<NamedValue> GetExternalIoControllerNumbers()
        {
            return new List<NamedValue>();
        }

        public List<NamedValue> GetARNumbers()
        {
            return new List<NamedValue>();
        }

        public List<NamedValue> GetSupportedMrpRoles()
        {
            return new List<NamedValue>();
        }

        public List<NamedValue> GetMrpDomainNames()
        {
            return new List<NamedValue>();
        }

        public void SetDomainOnInterface(object name)
        {
        }

        public void SetRingPortToValue(int ringPortNumber, object value)
        {
        }

        /// <summary>
        /// Returns null for every port number, with no range check.
        /// </summary>
        public IConfigObject GetRingPort(int ringPortNumber)
        {
            return null;
        }

        /// <summary>
        /// Returns a zero-length array, not an array holding empty lists.
        /// </summary>
        public List<NamedValue>[] FindRingPorts()
        {
            return new List<NamedValue>[] { };
        }

        public bool SecondLevelValidationRingPort(bool useNameValidation, int ringPortNumber, ObjectId newPortObjectId, string newPortName)
        {
            return false;
        }

        /// <summary>
        /// The setters below drop their values, so UpdateTime stays 0 and WatchdogFactor stays 0.
        /// </summary>
        public void SetAdjustableUpdateTime(float value)
        {
        }

        public void SetFactorDepUpdateTime(bool value)
        {
        }

        public void SetWatchdogFactor(long value)
        {
        }

        /// <summary>
        /// Returns string.Empty, while the two validations below return null, so callers that test
        /// for null see different results.
        /// </summary>
        public string SecondLevelValidationWatchdogFactor(object inputValue)
        {
            return string.Empty;
        }

        public void SetNumberOfExternalIoControllers(uint value)
        {
        }

        public uint GetNumberOfExternalIoControllers()
        {
            return 0;
        }

        public string SecondLevelValidationNumberOfExternalIoControllers(object inputValue)
        {
            return null;
        }

        public string SecondLevelValidationControllersWithAccess(object inputValue)
        {
            return null;
        }

        public bool IsFixedUpdateTimeModeDisabled()
        {
            return false;
        }

        public void UpdateUserAdjustedValuesDuringUndo()
        {
        }

        /// <summary>
        /// The force flag makes no difference, and no sequence runs.
        /// </summary>
        public void ExecuteCytatoAndSlcSequence(bool force)
        {
        }

        public void UpdateIoCycleVariables()
        {
        }

        public bool IsFastStartUpEnabled()
        {
            return false;
        }

        /// <summary>
        /// The argument is not checked; every input yields UpdateTimeError.Empty.
        /// </summary>
        public UpdateTimeError SecondLevelValidationModularUpdateTime(float toSingle)
        {
            return UpdateTimeError.Empty;
        }

        /// <summary>
        /// The out array is assigned before returning as a zero-length array, not null, so callers
        /// can enumerate it directly.
        /// </summary>
        public MRPRedundancyRole SecondLevelValidationRedundancyRole(object inputValue, out string[] strings, IMrpWithoutRoleInRingChecker mrpWithoutRoleInRingChecker)
        {
            strings = new string[] { };
            return MRPRedundancyRole.Empty;
        }

        /// <summary>
        /// Same result as the modular variant: Empty for any value.
        /// </summary>
        public UpdateTimeError SecondLevelValidationUpdateTime(float toSingle) => UpdateTimeError.Empty;

        public void RegisterBLEventHandlers()
        {
        }

        /// <summary>
        /// Reports false without looking at any domain.
        /// </summary>
        public bool SecondLevelValidationDifferentMRPDomainCheck()
            => false;
    }
}
