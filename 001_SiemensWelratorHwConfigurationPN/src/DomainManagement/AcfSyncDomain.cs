namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Features;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.SystemData;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Cir;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato;
    using Siemens.Welrator.HwConfiguration.PNFunctions._Helper;
    using AttributeUtilities = Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities;
    using CommonUtilities = Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility;
    using DeviceItemType = Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType;
    using Subtype = Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype;

    /// <summary>
    /// This is the domain implementation for PROFINET domains of type "Sync domain" (IRT-Controller).
    /// </summary>
    [Acf("AcfSyncDomain", 10, 5, 0, 0)]
    public class AcfSyncDomain : AcfDomain, IAcfSyncDomain
    {
        #region ***public types***

        /// <summary>
        /// Run modes handed to the Cytato helper and, converted to an int in the "Mode" argument,
        /// to each controller's CalculateSLCReductionPhase callback; within this class only
        /// SecondRun is ever passed, by ExecuteCytatoAndSlcSequence for both the second Cytato pass
        /// and the second SLC pass.
        /// </summary>
        internal enum CytatoAndSlcRunMode
        {
            None = 0,
            FirstSlcRun,
            SecondRun,
            PrepRun
        }

        /// <summary>
        /// What started a Cytato and SLC sequence, passed where the sequence takes the flags of the info files to
        /// generate: a changed attribute runs the whole sequence, with all files (31, as ToBeBuild).
        /// </summary>
        internal enum CytatoDeterminedSources : byte
        {
            DbAttributeChanged = 31
        }

        #endregion ***public types***

        #region ***public methods***

        /// <summary>
        /// Created on first use and then reused for every EoM property-adapter registration of this
        /// domain, so the two adapter methods below share one utilities instance.
        /// </summary>
        private OpennessUtilities OpennessUtilities
        {
            get
            {
                if (this.m_OpennessUtilities == null)
                {
                    this.m_OpennessUtilities = new OpennessUtilities();
                }
                return this.m_OpennessUtilities;
            }
        }

        /// <summary>
        /// Indicates whether the domain has some devices using IRT-Top for synchronization.
        /// </summary>
        internal bool HasDevicesUsingIrtTop
        {
            get
            {
                // Walks device interfaces including I-Device interfaces and returns on the first
                // device whose persisted PnIoFrameClass is 3; interfaces without an IO device are
                // skipped, and unlike the IRTflex checks below no sync role or debug setting is
                // consulted.
                foreach (var coreObject in this.IODeviceInterfacesWithIDeviceInterfaces)
                {
                    var ioDevice = coreObject.GetIODevice();
                    if (ioDevice is null)
                    {
                        continue;
                    }

                    var frameClassAsObject = ioDevice.GetAttribute("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnIoFrameClass");
                    // A missing attribute counts as frame class 0, which never matches IRT-top.
                    var frameClass = frameClassAsObject is not null ? Convert.ToInt32(frameClassAsObject) : 0;

                    if (frameClass == 3) // IRTtop
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Indicates whether the domain has some devices using IRT-Flex for synchronization.
        /// </summary>
        internal bool HasDevicesUsingIrtFlex
        {
            get
            {
                // When the IRTflex debug setting of the domain is off, the answer is false without
                // reading any device, even if devices are planned with frame class 2.
                if (this.IsIRTflexEnabled == false)
                {
                    return false;
                }

                foreach (var coreObject in this.IODeviceInterfaces)
                {
                    var ioDevice = coreObject.GetIODevice();
                    if (ioDevice is null)
                    {
                        continue;
                    }

                    // Devices without a sync role are not counted, even when their frame class is
                    // IRTflex, so an unsynchronized IRTflex device leaves this false.
                    if (ioDevice.GetAdjustedSyncRole() == PnIrtSyncRole.None)
                    {
                        continue;
                    }

                    var frameClassAsObject = ioDevice.GetAttribute("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnIoFrameClass");
                    // Same attribute read as in HasDevicesUsingIrtTop; a missing value reads as 0
                    // and does not match 2.
                    var frameClass = frameClassAsObject is not null ? Convert.ToInt32(frameClassAsObject) : 0;

                    if (frameClass == 2) // IRTflex
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Same scan as HasDevicesUsingIrtFlex, but only a device whose adjusted sync role is
        /// SyncMasterSecondary can make it true, so a domain whose IRTflex devices are all plain
        /// slaves returns false.
        /// </summary>
        internal bool HasDevicesUsingIrtFlexWithSecondarySyncMaster
        {
            get
            {
                if (this.IsIRTflexEnabled == false)
                {
                    return false;
                }

                foreach (var coreObject in this.IODeviceInterfaces)
                {
                    var ioDevice = coreObject.GetIODevice();
                    if (ioDevice is null)
                    {
                        continue;
                    }

                    if (ioDevice.GetAdjustedSyncRole() != PnIrtSyncRole.SyncMasterSecondary)
                    {
                        continue;
                    }

                    var frameClassAsObject = ioDevice.GetAttribute("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnIoFrameClass");
                    var frameClass = frameClassAsObject is not null ? Convert.ToInt32(frameClassAsObject) : 0;

                    if (frameClass == 2) // IRTflex
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        internal bool RedShiftSupported
        {
            get
            {
                // Comes only from the network debug settings of the domain object, not from any
                // participant attribute.
                return NetworkDebugSettings.IsRedShiftActive(this.ConfigObject.CoreObject);
            }
        }

        internal bool IsFastIoSupported
        {
            get
            {
                // Without a primary sync master fast IO is never reported, whatever the devices
                // support.
                if (this.GetSyncMasterCore() == null)
                {
                    return false;
                }

                // m_SendClockLowClassLimit is 250000, which is factor 8 × 31250, so a send clock
                // of exactly 250000 still passes and any larger send clock fails here.
                if (this.SendClock > AcfSyncDomain.m_SendClockLowClassLimit)
                {
                    return false;
                }

                // Each controller interface must also run with a transient send clock factor of at
                // most 8; the value 0 is passed to the read as its fallback, which passes this
                // test.
                foreach (var ioSystemInterfaceSubmodule in this.IOControllerInterfaces)
                {
                    var sendClockFactor =
                        ioSystemInterfaceSubmodule.GetConfigObject().GetTransientPnSendClockFactor(0);

                    if (sendClockFactor > 8)
                    {
                        return false;
                    }
                }

                // A single device interface without PnFastIoSupported set to true makes the whole
                // domain fail; with no device interfaces at all this loop is empty and the result
                // is true.
                foreach (var coreObject in this.IODeviceInterfaces)
                {
                    var fastIoAsObject = coreObject.GetAttribute("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnFastIoSupported");

                    // A missing attribute is treated as false, not as an error.
                    var fastIo = fastIoAsObject is not null && Convert.ToBoolean(fastIoAsObject);
                    if (!fastIo)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Yields an interface submodule once for each of its IO connectors whose adjusted sync
        /// role is not None, so a submodule with two synchronized connectors appears twice;
        /// CheckConsistency passes this sequence to both sync line depth checks.
        /// </summary>
        internal IEnumerable<ICoreObject> SynchronizedParticipantsCore
        {
            get
            {
                foreach (var interfaceSubmodule in this.ParticipantsCore)
                {
                    var allIoConnectors = interfaceSubmodule.GetIOConnectors();
                    if (allIoConnectors is null)
                    {
                        continue;
                    }

                    // Set after an IO-device connector has been examined; the next IO-device
                    // connector in the list is then skipped and the flag cleared, so for device
                    // connectors D1, D2, D3 in that order, D1 and D3 are examined and D2 is not.
                    // Controller connectors are never skipped.
                    var isIoDeviceChecked = false;

                    // check if participant of own iosystem is synchronized
                    foreach (var ioConnector in allIoConnectors)
                    {
                        if (isIoDeviceChecked && Subtype.Get(ioConnector).IODevice)
                        {
                            // PNIO-27487: if it is an I-Device and there are IO-Device connetors we only check the first connector
                            isIoDeviceChecked = false;
                            continue;
                        }

                        // This is the only test of synchronization; the flag handling before and
                        // after it only decides which connectors reach it.
                        if (ioConnector.GetAdjustedSyncRole() != PnIrtSyncRole.None)
                        {
                            yield return interfaceSubmodule;
                        }

                        if (Subtype.Get(ioConnector).IODevice)
                        {
                            // PNIO-27487: if it is an I-Device, we only check the first connector
                            isIoDeviceChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same connector walk and skipping as SynchronizedParticipantsCore, yielding config
        /// objects instead of core objects; MaxRedPeriodLength, MaxMinYellowTime,
        /// MaxYellowSafetyMargin, IsFragmentationPossible and HasDevicesUsingRelativeForwarding all
        /// read through it, so the same duplicates reach them.
        /// </summary>
        internal IEnumerable<IConfigObject> SynchronizedParticipants
        {
            get
            {
                foreach (var interfaceSubmodule in this.ParticipantsCore)
                {
                    var allIoConnectors = interfaceSubmodule.GetIOConnectors();
                    if (allIoConnectors is null)
                    {
                        continue;
                    }

                    var isIoDeviceChecked = false;

                    // check if participant of own iosystem is synchronized
                    foreach (var ioConnector in allIoConnectors)
                    {
                        if (isIoDeviceChecked && Subtype.Get(ioConnector).IODevice)
                        {
                            // PNIO-27487: if it is an I-Device and there are IO-Device connetors we only check the first connector
                            isIoDeviceChecked = false;
                            continue;
                        }

                        if (ioConnector.GetAdjustedSyncRole() != PnIrtSyncRole.None)
                        {
                            yield return interfaceSubmodule.GetConfigObject();
                        }

                        if (Subtype.Get(ioConnector).IODevice)
                        {
                            // PNIO-27487: if it is an I-Device, we only check the first connector
                            isIoDeviceChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every participant, synchronized or not, each exactly once; within this class only
        /// MaxFrameStartTime reads it.
        /// </summary>
        internal IEnumerable<IConfigObject> AllParticipants
        {
            get
            {
                foreach (var interfaceSubmodule in this.ParticipantsCore)
                {
                    yield return interfaceSubmodule.GetConfigObject();
                }
            }
        }

        /// <summary>
        /// Returns true if some of the participants of this synchronization domain are synchronized.
        /// </summary>
        internal bool SomeParticipantsSynchronized
        {
            get
            {
                // Returns on the first IO connector that has a sync role and is either linked to a
                // head module or master through the master system, or is itself an IO controller
                // connector; connectors that have a role but neither link nor controller type do
                // not count.
                foreach (var childInterfaceSubmodule in this.ParticipantsCore)
                {
                    var allIoConnectors = childInterfaceSubmodule.GetIOConnectors();
                    if (allIoConnectors is null)
                    {
                        continue;
                    }

                    foreach (var ioConnector in allIoConnectors)
                    {
                        // For shared devices the ports may be split, so that only the link between the head module
                        // and the master system exists and the link between master and master system is never created.
                        // Therefore the HeadModuleToMastersystem link is checked first.
                        var headModule = ioConnector.GetLinkedObject(Model.DeviceItemBaseData.HeadModuleToMastersystem);
                        if (headModule is null)
                        {
                            // Falls back to the master link only when the head-module link is
                            // absent, so either link is enough for the connector to qualify.
                            headModule = ioConnector.GetLinkedObject(Model.DeviceItemBaseData.MasterToMastersystem);
                        }

                        var adjustedSyncRoleFromIoConnector = ioConnector.GetAdjustedSyncRole();

                        if ((headModule is not null && adjustedSyncRoleFromIoConnector != PnIrtSyncRole.None) ||
                            (DeviceItemType.IsIOControllerConnector(ioConnector) && adjustedSyncRoleFromIoConnector != PnIrtSyncRole.None))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// A new list is built on every call, so callers such as the Cytato sequence may remove
        /// entries without changing the domain. Interfaces without an IO controller are left out.
        /// </summary>
        internal IList<IConfigBase> AllControllerSubmodulesInDomain
        {
            get
            {
                var interfacesList = new List<IConfigBase>();

                foreach (var interfaceSubmodule in this.IOControllerInterfaces)
                {
                    if (interfaceSubmodule.GetIOController() != null)
                    {
                        interfacesList.Add(interfaceSubmodule.GetConfigObject());
                    }
                }

                return interfacesList;
            }
        }

        internal string SelectedIoSystem
        {
            get
            {
                return this.m_SelectedIoSystem;
            }

            set
            {
                this.m_SelectedIoSystem = value;
            }
        }

        internal long MaxPossibleBandwidthForCyclic
        {
            get
            {
                // Without IRT-top devices the limit equals MaxBandwidthForCyclic and the
                // startup-mode getter, with its side effect on the Cytato helper, is not reached.
                if (this.HasDevicesUsingIrtTop == false)
                {
                    return this.MaxBandwidthForCyclic;
                }

                // IsAdvancedStartupModeActive can switch the Cytato helper to Advanced as a side
                // effect of this read.
                if (this.IsAdvancedStartupModeActive)
                {
                    // Advanced startup allows 90 percent of the send clock, truncated to a whole
                    // number: a send clock of 1,000,000 gives 900,000.
                    return (long)(this.SendClock * 0.9);
                }

                if (this.ConfigObject.AttributeAccess.GetAnyAttribute("PnIrtSyncDomainExpertMode", new AttributeAccessCode().GetNew(), false))
                {
                    // In expert mode the limit is the send clock minus 125000, capped by the
                    // smallest red period; with factor 32 the send clock is 1,000,000, so the
                    // result is 875,000 unless a synchronized participant reports a red period
                    // below 875, which after scaling by 1000 is smaller.
                    return Math.Min(this.SendClock - 125000, this.MaxRedPeriodLength);
                }

                // IRT-top devices without advanced startup or expert mode get the same limit as a
                // domain without IRT-top devices.
                return this.MaxBandwidthForCyclic;
            }
        }

        internal long MaxRedPeriodLength
        {
            get
            {
                var attributeAcc = new AttributeAccessCode();
                // Starts at uint.MaxValue, so with no synchronized participants the result is
                // uint.MaxValue × 1000, which still fits in a long.
                long maxRedPeriodLength = uint.MaxValue;

                foreach (var syncObj in this.SynchronizedParticipants)
                {
                    // Each participant contributes its PnIrtMaxRedPeriodLength, and 3875 is used
                    // both when the attribute is missing and when it reads 0, so a zero never
                    // becomes the minimum.
                    uint currentRedPeriodLength = syncObj.AttributeAccess.GetAnyAttribute<uint>("PnIrtMaxRedPeriodLength", attributeAcc.GetNew(), 3875);
                    if (currentRedPeriodLength == 0)
                    {
                        currentRedPeriodLength = 3875;
                    }

                    maxRedPeriodLength = Math.Min(maxRedPeriodLength, currentRedPeriodLength);
                }

                // Scaled by 1000 before it is compared with send-clock values in
                // MaxPossibleBandwidthForCyclic: participants reporting 3000 and 3875 give min
                // 3000, so 3,000,000.
                return maxRedPeriodLength * 1000;
            }
        }

        internal bool HasDevicesUsingRelativeForwarding
        {
            get
            {
                var attributeAccessCode = new AttributeAccessCode();

                foreach (var configObject in this.SynchronizedParticipants)
                {
                    // A forwarding mode of exactly 2 on any synchronized participant is what
                    // counts here; a missing attribute reads as 0 and does not count.
                    if (configObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtForwardingMode", attributeAccessCode.GetNew(), 0u) == 2)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        internal bool IsMrtDiagnosticsNodeNeeded
        {
            get
            {
                // The debug setting gates the whole check; when it is on, either the domain's own
                // PnIrtMrpdDiagnosis flag or any participant with PnIrtMediaRedTimerSupported
                // makes the node needed, and all participants are examined, not only synchronized
                // ones.
                if (NetworkDebugSettings.IsMrtDiagnosticsEnabled(this.ConfigObject.CoreObject) == false)
                {
                    return false;
                }

                if (this.ConfigObject.AttributeAccess.GetAnyAttribute("PnIrtMrpdDiagnosis", new AttributeAccessCode(), false))
                {
                    return true;
                }

                foreach (var iCoreObject in this.Participants)
                {
                    if (((IConfigObject)iCoreObject).AttributeAccess.GetAnyAttribute("PnIrtMediaRedTimerSupported", new AttributeAccessCode(), false))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public SlcAndCytatoResults SlcAndCytatoResults
        {
            get
            {
                // The results object is looked up in the domain dirty-flag DLC under the hash of
                // this domain's object id, so every AcfSyncDomain instance for the same object id
                // works on the same instance.
                if (this.m_SlcAndCytatoResults == null)
                {
                    var domainDirtyFlag = this.AcfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;
                    // The DLC result is cast with as; the following lines call it without a null
                    // test, so this getter relies on the DLC being loadable.
                    this.m_SlcAndCytatoResults = domainDirtyFlag.GetSlcAndCytatoResults(this.ConfigObject.CoreObject.Id.GetHashCode());

                    if (this.m_SlcAndCytatoResults == null)
                    {
                        // On first access a fresh, empty result is registered in the DLC, so later
                        // lookups from this or any other instance return it instead of null.
                        this.m_SlcAndCytatoResults = new SlcAndCytatoResults();
                        domainDirtyFlag.SetSlcAndCytatoResults(this.ConfigObject.CoreObject.Id.GetHashCode(), this.m_SlcAndCytatoResults);
                    }
                }

                return this.m_SlcAndCytatoResults;
            }
        }

        #endregion ***public methods***

        //# constructors

        #region ***public methods***

        public AcfSyncDomain(IAcfInfo acfInfo)
            : base(acfInfo)
        {
            // The helper holds the scheduler settings (start time, preamble, startup mode, fast
            // forwarding) that IsFFWActive, IsAdvancedStartupModeActive and
            // IsPreambleShorteningActive read, so it is created once and kept for the lifetime of
            // this ACF.
            this.m_CytatoHelper = new CytatoHelper(this);
        }

        #endregion ***public methods***

        #region ***internal methods***

        internal PnIrtBandwidthLevel GetMaxAvailableBandwidthLevel(bool expertModeFree = false)
        {
            // Without expertModeFree the start level depends on expert mode: X4 when it is on, X2
            // when it is off; with expertModeFree the start is always X4.
            var level = PnIrtBandwidthLevel.X4;
            if (!expertModeFree)
            {
                level = this.ConfigObject.AttributeAccess.GetAnyAttribute("PnIrtSyncDomainExpertMode", new AttributeAccessCode(), false) == true ? PnIrtBandwidthLevel.X4 : PnIrtBandwidthLevel.X2;
            }

            var attrAccessCode = new AttributeAccessCode();
            foreach (var item in this.AllControllerSubmodulesInDomain)
            {
                // A controller without the attribute reads as 3; levels are compared in enum
                // order, so the result is the lowest of the start level and every controller's
                // supported level, and the shared access code is not renewed between reads.
                var curMaxLevel = (PnIrtBandwidthLevel)item.AttributeAccess.GetAnyAttribute<uint>("PnIrtMaxSuppBwLevel", attrAccessCode, 3u);
                if (curMaxLevel < level)
                {
                    level = curMaxLevel;
                }
            }

            return level;
        }

        internal bool IsExpertModeAndFFWVisible()
        {
            var attrAccessCode = new AttributeAccessCode();
            foreach (var item in this.AllControllerSubmodulesInDomain)
            {
                // Any controller supporting a bandwidth level above 3 makes expert mode and fast
                // forwarding visible; since the default is 3, controllers without the attribute
                // never do, and a domain without controllers returns false.
                if (item.AttributeAccess.GetAnyAttribute("PnIrtMaxSuppBwLevel", attrAccessCode, (byte)3) > 3)
                {
                    return true;
                }
            }

            return false;
        }

        internal bool IsExpertModeAndBwSelectionVisible()
        {
            // Bandwidth selection is also visible when expert mode is already switched on, even if
            // no controller supports a level above 3, so a user can still see and switch it off.
            if (this.IsExpertModeAndFFWVisible())
            {
                return true;
            }

            if (this.ConfigObject.AttributeAccess.GetAnyAttribute("PnIrtSyncDomainExpertMode", new AttributeAccessCode(), false))
            {
                return true;
            }

            return false;
        }
        #endregion ***internal methods***

        #region ***public methods***

        public IConfigBase SyncMaster
        {
            get
            {
                // While RunSlcAlgorithm runs, the cached master is returned even when it is null;
                // outside that window the participants' connectors are searched on every read.
                if (this.m_CachedSyncMasterInitialised)
                {
                    return this.m_CachedSyncMaster;
                }

                var syncMasterCore = this.GetSyncMasterCore();
                if (syncMasterCore == null)
                {
                    return null;
                }

                // The config object of the found interface submodule is returned, so callers get
                // the same object kind as in the cached case.
                return syncMasterCore.GetConfigObject();
            }
        }

        public ICoreObject GetSyncMasterCore()
        {
            // During RunSlcAlgorithm the cache answers without walking participants, returning
            // null when the cached master is null.
            if (this.m_CachedSyncMasterInitialised)
            {
                return this.m_CachedSyncMaster?.CoreObject;
            }

            foreach (var interfaceSubmodule in this.ParticipantsCore)
            {
                var allIoConnectors = interfaceSubmodule.GetIOConnectors();
                if (allIoConnectors is null)
                {
                    continue;
                }

                foreach (var ioConnector in allIoConnectors)
                {
                    var syncRole = ioConnector.GetAdjustedSyncRole();
                    // The first participant with a connector in SyncMasterPrimary or
                    // SyncMasterPrimaryR1 wins; a SyncMasterSecondary connector never makes a
                    // participant the master here.
                    if ((syncRole == PnIrtSyncRole.SyncMasterPrimary) ||
                        (syncRole == PnIrtSyncRole.SyncMasterPrimaryR1))
                    {
                        return interfaceSubmodule;
                    }
                }
            }

            return null;
        }

        public IConfigBase SecondarySyncMaster
        {
            get
            {
                // Returns the first participant with any connector in the SyncMasterSecondary
                // role, or null; unlike SyncMaster this search is never cached.
                foreach (var interfaceSubmodule in this.ParticipantsCore)
                {
                    var allIoConnectors = interfaceSubmodule.GetIOConnectors();
                    if (allIoConnectors is null)
                    {
                        continue;
                    }

                    foreach (var ioConnector in allIoConnectors)
                    {
                        if (ioConnector.GetAdjustedSyncRole() == PnIrtSyncRole.SyncMasterSecondary)
                        {
                            return interfaceSubmodule.GetConfigObject();
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Core-object form of SecondarySyncMaster, passed to the second IRT sync line depth check
        /// in CheckConsistency, where a null value is handed on as it is.
        /// </summary>
        public ICoreObject SecondarySyncMasterCore
        {
            get
            {
                foreach (var interfaceSubmodule in this.ParticipantsCore)
                {
                    var allIoConnectors = interfaceSubmodule.GetIOConnectors();
                    if (allIoConnectors is null)
                    {
                        continue;
                    }

                    foreach (var ioConnector in allIoConnectors)
                    {
                        if (ioConnector.GetAdjustedSyncRole() == PnIrtSyncRole.SyncMasterSecondary)
                        {
                            return interfaceSubmodule;
                        }
                    }
                }

                return null;
            }
        }

        public long SendClock
        {
            get
            {
                // A factor equal to the error value -1 maps to the default 1,000,000; otherwise
                // the clock is the factor times 31250, so factor 32 gives 1,000,000 and factor 0,
                // as returned without a sync master, gives 0.
                if (this.SendClockFactor == AcfSyncDomain.m_SendClockFactorErrorValue)
                {
                    return AcfSyncDomain.m_SendClockDefaultValue;
                }

                return this.SendClockFactor * AcfSyncDomain.m_SendClockGetFactor;
            }
        }

        public long MaxBandwidthForCyclic
        {
            get
            {
                var sendClockFactor = this.SendClockFactor;
                // A non-positive factor falls back to the sync master's own PnIoSendClockFactor,
                // with 32 when that cannot be read; without a sync master the non-positive factor
                // is passed on unchanged.
                if (sendClockFactor <= 0 && this.SyncMaster != null)
                {
                    sendClockFactor =
                        (int)this.SyncMaster.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", new AttributeAccessCode(), 32L);
                }

                // The maximum itself is computed by the common utility from the factor and this
                // domain's config object.
                return CommonUtilities.GetMaxIoCyclicBandwidth(sendClockFactor, this.ConfigObject);
            }
        }

        public long CalculatedBandwidthForCyclic
        {
            get
            {
                // Sum of the RT and IRT maxima from the last SLC run plus the unused IRTflex
                // reservation: RT 200,000, IRT 100,000 and a reservation of 150,000 give 200,000 +
                // 100,000 + 50,000 = 350,000.
                return this.SlcAndCytatoResults.CalculatedPartRt + this.SlcAndCytatoResults.CalculatedPartIrt + this.NotUsedPart;
            }
        }

        public long ReservedIrtBandwidth
        {
            get
            {
                // The attribute is registered as computed by GetPnRtResCyclicBandwidth, so this
                // equals MaxBandwidthForCyclic × ReservedIrtBandwidthRatio / 100; 500000 is
                // returned only when the attribute cannot be read.
                return this.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnResSyncCyclicBandwidth", new AttributeAccessCode(), AcfSyncDomain.m_DefaultMaxCyclicBandwidth);
            }
        }

        public long ReservedIrtBandwidthRatio
        {
            get
            {
                // IRT-top devices reserve the whole cyclic bandwidth; otherwise the stored
                // PnResSyncCyclicRatio applies, 30 when it is missing.
                if (this.HasDevicesUsingIrtTop)
                {
                    return 100;
                }

                return this.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnResSyncCyclicRatio", new AttributeAccessCode(), AcfSyncDomain.m_ResSyncCyclicRatioDefault);
            }
        }

        public long NotUsedPart
        {
            get
            {
                // Reads the computed PnSyncDomainConfiguration, which sets the IRTflex bit only
                // when HasDevicesUsingIrtFlex is true, so without synchronized IRTflex devices the
                // unused part is always 0.
                var pnSyncDomainConfiguration =
                    this.ConfigObject.AttributeAccess.GetAnyAttribute("PnSyncDomainConfiguration", new AttributeAccessCode(), (byte)0);
                if ((pnSyncDomainConfiguration & Convert.ToByte(PnSyncDomainConfiguration.IRTflexEnabled)) != 0)
                {
                    // Clamped at zero: a reservation of 150,000 with 180,000 calculated IRT gives
                    // 0, not -30,000, so CalculatedBandwidthForCyclic never shrinks below the
                    // calculated parts.
                    long notUsedPart = this.ReservedIrtBandwidth - this.SlcAndCytatoResults.CalculatedPartIrt;
                    if (notUsedPart < 0)
                    {
                        notUsedPart = 0;
                    }

                    return notUsedPart;
                }

                return 0;
            }
        }

        public byte[] GetSyncDomainUuid()
        {
            // The input string is built from invariant-culture digits and the domain name, so the
            // same settings and name always give the same 16 bytes on any machine culture.
            var concatenatedData = 0.ToString(CultureInfo.InvariantCulture);
            var sendClock = this.SendClock;

            if (this.HasDevicesUsingIrtFlex)
            {
                // With synchronized IRTflex devices the second field is half of reserved bandwidth
                // × send clock; otherwise it is the literal 0, so reservation changes only alter
                // the UUID in IRTflex domains.
                concatenatedData += Convert.ToString((this.ReservedIrtBandwidth * sendClock) / 2, CultureInfo.InvariantCulture);
            }
            else
            {
                concatenatedData += 0.ToString(CultureInfo.InvariantCulture);
            }

            // Example without IRTflex, factor 32 and domain name D: "0" + "0" + "1000" + "960" +
            // "32" + "6" + "D" gives 001000960326D, which is then hashed.
            concatenatedData += AcfSyncDomain.m_PllWindow.ToString(CultureInfo.InvariantCulture);
            concatenatedData += AcfSyncDomain.m_SyncSendFactor.ToString(CultureInfo.InvariantCulture);
            // Dividing by 31250 turns the send clock back into its factor, so this field is 32 for
            // a send clock of 1,000,000.
            concatenatedData += Convert.ToString(sendClock / 31250, CultureInfo.InvariantCulture);
            concatenatedData += AcfSyncDomain.m_PtcpTimeoutFactor.ToString(CultureInfo.InvariantCulture);
            concatenatedData += this.DomainName;

            // The MD5 hash of that string becomes the UUID; if hashing reports failure, a fixed
            // 16-byte value is returned instead.
            if (!MD5Encryptor.Encrypt(
                concatenatedData,
                out var md5UuidBytes))
            {
                md5UuidBytes = new byte[] { 0x10, 0x1e, 0x98, 0xab, 0x7, 0x85, 0x6d, 0xb7, 0x96, 0x7d, 0x14, 0xd4, 0x1f, 0x53, 0x12, 0xc0 };
            }

            return md5UuidBytes;
        }

        public uint ReservedIntervalBegin => AcfSyncDomain.m_ReservedIntervalBegin;

        public uint ReservedIntervalEnd
        {
            get
            {
                if (this.HasDevicesUsingIrtFlex == false)
                {
                    return AcfSyncDomain.m_ReservedIntervalEnd;
                }

                // With synchronized IRTflex devices the interval ends at the reserved IRT
                // bandwidth; Convert.ToUInt32 throws OverflowException for a negative value or one
                // above uint.MaxValue.
                return Convert.ToUInt32(this.ReservedIrtBandwidth);
            }
        }

        public uint PllWindow
        {
            get
            {
                return AcfSyncDomain.m_PllWindow;
            }
        }

        public uint SyncSendFactor
        {
            get
            {
                return AcfSyncDomain.m_SyncSendFactor;
            }
        }

        public int SendClockFactor
        {
            get
            {
                // The bool result is ignored: 0 stays when there is no sync master, and 32 is used
                // when no controller can be found for the sync master.
                var sendClockFactor = 0L;
                this.TryGetSelectedSendClockfactor(out sendClockFactor);
                return (int)sendClockFactor;
            }
        }

        public int PtcpTimeoutFactor
        {
            get
            {
                return AcfSyncDomain.m_PtcpTimeoutFactor;
            }
        }

        public int PtcpMasterStartupTime
        {
            get
            {
                return 0;
            }
        }

        public int SyncProperties
        {
            get
            {
                return 256;
            }
        }

        public int PtcpMasterPriority1
        {
            get
            {
                return 1;
            }
        }

        public int PtcpMasterPriority2
        {
            get
            {
                return AcfSyncDomain.m_PtcpMasterPriority2;
            }
        }

        /// <summary>
        /// A synchronized controller's factors come from the DLC only after a Cytato/SLC run. Each
        /// run resets the dirty flag on most paths, so later iterations normally return without
        /// recalculating.
        /// </summary>
        public IList<long> PossibleSendClockFactors
        {
            get
            {
                // calculating possible send clock factors for IO controller submodules in this domain
                var possibleSendClockFactors = new List<long>();

                var clockFactorsFillList = true;

                // Loaded once for the whole loop; when it cannot be loaded, every synchronized
                // controller contributes an empty list.
                var domainDirtyFlag = this.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;

                foreach (var coreObject in this.IOControllerInterfaces)
                {
                    // Unsynchronized controllers are skipped and do not narrow the list.
                    if (this.IsIOControllerSynchronized(coreObject))
                    {
                        // the Cytato helper needs the parameters of the active clock factor
                        // to determine available clocks for this domain
                        const byte ToBeBuild = 31;
                        // Runs the sequence before reading this controller's factors, once per
                        // synchronized controller; outside a consistency check the call returns at
                        // once when the domain is not dirty.
                        this.ExecuteCytatoAndSlcSequence("", ToBeBuild);

                        IList<long> currentPossibleSendClockFactors = new List<long>();
                        if (domainDirtyFlag != null)
                        {
                            currentPossibleSendClockFactors = domainDirtyFlag.GetPnIoPossibleSendClockFactors(coreObject.Id);
                        }

                        // The first synchronized controller seeds the list; each later one removes
                        // factors it does not offer, so {4, 8, 16, 32} followed by {8, 32, 64}
                        // leaves {8, 32}.
                        if (clockFactorsFillList)
                        {
                            possibleSendClockFactors.AddRange(currentPossibleSendClockFactors);

                            // Initial list is created only once.
                            clockFactorsFillList = false;
                            continue;
                        }
                        else
                        {
                            // Removals are collected first because the list cannot be changed
                            // while it is being enumerated.
                            var forRemoving = new List<long>();

                            foreach (var x in possibleSendClockFactors)
                            {
                                if (!currentPossibleSendClockFactors.Contains(x))
                                {
                                    forRemoving.Add(x);
                                }
                            }

                            foreach (var x in forRemoving)
                            {
                                possibleSendClockFactors.Remove(x);
                            }
                        }
                    }
                }

                // send clock factors below 8 are only valid with fragmentation in expert mode
                var fragmentationActive = this.ConfigObject.AttributeAccess.GetAnyAttribute("PnIrtSyncDomainExpertMode", new AttributeAccessCode(), false);
                // Unless fragmentation is possible and expert mode is on, factors below 8 are
                // dropped; the i-- keeps the index on the element that moved into the removed
                // slot, so {4, 6, 8} becomes {8}.
                if (!this.IsFragmentationPossible || !fragmentationActive)
                {
                    for (var i = 0; i < possibleSendClockFactors.Count; i++)
                    {
                        if (possibleSendClockFactors[i] < 8)
                        {
                            possibleSendClockFactors.RemoveAt(i--);
                        }
                    }
                }

                // compare with supported SCFs of sync master
                var cpuInterfaceSubmodule = this.SyncMaster?.GetCpu()?.ConfigObject;
                // Only when the sync master's CPU uses an isochronous synchronization mode above 0
                // is the list cut down to that CPU's supported factors; without a sync master or
                // CPU this step is skipped.
                if (cpuInterfaceSubmodule is not null)
                {
                    if (AttributeUtilities.GetPnIsoSynchronizationMode(cpuInterfaceSubmodule.CoreObject) > 0)
                    {
                        var supportedSendClockFactors = CommonUtilities.GetSupportedSendClockFactors(cpuInterfaceSubmodule);
                        possibleSendClockFactors = possibleSendClockFactors.Intersect(supportedSendClockFactors).ToList();
                    }
                }

                // Sorted ascending; with no synchronized controller the result is an empty list.
                possibleSendClockFactors.Sort();

                return possibleSendClockFactors;
            }
        }

        public IList<long> GetSupportedSendClockFactors()
        {
            var supportedSendClockFactors = new List<long>();
            foreach (var ioControllerInterfaceSubmodule in this.IOControllerInterfaces)
            {
                var ioControllerInterfaceSubmoduleConfigObject = ioControllerInterfaceSubmodule.GetConfigObject();

                if (ioControllerInterfaceSubmoduleConfigObject != null)
                {
                    var supportedFactors =
                        CommonUtilities.GetSupportedSendClockFactors(ioControllerInterfaceSubmoduleConfigObject);

                    if (supportedFactors != null)
                    {
                        // Union of all controllers' supported factors without duplicates, sorted
                        // at the end: {8, 32} and {16, 32} give {8, 16, 32}; controllers without a
                        // config object or without a list add nothing.
                        supportedSendClockFactors = supportedSendClockFactors.Union(supportedFactors).ToList();
                    }
                }
            }

            return supportedSendClockFactors.OrderBy(x => x).ToList();
        }

        public bool SyncFrameInRed
        {
            get
            {
                return NetworkDebugSettings.IsSyncFrameInRed(this.ConfigObject.CoreObject);
            }
        }

        public bool IsIRTflexEnabled
        {
            get
            {
                return NetworkDebugSettings.IsIRTflexEnabled(this.ConfigObject.CoreObject);
            }
        }

        public bool IsFFWActive
        {
            get
            {
                return this.m_CytatoHelper.FastForwarding;
            }
        }

        /// <summary>
        /// This getter has a side effect: any device whose redundancy level is not NoR1 switches
        /// the helper to Advanced. Nothing here switches it back; only
        /// SetCytatoSchedulerDefaultValues does that.
        /// </summary>
        public bool IsAdvancedStartupModeActive
        {
            get
            {
                if (this.IODeviceInterfaces.Count > 0)
                {
                    foreach (var disInterfaceCo in this.IODeviceInterfaces)
                    {
                        var disInterface = disInterfaceCo.GetConfigObject();
                        var redundancyInfo = disInterface.AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
                        // Only a device whose redundancy ACF reports a level other than
                        // RedundancyLevel.None switches the mode; devices without that ACF leave
                        // it unchanged, and every device is visited even after a switch.
                        if (redundancyInfo != null && redundancyInfo.RedundancyLevel() != RedundancyLevel.None)
                        {
                            this.m_CytatoHelper.StartupMode = "Advanced";
                        }
                    }
                }

                // The answer reads the helper's state, so a switch made by an earlier read stays
                // visible here until the defaults are reset.
                return this.m_CytatoHelper.StartupMode == "Advanced";
            }
        }

        public bool IsPreambleShorteningActive
        {
            get
            {
                // SetCytatoSchedulerDefaultValues sets the preamble to 0x08, so shortening reads
                // as active only after the helper's preamble has become 2.
                return this.m_CytatoHelper.FramePreamble == 2;
            }
        }

        public bool IsFragmentationPossible
        {
            get
            {
                // Starts false so a domain without synchronized participants cannot fragment; the
                // first participant sets it true and any participant failing its check returns
                // false at once.
                var result = false;
                foreach (var interfaceSubmodule in this.SynchronizedParticipants)
                {
                    result = true;
                    // I-Devices are checked as devices when they use decentral PDEV
                    // parametrization and as controllers otherwise.
                    if (AttributeUtilities.IsIDevice(interfaceSubmodule) == true)
                    {
                        var decentralPdev = AttributeUtilities.IsDecentralPDEV(interfaceSubmodule);

                        if (this.CheckFragmentationSupport(interfaceSubmodule.ConfigObject, decentralPdev))
                        {
                            continue;
                        }

                        return false;
                    }
                    else if (CommonUtilities.IsProfinetDeviceInterfaceSubmodule(interfaceSubmodule.ConfigObject))
                    {
                        // Plain device interfaces always use the device attribute
                        // PnIrtFragmentationType.
                        if (this.CheckFragmentationSupport(interfaceSubmodule.ConfigObject, true))
                        {
                            continue;
                        }

                        return false;
                    }
                    else if (CommonUtilities.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule.ConfigObject))
                    {
                        if (this.CheckFragmentationSupport(interfaceSubmodule.ConfigObject, false))
                        {
                            continue;
                        }

                        return false;
                    }
                }

                // A participant that is none of the three kinds leaves the result unchanged, so it
                // cannot prevent fragmentation.
                return result;
            }
        }

        public bool IsFragmentationActive
        {
            get
            {
                // Fragmentation counts as active when the send clock leaves less than 125000
                // beyond the cyclic bandwidth: a send clock of 250000 with a maximum of 150000
                // leaves 100000 and qualifies if fragmentation is possible.
                return (this.SendClock - this.MaxBandwidthForCyclic) < 125000 && this.IsFragmentationPossible;
            }
        }

        public uint MaxMinYellowTime
        {
            get
            {
                // With no synchronized participants the result is 125000; if every readable value
                // is 0, the fallback 9600 is returned.
                return FindMaxAttribute(this.SynchronizedParticipants, "PnIrtMinYellowTime", 9600u, 125000u);
            }
        }

        public uint MaxYellowSafetyMargin
        {
            get
            {
                // Both fallbacks are 160, so empty domains and all-zero readings give the same
                // value.
                return FindMaxAttribute(this.SynchronizedParticipants, "PnIrtYellowSafetyMargin", 160u, 160u);
            }
        }

        public uint MaxFrameStartTime
        {
            get
            {
                // Taken over all participants, synchronized or not; 1600 serves both as the
                // empty-collection value and as the all-zero fallback.
                return FindMaxAttribute(this.AllParticipants, "PnIoMaxFrameStartTime", 1600u, 1600u);
            }
        }

        /// <summary>
        /// Checks possible errors in sync domain UUID calculation.
        /// </summary>
        /// <param name="checkData">The consistency check data.</param>
        public void CheckChangesInSyncDomainUuid(ICheckConsistencyMethodData checkData)
        {
            SyncDomainConsistencyChecker.CheckChangesInSyncDomainUuid(this, checkData);
        }

        /// <summary>
        /// Activates the role "SyncMaster primary" or "SyncSlave" for the specified iosystem interface.
        /// </summary>
        /// <param name="candidate">Candidate for new master.</param>
        /// <param name="interfaceType">Selected interface type.</param>
        /// <returns>True if the sync role was changed.</returns>
        public bool AssignAsSyncMaster(IConfigBase candidate, PnInterfaceType interfaceType)
        {
            if (candidate == null)
            {
                throw new ArgumentNullException(nameof(candidate));
            }

            // A candidate without IO connectors is left unchanged and reported as not changed, so
            // no send clock change or message follows.
            var ioConnectors = candidate.CoreObject.GetIOConnectors();
            if (ioConnectors is null)
            {
                return false;
            }

            var attrValueChanged = false;
            foreach (var coreObject in ioConnectors)
            {
                // The requested interface type only selects which persisted flag marks a connector
                // as eligible; the role written is a primary master role in both cases.
                var attrName = interfaceType == PnInterfaceType.SyncMaster ? "IsMasterType" : "IsSlaveType";

                var modeAsObject = AttributeUtilities.GetAttribute(coreObject, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", attrName);
                var mode = modeAsObject is not null && Convert.ToBoolean(modeAsObject);
                if (mode)
                {
                    // Supported roles are read for each eligible connector; if neither primary
                    // role is supported, the loop moves on to the next connector.
                    var syncRoles = this.GetSupportedSyncRoles(candidate);
                    var masterSupported = syncRoles.Contains(PnIrtSyncRole.SyncMasterPrimary);
                    var masterRedSupported = syncRoles.Contains(PnIrtSyncRole.SyncMasterPrimaryR1);
                    if (masterSupported || masterRedSupported)
                    {
                        // SyncMasterPrimary is preferred; SyncMasterPrimaryR1 is used only when
                        // plain primary is not in the supported list.
                        var newSyncRole = masterSupported ? PnIrtSyncRole.SyncMasterPrimary : PnIrtSyncRole.SyncMasterPrimaryR1;
                        ((IGenericAttributeSet)coreObject.GetAttributeSet(
                            coreObject.GetObjectType().AttributeSets["Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData"],
                            GenericInterfaceMode.ReadWrite,
                            GenericAccessMode.Set)).SetAttribute(
                                "PnIrtSyncRole",
                                (byte)newSyncRole);

                        attrValueChanged = true;
                        // Only the first eligible connector that supports a master role is
                        // changed.
                        break;
                    }
                }
            }

            if (attrValueChanged)
            {
                var attrAccessCode = new AttributeAccessCode();
                // The candidate's own send clock factor becomes the domain's, but only when the
                // attribute could be read; 32 is merely the read default and is not applied when
                // access fails.
                var sendClkFactor = candidate.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", attrAccessCode, 32L);
                if (attrAccessCode.IsOkay)
                {
                    this.ChangeSendClockFactor(sendClkFactor);
                }

                // The info message is suppressed when the engineering system state is
                // OpennessGeneratedConfiguration, so generated configurations produce no message
                // per assignment.
                if (candidate.HwcnBasicsFacade.EngineeringSystemState != EngineeringSystemStates.OpennessGeneratedConfiguration)
                {
                    CommonUtilities.CreateMessage(candidate, "CC_INFO_SEND_CLOCK_MODIFIED", null, candidate);
                }
            }

            return attrValueChanged;
        }

        /// <summary>
        /// Changes send clock factor of all io controller submodules in  of the specific iosystem.
        /// </summary>
        /// <param name="sendClockFactor">New send clock.</param>
        public void ChangeSendClockFactor(long sendClockFactor)
        {
            foreach (var ioControllerInterfaceSubmoduleCo in this.IOControllerInterfaces)
            {
                var ioControllerInterfaceSubmodule = ioControllerInterfaceSubmoduleCo.GetConfigObject();
                CommonUtilities.GetSupportedSendClockFactors12(ioControllerInterfaceSubmodule, out var supportedSendClockFactorsOffline);

                // A controller is skipped only when it is unsynchronized, its offline-supported
                // list lacks the factor and it has no decentral PDEV parametrization; every other
                // controller receives SetSendClockIosystem.
                if (!this.IsIOControllerSynchronized(ioControllerInterfaceSubmoduleCo) &&
                    !supportedSendClockFactorsOffline.Contains(sendClockFactor))
                {
                    var decentralizedParameterizedSlavesSupp = ioControllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute(
                        "PnPdevParametrizationDecentral",
                        new AttributeAccessCode(),
                        (uint)0) != 0;

                    if (!decentralizedParameterizedSlavesSupp)
                    {
                        continue;
                    }
                }

                // handling io interfaces in this domain
                var methoddata = ioControllerInterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
                methoddata.Name = "SetSendClockIosystem";
                methoddata.Arguments["SendClockFactor"] = sendClockFactor;
                // Each controller applies the factor through its own method handler; this loop
                // does not check whether the call was handled.
                ioControllerInterfaceSubmodule.BaseActions.CallMethod(methoddata);
            }
        }

        /// <summary>
        /// This method executes Cytato and SLC algorithm independing of the connections
        /// and its current execution state.
        /// This method is called by the diagnostics view to get the current
        /// calculation and to provide a uniform behavior for all objects in a domain i.e. the EoM.
        /// </summary>
        public long ExecuteCytatoAndSlcSequence(string exportPathForANP = "", byte filesToGen = 31)
        {
            // Passes null check data, so this overload never counts as a consistency check and
            // returns 0 at once for a clean domain.
            return this.ExecuteCytatoAndSlcSequence(null, exportPathForANP, filesToGen);
        }

        /// <summary>
        /// Provides the array of bytes representing the content of SDB 2008 block (first big part).
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule (ones head module) for which the SDB 2008 block is generated.</param>
        /// <returns>The array representing the SDB2008 block if found, null if any error occurs.</returns>
        public List<ICytatoOutputFrame> GetSDB2008FrameBlocks(IConfigBase interfaceSubmodule)
        {
            var sdbDataList = new List<ICytatoOutputFrame>();
            if (interfaceSubmodule != null)
            {
                // Results are keyed by the submodule name with container and station, so a lookup
                // only matches what the last run stored under that same name.
                var key = AttributeUtilities.GetSubmoduleNameWithContainerAndStation(interfaceSubmodule.CoreObject);
                // A missing key yields an empty list rather than null, unlike the per-port
                // accessors below, and a null submodule also gives the empty list.
                if (this.SlcAndCytatoResults.SDB2008FramesBlocks.ContainsKey(key))
                {
                    sdbDataList = this.SlcAndCytatoResults.SDB2008FramesBlocks[key];
                }
            }

            return sdbDataList;
        }

        /// <summary>
        /// Provides the array of arrays representing the content of SDB 2008 block (second big part).
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule (ones head module) for which the SDB 2008 block is generated.</param>
        /// <param name="portNumber">The port number.</param>
        /// <returns>The collection of arrays representing the SDB2008 block if found, null if any error occurs.</returns>
        public List<ICytatoOutputBeginEndAssignment> GetSDB2008BeginEndAssignmentBlocks(IConfigBase interfaceSubmodule, int portNumber)
        {
            List<ICytatoOutputBeginEndAssignment> sdbDataCollection = null;

            if (interfaceSubmodule == null)
            {
                return null;
            }

            var key = AttributeUtilities.GetSubmoduleNameWithContainerAndStation(interfaceSubmodule.CoreObject);

            // Both the submodule key and the port number must be present; otherwise null is
            // returned.
            if (this.SlcAndCytatoResults.SDB2008BeginEndAssigmentBlocks.ContainsKey(key))
            {
                // check if the second big part of interface submodule has values
                if (this.SlcAndCytatoResults.SDB2008BeginEndAssigmentBlocks[key].ContainsKey(portNumber))
                {
                    sdbDataCollection = this.SlcAndCytatoResults.SDB2008BeginEndAssigmentBlocks[key][portNumber];
                }
            }

            return sdbDataCollection;
        }

        /// <summary>
        /// Provides the array of arrays representing the content of SDB 2008 block (third big part).
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule (ones head module) for which the SDB 2008 block is generated.</param>
        /// <param name="portNumber">The port number.</param>
        /// <returns>The collection of arrays representing the SDB2008 block if found, null if any error occurs.</returns>
        public List<ICytatoOutputPhaseAssignment> GetSDB2008PhaseAssignmentBlocks(IConfigBase interfaceSubmodule, int portNumber)
        {
            List<ICytatoOutputPhaseAssignment> sdbDataCollection = null;

            if (interfaceSubmodule == null)
            {
                return null;
            }

            var key = AttributeUtilities.GetSubmoduleNameWithContainerAndStation(interfaceSubmodule.CoreObject);

            // Same two-level lookup as the begin-end blocks, reading the phase assignments.
            if (this.SlcAndCytatoResults.SDB2008PhaseAssigmentBlocks.ContainsKey(key))
            {
                // check if the third big part of interface submodule has values
                if (this.SlcAndCytatoResults.SDB2008PhaseAssigmentBlocks[key].ContainsKey(portNumber))
                {
                    sdbDataCollection = this.SlcAndCytatoResults.SDB2008PhaseAssigmentBlocks[key][portNumber];
                }
            }

            return sdbDataCollection;
        }

        public int GetSDB2008MaxLineRxDelays(IConfigBase interfaceSubmodule, int portNumber)
        {
            if (interfaceSubmodule != null)
            {
                var key = AttributeUtilities.GetSubmoduleNameWithContainerAndStation(interfaceSubmodule.CoreObject);
                // Returns 0 when the submodule is null or its key or port is missing, so 0 cannot
                // be told apart from a stored delay of 0.
                if (this.SlcAndCytatoResults.SDB2008MaxLineRxDelays.ContainsKey(key))
                {
                    if (this.SlcAndCytatoResults.SDB2008MaxLineRxDelays[key].ContainsKey(portNumber))
                    {
                        return this.SlcAndCytatoResults.SDB2008MaxLineRxDelays[key][portNumber];
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Provides the bandwidths for each available phases of controller io submodule.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">Controller interface submodule for which the bandwidths are provided.</param>
        /// <returns>List of bandwidths for phases if found, null if not.</returns>
        public List<ICytatoOutputBandwidthsForPhases> GetBandwidthsForPhases(IConfigBase controllerInterfaceSubmodule)
        {
            List<ICytatoOutputBandwidthsForPhases> bandwidthsForPhases = null;

            if (controllerInterfaceSubmodule != null)
            {
                var key = AttributeUtilities.GetSubmoduleNameWithContainerAndStation(controllerInterfaceSubmodule.CoreObject);
                // Null when the controller is null or no bandwidths were stored for it.
                if (this.SlcAndCytatoResults.BandwidthsForPhases.ContainsKey(key))
                {
                    bandwidthsForPhases = this.SlcAndCytatoResults.BandwidthsForPhases[key];
                }
            }

            return bandwidthsForPhases;
        }

        public bool IsIrtTopPort(IConfigObject interfaceSubmodule, int portNo)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // IRT-top ports are keyed by the hash of the object id, not by the name key the SDB
            // accessors use; an entry stored as null counts as no IRT-top port.
            if (this.SlcAndCytatoResults.AllIrtTopPorts.TryGetValue(interfaceSubmodule.ConfigObject.CoreObject.Id.GetHashCode(), out var setIrtTopCfgPortId))
            {
                if (setIrtTopCfgPortId == null)
                {
                    return false;
                }

                // Ports are matched by number only, so a port set of {1, 2} answers true for 2 and
                // false for 3.
                return setIrtTopCfgPortId.Any(port => port.Nr == portNo);
            }

            return false;
        }

        public bool IsPortUsingShortPreamble(ICoreObject interfaceSubmodule, int portNo)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            if (this.SlcAndCytatoResults.AllIrtTopPorts.TryGetValue(interfaceSubmodule.Id.GetHashCode(), out var setIrtTopEport))
            {
                if (setIrtTopEport == null)
                {
                    return false;
                }

                // Reads the short-preamble flag of the port with this number from the same id-hash
                // keyed port sets as IsIrtTopPort.
                return setIrtTopEport.FirstOrDefault(port => port.Nr == portNo).UsingShortPreamble;
            }

            return false;
        }
        #endregion ***public methods***

        #region ***protected methods***

        //#### ACF lifetime management methods ####

        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException(nameof(mgr));
            }

            // The base call must run first so that AcfManager is available for the DLC load and
            // the registrations below.
            base.InitAcf(mgr);
            // The business-logic service factory is kept for the isochron check in
            // GenericMethodConsistencyCheckIecpl.
            this.m_BLFactoryService = this.AcfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;

            var actions = this.AcfManager.ConfigObject.BaseActions;
            if (actions != null)
            {
                actions.CreateInit += this.CreateInit;
                actions.RegisterForEditAction(AcfSyncDomain.s_EditModes, this.EditInit);
                // The two EoM read modes get their own handler, so attribute read requests for the
                // domain go through OnEomEdit and not through EditInit.
                actions.RegisterForEditAction(new[] { "AllReadableEomAttributes", "SelectedReadableEomAttributes" }, this.EditInitEom);
            }

            // Attributes are registered before actions; InitActions then hooks link changes and
            // the fast-forwarding attribute change.
            this.InitAttributes();
            this.InitActions();
        }

        public override void PrepareRemove()
        {
            var actions = this.AcfManager.ConfigObject.BaseActions;
            if (actions != null)
            {
                // Unregisters exactly what InitAcf registered, before CloseActions and the base
                // class remove the rest.
                actions.CreateInit -= this.CreateInit;
                actions.UnregisterForEditAction(AcfSyncDomain.s_EditModes, this.EditInit);
                actions.UnregisterForEditAction(new[] { "AllReadableEomAttributes", "SelectedReadableEomAttributes" }, this.EditInitEom);
            }

            this.CloseActions();
            base.PrepareRemove();
        }

        protected override void CheckConsistency(ICheckConsistencyMethodData checkData)
        {
            if (checkData == null)
            {
                throw new ArgumentNullException(nameof(checkData));
            }

            // m_CompileStation must be set before the Cytato sequence, because
            // IsCytatoAndSlcSequenceRequired reads the compiled controllers from it.
            this.m_CompileStation = checkData.Arguments["CompileScope"] as ICoreObject;

            // check cache for 'cached consistency check'
            var builder = new StringBuilder();
            // The cache key is this ACF's full type name followed by the domain object id, so each
            // domain has its own entry in the working-context cache.
            builder.Append(AcfSyncDomain.s_AcfFullName).Append(checkData.ConfigObject.CoreObject.Id.ToString());

            var value = false;
            var cacheKey = builder.ToString();
            // The value itself is not used; only the access code decides whether the check already
            // ran.
            var cacheStatus = checkData.ConfigObject.HwcnBasicsFacade.CacheService.LoadData<bool>(
                    ObjectId.Null,
                    CacheScope.WorkingContext,
                    cacheKey,
                    out value);

            // There was already a consistency check for the same object and the owning master and the
            // cache was still in use. In this case we don't have to execute the consistency check again.
            if (cacheStatus == CacheAccessCode.CacheEntryExists)
            {
                return;
            }

            try
            {
                base.CheckConsistency(checkData);
                // The Cytato/SLC results must exist before the checks that follow, since those
                // checks read them.
                this.ExecuteCytatoAndSlcSequence(checkData);
                SyncDomainConsistencyChecker.CheckConsistencyAfterCytatoSlc1(this, checkData);
                SyncDomainConsistencyChecker.CheckConsistencyAfterCytatoSlc2(this, checkData);
                SyncDomainConsistencyChecker.CheckIfFastForwardingPermitted(this, checkData);
                // The sync line depth is checked twice, once from the primary and once from the
                // secondary master, each with a fresh checker; either master may be null.
                SyncDomainConsistencyChecker.CheckIrtSyncLineDepth(this.GetSyncMasterCore(), this.SynchronizedParticipantsCore, checkData, new IrtSyncLineDepthChecker(), PnIrtSyncRole.SyncMasterPrimary);
                SyncDomainConsistencyChecker.CheckIrtSyncLineDepth(this.SecondarySyncMasterCore, this.SynchronizedParticipantsCore, checkData, new IrtSyncLineDepthChecker(), PnIrtSyncRole.SyncMasterSecondary);
            }
            finally
            {
                // The cache is read again after the checks, and true is saved only when the entry
                // was reset or the cache is empty, so the entry is also written when a check
                // throws.
                cacheStatus = checkData.ConfigObject.HwcnBasicsFacade.CacheService.LoadData<bool>(
                    ObjectId.Null,
                    CacheScope.WorkingContext,
                    cacheKey,
                    out value);

                // write cache for 'cached consistency check'
                if (cacheStatus == CacheAccessCode.CacheEntryRemovedToReset ||
                    cacheStatus == CacheAccessCode.CacheIsEmpty)
                {
                    checkData.ConfigObject.HwcnBasicsFacade.CacheService.SaveData(
                        ObjectId.Null,
                        CacheScope.WorkingContext,
                        cacheKey,
                        true);
                }
            }
        }

        //#### verify methods ####
        private bool IsCytatoAndSlcSequenceRequired()
        {
            // The first controller that answers SkipCytatoAndSlcSequence with true ends the
            // search with false, even if a later controller would need IRT.
            var nodes = this.GetAllCompiledControllerInterfaces();
            var attributeAccessCode = new AttributeAccessCode();

            foreach (var ioController in nodes)
            {
                var controller = ioController.ConfigObject.CoreObject.GetIOController();

                var methodData = ioController.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "SkipCytatoAndSlcSequence";
                if (ioController.ConfigObject.BaseActions.CallMethod(methodData) && (bool)methodData.ReturnValue)
                {
                    return false;
                }

                // The controller's own frame class is checked first; IRTflex or IRTtop on the
                // controller means the sequence is required, and a missing attribute reads as RT.
                var frameClass = (PnIoFrameClass)controller.GetConfigObject().AttributeAccess.GetAnyAttribute("PnIoFrameClass", attributeAccessCode, (long)PnIoFrameClass.RT);
                if (frameClass is PnIoFrameClass.IRTflex or PnIoFrameClass.IRTtop)
                {
                    return true;
                }

                foreach (var device in controller.GetIoDevicesOfIoController())
                {
                    frameClass = (PnIoFrameClass)device.GetConfigObject().AttributeAccess.GetAnyAttribute("PnIoFrameClass", attributeAccessCode, (long)PnIoFrameClass.RT);
                    // For devices any frame class at or below IRTtop in the enum order counts, and
                    // a device without the attribute reads as RT.
                    if (frameClass <= PnIoFrameClass.IRTtop)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            // Four upload or import attributes are set through typed helpers and reported as
            // handled; every other name returns false so the caller handles it.
            switch (attributeName)
            {
                case "PnIsDefaultDomain":
                    this.AddPnIsDefaultDomainAttribute(attributeValue);
                    return true;
                case "PnResSyncCyclicRatio":
                    this.SetPnResSyncCyclicRatio(attributeValue);
                    return true;
                case "PnIrtSyncDomainExpertMode":
                    this.SetPnIrtSyncDomainExpertMode(attributeValue);
                    return true;
                case "PnIrtBandwidthLevel":
                    this.SetPnIrtBandwidthLevel(attributeValue);
                    return true;
            }

            return false;
        }

        private List<IConfigObject> GetAllCompiledControllerInterfaces()
        {
            // collect all io controller interfaces of the compiled station
            var nodes = new List<IConfigObject>();

            // Uses the station stored by the last CheckConsistency call, also when the sequence
            // runs outside a check; it returns an empty list when that station has no config
            // object.
            var configObject = this.m_CompileStation.GetConfigObject();
            if (configObject == null)
            {
                return nodes;
            }

            // Walks the logical elements of the station's device.
            foreach (ICoreObject compiledTarget in configObject.ConfigObject.CoreObject.GetLinkedObjects(Model.DeviceData.LogicalElements))
            {
                // Only interface submodules that carry an IO controller are kept.
                if (DeviceItemType.IsInterfaceSubmodule(compiledTarget) == false || compiledTarget.GetIOController() == null)
                {
                    continue;
                }

                nodes.Add(compiledTarget.GetConfigObject());
            }

            return nodes;
        }

        /// <summary>
        /// This method is called, when the openness requests the readable attributes of the sync domain.
        /// </summary>
        private void EditInitEom(object sender, ActionInitEventArgs e)
        {
            e.ActionManager.RegisterForStep((int)EditStepId.ExplicitExecution, this.OnEomEdit);
        }

        /// <summary>
        /// The method examines the openness request to obtain all requested attributes.
        /// These are added to the Openness cache with their corresponding adapter names.
        /// </summary>
        /// <param name="stepno">>The actual step id.</param>
        /// <param name="data">The actual action data</param>
        private void OnEomEdit(int stepno, IActionData data)
        {
            if (!(data is IPrioEditActionData actionData))
            {
                return;
            }

            // loops through all prio items -> each PPP attribute has its own prio item
            var editActionDataItems = actionData.GetItems(data.CurrentObject, ActionObjectRoles.Main);
            foreach (IActionDataPrioEditItem editActionItem in editActionDataItems)
            {
                var prioItem = editActionItem;

                // if all readable attributes shall be returned.
                // This shall return only the read-only attributes but not the LLDP related readable attributes. For those in LLDP mode the
                // lldp EoM code would take care of returning inside these sub-readable attributes
                switch (actionData.EditMode)
                {
                    case "AllReadableEomAttributes":
                        this.AddSelectedPropertyAdapters(data.CurrentObject, prioItem, false);
                        break;
                    case "SelectedReadableEomAttributes":
                        var val = data.CustomArguments["FindAll"];
                        // FindAll must be a boxed true; any other value, including null, falls
                        // back to the selected adapters.
                        if (val != null && val is bool && (bool)val)
                        {
                            this.AddAllRequestedPropertyAdapters(data.CurrentObject, prioItem);
                        }
                        else
                        {
                            // In selected mode an empty request adds nothing, because the
                            // filtering in AddSelectedPropertyAdapters leaves an empty list.
                            this.AddSelectedPropertyAdapters(data.CurrentObject, prioItem, true);
                        }

                        break;
                }
            }
        }

        private bool AddAllRequestedPropertyAdapters(IConfigBase currentObject, IActionDataPrioEditItem prioItem)
        {
            var factory = new SyncDomainEomPropertyAdapterFactory(currentObject);
            var allPossiblePropertyAdapterNames = factory.GetAllPropertyAdapterNamesForPriority();
            var propertyAdapterNames = prioItem.AdapterNames;

            // only valid property adapter names are added
            var returnValue = true;
            // Names the factory does not offer for priority are skipped silently.
            foreach (var adapterName in propertyAdapterNames)
            {
                if (!allPossiblePropertyAdapterNames.Contains(adapterName))
                {
                    continue;
                }

                var newEomAdapter = factory.GetPropertyAdapter(adapterName);

                // add to edit mode
                if (!this.OpennessUtilities.AddPropertyAdapterForPriority(prioItem, newEomAdapter))
                {
                    // One failed registration makes the result false, but the remaining adapters
                    // are still added; callers in OnEomEdit ignore the result.
                    returnValue = false;
                }
            }

            return returnValue;
        }

        private bool AddSelectedPropertyAdapters(IConfigBase currentObject, IActionDataPrioEditItem prioItem, bool isSelectedProperty)
        {
            var returnValue = true;

            var propertyAdapterNames = prioItem.AdapterNames;

            // add property adapters to the edit mode (EomAttribute)
            var factory = new SyncDomainEomPropertyAdapterFactory(currentObject);

            // check if property adapter names are valid, else add all property adapters (edit mode: if nothing is selected)
            if (propertyAdapterNames.Count == 0 && !isSelectedProperty)
            {
                // With nothing requested in AllReadableEomAttributes mode every adapter name is
                // used; when names are given, only those the factory knows are kept.
                propertyAdapterNames = factory.GetAllPropertyAdapterNames();
            }
            else
            {
                // select only the relevant adapter names
                IList<string> existingAdapterNames = new List<string>();
                var allPossiblePropertyAdapterNames = factory.GetAllPropertyAdapterNames();
                foreach (var adapterName in propertyAdapterNames)
                {
                    if (allPossiblePropertyAdapterNames.Contains(adapterName))
                    {
                        existingAdapterNames.Add(adapterName);
                    }
                }

                propertyAdapterNames = existingAdapterNames;
            }

            foreach (var adapterName in propertyAdapterNames)
            {
                // Each name gets a fresh adapter from the factory built for the current object.
                var newEomAdapter = factory.GetPropertyAdapter(adapterName);

                // add to edit mode
                if (!this.OpennessUtilities.AddPropertyAdapterForPriority(prioItem, newEomAdapter))
                {
                    returnValue = false;
                }
            }

            return returnValue;
        }

        private void CreateInit(object sender, ActionInitEventArgs eventArgs)
        {
            eventArgs.ActionManager.RegisterForStep(
                (int)EditStepId.ExplicitExecution,
                this.CreateMain);
        }

        /// <summary>
        /// Handles initializing the Sync Domain acf.
        /// </summary>
        /// <param name="data">The data used to initialize the acf.</param>
        private void CreateMain(int sequenceNumber, IActionData data)
        {
            // Persistent domain attributes with their defaults: an empty UUID string, the reserved
            // ratio 30, MRPD diagnosis, expert mode and fast forwarding off, and bandwidth level
            // 0.
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute("PnSyncDomainUuid", null, string.Empty, false, true);
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute(
                "PnResSyncCyclicRatio",
                null,
                AcfSyncDomain.m_ResSyncCyclicRatioDefault,
                false,
                true);

            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute("PnIrtMrpdDiagnosis", "PnIrtMrpdDiagnosis", false, false, true);
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute("PnIrtSyncDomainExpertMode", "PnIrtSyncDomainExpertMode", false, false, true);
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute("PnIrtSyncDomainFFW", "PnIrtSyncDomainFFW", false, false, true);
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute("PnIrtBandwidthLevel", null, (byte)0, false, true);
        }

        /// <summary>
        /// The typed attributes are computed by their getters on every read. Reading PnIsoTcaValid
        /// can therefore start a Cytato/SLC run.
        /// </summary>
        private void InitAttributes()
        {
            // init dynamic and calculated attributes
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute<long>(
                "PnResSyncCyclicBandwidth",
                this.GetPnRtResCyclicBandwidth,
                null);

            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute<int>(
                "PnMaxIoCyclicBandwidth",
                this.GetPnMaxIoCyclicBandwidth,
                null);

            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute<byte>(
                "PnSyncDomainConfiguration",
                this.GetPnSyncDomainConfiguration,
                null);

            // PnSLCCounter is a stored counter in the secondary data set, not a computed one;
            // ExecuteCytatoAndSlcSequence increments it and returns it after a failed second
            // Cytato pass.
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute(
                "PnSLCCounter",
                "PnSLCCounter",
                0L,
                false,
                "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");

            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute<bool>("PnContainsSynchronizedItems", this.GetPnContainsSynchronizedItems, null);
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute<int>("PnCytatoMinFrameLength", this.GetPnCytatoMinFrameLength, null);
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute<int>("PnIoSendClockFactor", this.GetPnIoSendClockFactor, null);
            this.AcfManager.ConfigObject.ConfigObject.AttributeAccess.AddAnyAttribute<long>("PnIsoTcaValid", this.GetPnIsoTcaValid, null);
        }

        private void InitActions()
        {
            // Exposes the isochron check as a named method that other objects call through
            // BaseActions with ConsistencyCheckData in the arguments.
            this.AcfManager.ConfigObject.ConfigObject.BaseActions.RegisterMethod("ConsistencyCheckIecpl", this.GenericMethodConsistencyCheckIecpl);
            // Link creation and deletion re-evaluate whether expert mode and fast forwarding can
            // stay on; see OnSyncDomainLinksChanged.
            this.ConfigObject.Events.LinkCreated += this.OnSyncDomainLinksChanged;
            this.ConfigObject.Events.LinkDeleted += this.OnSyncDomainLinksChanged;
            this.ConfigObject.Events.RegisterAttributeChanged("PnIrtSyncDomainFFW", this.OnPnIrtSyncDomainFFWAttributeChanged);
        }

        private void CloseActions()
        {
            this.AcfManager.ConfigObject.ConfigObject.BaseActions.UnregisterMethod("ConsistencyCheckIecpl");
            this.ConfigObject.Events.LinkCreated -= this.OnSyncDomainLinksChanged;
            this.ConfigObject.Events.LinkDeleted -= this.OnSyncDomainLinksChanged;
            this.ConfigObject.Events.UnregisterAttributeChanged("PnIrtSyncDomainFFW", this.OnPnIrtSyncDomainFFWAttributeChanged);
        }
        //#### acf property edit methods ####
        internal void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            if (!(eventArgs.ActionData is IEditActionData editData))
            {
                return;
            }

            // Property pages get the full dialog at explicit execution; SelectedProperties only
            // gets the three bandwidth adapters, prepared at the ChangeSource step; other modes
            // register nothing.
            if (editData.EditMode == "PropertyPage" || editData.EditMode == "EmbeddedPropertyPage")
            {
                eventArgs.ActionManager.RegisterForStep(
                    (int)EditStepId.ExplicitExecution,
                    this.EditMain);
            }
            else if (editData.EditMode == "SelectedProperties")
            {
                eventArgs.ActionManager.RegisterForStep(
                    (int)EditStepId.ChangeSource,
                    this.EditPrepare);
            }
        }

        private void EditPrepare(int sequenceNumber, IActionData data)
        {
            var editData = data as IEditActionData;
            if (editData == null)
            {
                return;
            }

            if (editData.EditMode == "SelectedProperties")
            {
                var item =
                    editData.GetFirstItem(this.ConfigObject, ActionObjectRoles.Main)
                    as IActionDataEditItem;
                IPropertyAdapter adapter = null;

                // Read-only when the domain object itself is read-only or the caller passes
                // ReadOnly=true; a missing or non-bool argument counts as false.
                var isReadOnly = this.ConfigObject.CoreObject.IsReadOnly ||
                                 (editData.CustomArguments["ReadOnly"] as bool?).GetValueOrDefault();

                // The controller is built without a working-context provider, since only adapters
                // are created here and no dialog is shown.
                var dialogController = new NetDialogControllerSyncDomain(this, null, isReadOnly);
                dialogController.AssignControlIds();

                // Names other than the three bandwidth text boxes get no adapter.
                foreach (var adapterName in item.AdapterNames)
                {
                    adapter = null;
                    switch (adapterName)
                    {
                        case "CalcBandwidthForCyclicTextBox":
                            adapter = dialogController.CreateAdapterCalcBandwidthForCyclicTextBox();
                            break;
                        case "CalculatedPartIrtTextBox":
                            adapter = dialogController.CreateAdapterCalculatedPartIrtTextBox();
                            break;
                        case "CalculatedPartRtTextBox":
                            adapter = dialogController.CreateAdapterCalculatedPartRtTextBox();
                            break;
                    }

                    if (adapter != null)
                    {
                        item.TryAddPropertyAdapter(adapter);
                    }
                }
            }
        }

        private void EditMain(int sequenceNumber, IActionData data)
        {
            var editData = data as IEditActionData;
            if (editData == null)
            {
                return;
            }

            // Deleted or deleting domains are not edited and the request stays unhandled.
            if (this.ConfigObject.CoreObject.IsDeleted || this.ConfigObject.CoreObject.IsDeleting)
            {
                return;
            }

            // Marked handled before the remaining checks, so a missing provider or container still
            // ends the edit here without passing it on.
            editData.Handled = true;

            var workingContextProvider = editData.CustomArguments["WorkingContextProvider"] as IServiceProvider;
            if (workingContextProvider == null)
            {
                return;
            }

            var isReadOnly = this.ConfigObject.CoreObject.IsReadOnly ||
                             (editData.CustomArguments["ReadOnly"] as bool?).GetValueOrDefault();

            // create dialog controller
            var dialogController = new NetDialogControllerSyncDomain(this, workingContextProvider, isReadOnly);

            // get property container
            var container = editData.PropertyContainer as ConfigPropertyContainer;
            if (container == null)
            {
                return;
            }

            // The builder adds the domain's nodes to the parameter UI; it is created even when it
            // ends up unused.
            var pvcBuilder = new SyncDomainPvcXmlBuilder(this);

            // check whether the view Model is finished
            if (container.ParameterUI != null)
            {
                // The target id prefix uses the domain's number, so nodes and dialog are created
                // only once per view model.
                var number = DomainManagementUtility.GetNumberOfDomain(this.ConfigObject, this.DomainName);
                var preFixText = "secSync_" + number;
                if (!container.ParameterUITargets.ContainsKey(preFixText + ".SyncDomainIoSystemsContainerTargetId"))
                {
                    // add view model attributes
                    pvcBuilder.CreateDomainNodes(container.ParameterUI);

                    // create dialog
                    dialogController.Initialize(editData);
                }
            }
            else
            {
                // trigger a master to generate a view model
                // fail savely, when no network found
                var masterNetwork =
                this.ConfigObject.LinkAccess.GetLinkedObject((int)Model.DomainData.Subnet) as IConfigBase;
                // Without a view model the edit is forwarded to the linked subnet, which builds
                // it; with no linked subnet nothing happens.
                if (masterNetwork != null)
                {
                    // notify the master to refresh the view model
                    var masterActions = masterNetwork.HwcnBasicsFacade.CreateEditActionManager();
                    // The same edit data is reused, with the subnet added as an item, so the
                    // subnet's handlers see the original arguments.
                    editData.AddItemToEdit(masterNetwork);
                    masterActions.Execute(editData);
                }
            }
        }
        //#### view model notification methods ####
        private long GetPnRtResCyclicBandwidth(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, long defaultValue)
        {
            // Integer arithmetic: 500000 × 30 / 100 gives 150000, and the multiplication comes
            // first so small ratios are not lost to truncation.
            return this.MaxBandwidthForCyclic * this.ReservedIrtBandwidthRatio / 100;
        }

        private int GetPnMaxIoCyclicBandwidth(
            IInternalAttributeAccess configAttributes,
            IAttributeProperties properties,
            AttributeAccessCode accessCode,
            int defaultValue)
        {
            // Convert.ToInt32 throws OverflowException if the long bandwidth exceeds int.MaxValue.
            return Convert.ToInt32(CommonUtilities.GetMaxIoCyclicBandwidth(this.SendClockFactor, this.ConfigObject));
        }

        private int GetPnIoSendClockFactor(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, int defaultValue)
        {
            return this.SendClockFactor;
        }

        private long GetPnIsoTcaValid(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, long defaultValue)
        {
            // Execute calculations for IRTtop cytato of this domain, because restorations of scf in other domain could set
            // last part of the cytato calculation in state that is check for cc about ISO TCA leads to false results.
            const byte ToBeBuild = 31;
            this.ExecuteCytatoAndSlcSequence(string.Empty, ToBeBuild);
            // Returns the IRT part of the last completed run; when the domain is clean the run
            // above does nothing and the stored value is returned as it is.
            return this.SlcAndCytatoResults.CalculatedPartIrt;
        }

        private byte GetPnSyncDomainConfiguration(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, byte defaultValue)
        {
            // Bit flags: IRTflexEnabled and IRTtopEnabled can both be set, and 0 means neither
            // kind of device is present.
            byte config = 0;
            if (this.HasDevicesUsingIrtFlex)
            {
                config |= Convert.ToByte((byte)PnSyncDomainConfiguration.IRTflexEnabled);
            }

            if (this.HasDevicesUsingIrtTop)
            {
                // IRT-top is not gated by the IRTflex debug setting, so the IRTtop bit can be set
                // while the IRTflex bit is not.
                config |= Convert.ToByte((byte)PnSyncDomainConfiguration.IRTtopEnabled);
            }

            return config;
        }

        private bool GetPnContainsSynchronizedItems(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, bool defaultValue)
        {
            return this.SomeParticipantsSynchronized;
        }

        private int GetPnCytatoMinFrameLength(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, int defaultvalue)
        {
            return 40;
        }

        private void OnPnIrtSyncDomainFFWAttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            // Changing FFW attribute could affect physical length of PN-Frames so we have to trigger SLC counter
            // in order that physical length of all PN-Frames in IRT-Top subnets is corrected.
            AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(this.ConfigObject);

            // FFW changes the data of the switch, which in its turn changes parameters of the device
            const byte ToBeBuild = 31;
            // Outside a consistency check the run happens only if the domain is dirty, as this
            // call passes no check data.
            this.ExecuteCytatoAndSlcSequence(string.Empty, ToBeBuild);
        }
        #endregion ***protected methods***

        #region private methods

        /// <summary>
        /// Generic maximum over an attribute with two fallbacks: defaultValueCollectionEmpty for a
        /// null or empty collection, and defaultValue when the maximum stays at default(T).
        /// </summary>
        private static T FindMaxAttribute<T>(IEnumerable<IConfigObject> objectCollection, string attributeName, T defaultValue, T defaultValueCollectionEmpty)
            where T : IComparable<T>
        {
            if (objectCollection == null || !objectCollection.Any())
            {
                return defaultValueCollectionEmpty;
            }

            var isMinYellowTime = attributeName == "PnIrtMinYellowTime";
            var maxValue = default(T);
            var attrAccessCode = new AttributeAccessCode();

            foreach (var configObject in objectCollection)
            {
                T currentValue;
                // Only for PnIrtMinYellowTime do controller interfaces read the separate
                // PnIrtMinYellowTimeIOC attribute; all other objects and attributes use the given
                // name.
                if (isMinYellowTime && CommonUtilities.IsProfinetControllerInterfaceSubmodule(configObject.ConfigObject))
                {
                    // io controllers provide their own minimal yellow time
                    currentValue = configObject.AttributeAccess.GetAnyAttribute<T>("PnIrtMinYellowTimeIOC", attrAccessCode, defaultValue);
                }
                else
                {
                    currentValue = configObject.AttributeAccess.GetAnyAttribute<T>(attributeName, attrAccessCode, defaultValue);
                }

                // Only a value read with an okay access code and larger than the current maximum
                // replaces it; the maximum starts at default(T), and the same access code object
                // is used for every read.
                if (attrAccessCode.IsOkay && currentValue.CompareTo(maxValue) > 0)
                {
                    maxValue = currentValue;
                }
            }

            // A maximum still equal to default(T) means nothing usable was found: for
            // MaxMinYellowTime, participants that all read 0 give 9600.
            return !Equals(maxValue, default(T)) ? maxValue : defaultValue;
        }

        private static void GenerateTemporaryPnPlannerFrameIds(IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames)
        {
            // generate initial FrameIds in the following ranges
            const int MinimumIRTFrameId = 0x700;
            const int MinimumRTFrameId = 0x8000;

            // calculate minimum frame Ids
            var irtFrameId = MinimumIRTFrameId;
            var rtFrameId = MinimumRTFrameId;

            // Numbering runs across all controllers in dictionary order, each frame taking two
            // consecutive IDs from its range.
            foreach (var pnFramesEnumeration in allPnFrames.Values)
            {
                var pnFrames = (List<IPnFrameData>)pnFramesEnumeration;
                foreach (var pnFrameData in pnFrames)
                {
                    // set sample frame IDs for PN-Planner input file
                    if (pnFrameData.FrameClass == (long)PnIoFrameClass.IRTtop)
                    {
                        // Two IRT-top frames get 0x700/0x701 and 0x702/0x703 and have their
                        // multiplier doubled; RT frames count up from 0x8000 the same way.
                        pnFrameData.FrameID = irtFrameId++;
                        pnFrameData.RedundantFrameID = irtFrameId++;

                        // prepare RedundantFrameId for Red-Scenario (2 parallel frames)
                        pnFrameData.FrameMultiplier *= 2;
                    }
                    else
                    {
                        pnFrameData.FrameID = rtFrameId++;
                        pnFrameData.RedundantFrameID = rtFrameId++;
                    }
                }
            }
        }

        /// <summary>
        /// This runs only when the PN-Planner debug setting is on, and it uses its own helper and
        /// defaults. It writes the planner input file but leaves the dirty flag and the Cytato
        /// results unchanged. The caller ignores the return value.
        /// </summary>
        private long ExecutePnPlanner(IMethodData checkData)
        {
            if (this.m_PnPlannerHelper == null)
            {
                // Created on first use and kept, separate from the Cytato helper, so planner
                // settings never change the Cytato scheduler.
                this.m_PnPlannerHelper = new PnPlannerHelper(this);
            }

            var consistenyCheckStepInProgress = checkData != null;

            var domainDirtyFlag = this.AcfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;
            // Outside a consistency check a clean domain skips the planner; this read does not
            // change the flag.
            var domainDirty = domainDirtyFlag.IsDomainDirty(this.ConfigObject.CoreObject.Id.GetHashCode());

            if (!consistenyCheckStepInProgress && !domainDirty)
            {
                return 0;
            }

            // Adding frames from all IRT-Top subnets of this sync domain to the helper
            var controllerSubmodules = this.AllControllerSubmodulesInDomain;

            var allPnFrames = this.CreateFrames(checkData, controllerSubmodules);

            // before running PN-Planner allocate some sample FrameIDs in order to create PN-Planner InputFile
            AcfSyncDomain.GenerateTemporaryPnPlannerFrameIds(allPnFrames);

            // set the default scheduler values for the PN-Planner
            this.m_PnPlannerHelper.StartTime = 5000;
            // The planner helper gets the same defaults that SetCytatoSchedulerDefaultValues gives
            // the Cytato helper, on its own object.
            this.m_PnPlannerHelper.FramePreamble = 0x08;
            this.m_PnPlannerHelper.StartupMode = "Legacy";
            this.m_PnPlannerHelper.FastForwarding = false;

            // Security Class 2 and 3 engineering:
            //  if the feature set is disabled, no security data must be added
            if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3-Engineering") &&
                FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3"))
            {
                // When only the base security feature is on, the plain security data length is
                // added; with the engineering feature on, the activated variant is added instead;
                // the last argument is true here and false in the Cytato sequence.
                SecurityClass23Helper.AddSecurityDataLength(allPnFrames, this.AllControllerSubmodulesInDomain, true);
            }

            // Security Class 2: Add SecurityDataLength based on applicationRelation in controllerSubmodules
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3-Engineering"))
            {
                SecurityClass23Helper.AddSecurityDataLengthSecurityActivated(allPnFrames, this.AllControllerSubmodulesInDomain, true);
            }

            // calculate the IRT-Top islands of the sync domain
            var resultType = this.m_PnPlannerHelper.CreatetopIsland(out var largestIslands, allPnFrames);
            // If no island could be formed, no input file is written and 0 is returned.
            if (resultType.ResultType != PnPlannerConstants.PnPlannerResultType.Successful)
            {
                return 0;
            }

            // create PN-Planner Input
            var pnPlannerInputWriter = new PnPlannerInputWriter(this);
            // The writer receives only the largest islands, so frames outside them do not reach
            // the input file.
            pnPlannerInputWriter.CreatePnPlannerInput(largestIslands);
            return 1;
        }

        /// <summary>
        /// Order matters throughout this sequence. The PN-Planner runs before the dirty check and
        /// never resets the dirty flag, so the Cytato run below still sees the domain as dirty.
        /// Outside a consistency check, a clean domain returns 0 at once. Every later exit resets
        /// the dirty flag except the one taken when no frames are left after the TSN controllers
        /// are removed.
        /// </summary>
        private long ExecuteCytatoAndSlcSequence(ICheckConsistencyMethodData checkData, string exportPathForANP = "", byte filesToGenerate = 31)
        {
            // run the PN-Planner if it is enabled in the debug settings
            if (NetworkDebugSettings.IsPnPlannerEnabled(this.ConfigObject.CoreObject))
            {
                this.ExecutePnPlanner(checkData);
            }

            var consistenyCheckStepInProgress = checkData != null;

            // The dirty state is kept per domain in the DLC under the hash of the object id; a
            // consistency check runs the sequence even for a clean domain.
            var domainDirtyFlag = this.AcfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;
            var domainDirty = domainDirtyFlag.IsDomainDirty(this.ConfigObject.CoreObject.Id.GetHashCode());

            if (!consistenyCheckStepInProgress && !domainDirty)
            {
                return 0;
            }

            var controllerSubmodules = this.AllControllerSubmodulesInDomain;
            // TSN controllers are looked up before frames are built, because they may be removed
            // from both the controller list and the frame dictionary below.
            var tsnIoControllerInterfaceObjects = this.GetAllTsnControllerInterfaces();
            // CreateFrames also merges frame lengths into the check data during a consistency
            // check.
            var allPnFrames = this.CreateFrames(checkData, controllerSubmodules);

            // removes these controller from further calculation
            if (!this.IsCytatoAndSlcSequenceRequired())
            {
                // When no compiled controller needs IRT, TSN controllers first get their reduction
                // ratios and send clock factors from their own frames and are then dropped from
                // the Cytato input.
                this.SetPossibleReductionRatiosForTSNIOC(allPnFrames, tsnIoControllerInterfaceObjects);
                this.SetPossibleSendClockFactorsForTSNIOC(tsnIoControllerInterfaceObjects);

                foreach (IConfigBase tsnControllerInterface in tsnIoControllerInterfaceObjects)
                {
                    // Removal from both collections keeps the later SLC passes from calling these
                    // controllers.
                    controllerSubmodules.Remove(tsnControllerInterface);
                    if (allPnFrames.ContainsKey(tsnControllerInterface))
                    {
                        allPnFrames.Remove(tsnControllerInterface);
                    }
                }

                if (allPnFrames.Count == 0)
                {
                    return 0;
                }
            }

            // initialize Cytato scheduler with user default values
            this.SetCytatoSchedulerDefaultValues();

            // Security Class 2 and 3 engineering:
            //  if the feature set is disabled, no security data must be added
            if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3-Engineering") &&
                FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3"))
            {
                // SetCytatoSchedulerDefaultValues has just cleared the bandwidths per phase and
                // reset start time, preamble, startup mode and fast forwarding, so nothing from a
                // previous run leaks in.
                SecurityClass23Helper.AddSecurityDataLength(allPnFrames, this.AllControllerSubmodulesInDomain, false);
            }

            // Security Class 2: Add SecurityDataLength based on applicationRelation in controllerSubmodules
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3-Engineering"))
            {
                SecurityClass23Helper.AddSecurityDataLengthSecurityActivated(allPnFrames, this.AllControllerSubmodulesInDomain, false);
            }

            // A failed island check resets the dirty flag and ends the run with 0.
            var irtIslandLabel = this.m_CytatoHelper.CreateIrtTopIsland(out var largestIrtIslands, allPnFrames);
            if (!SyncDomainConsistencyChecker.CheckIrtTopIsland(checkData, irtIslandLabel, largestIrtIslands, this))
            {
                domainDirtyFlag.ResetDomainDirtyFlag(this.ConfigObject.CoreObject.Id.GetHashCode());
                return 0;
            }

            ICollection<CytatoHelper.CytatoResult> resultTypes;
            {
                // filesToGenerate is 31, all info files, on every call path inside this class, and
                // exportPathForANP is empty unless the public overload is given one.
                resultTypes = this.m_CytatoHelper.ExecuteCytatoPrepStep(
                    consistenyCheckStepInProgress, 
                    largestIrtIslands, 
                    allPnFrames, 
                    exportPathForANP, 
                    filesToGenerate);

                // Cytato results are evaluated in the context of the check data, which is null
                // outside a consistency check.
                if (!SyncDomainConsistencyChecker.ProcessCytatoResults(
                    this,
                    checkData,
                    resultTypes))
                {
                    domainDirtyFlag.ResetDomainDirtyFlag(this.ConfigObject.CoreObject.Id.GetHashCode());
                    return 0;
                }
            }
            
            // get back frame data structure from dictionary and add frameId's (at the end, because there is no need for them before)
            CytatoHelper.GenerateFrameIDs(allPnFrames, this.m_CytatoHelper.RedundancyExists);

            // restore saved values
            RestoreSavedFrameData(allPnFrames, controllerSubmodules);

            // exit calculations due to error cases
            foreach (var controllerSubmodule in controllerSubmodules)
            {
                // 1st run of SLC algorithm
                var methoddata = controllerSubmodule.HwcnBasicsFacade.CreateMethodData();
                // Frame IDs have been generated and saved values restored before this loop, so
                // each controller's first SLC pass sees the final IDs and phases.
                const string SLCAlgorithmMethod = "CalculateSLCScf";
                methoddata.Name = SLCAlgorithmMethod;
                methoddata.Arguments["exportPath"] = exportPathForANP;
                methoddata.Arguments["infoXmlFilesToGenerate"] = filesToGenerate;
                controllerSubmodule.BaseActions.CallMethod(methoddata);

                // Outside a consistency check a failed first SLC result stops the run; during a
                // check every controller runs its first pass regardless.
                if (consistenyCheckStepInProgress == false && SyncDomainConsistencyChecker.CheckSlc1Result(this, controllerSubmodule) == false)
                {
                    domainDirtyFlag.ResetDomainDirtyFlag(this.ConfigObject.CoreObject.Id.GetHashCode());
                    return 0;
                }
            }

            // The second SLC pass uses the same list, already without removed TSN controllers.
            var setToApply = controllerSubmodules;

            // rerun of cytato+slc with the values from the SLC
            if (largestIrtIslands != null && largestIrtIslands.Count > 0)
            {
                // The second Cytato pass needs IRT-top islands; without them only the second SLC
                // pass runs.
                resultTypes = this.m_CytatoHelper.RunCytatoAlgorithm(CytatoAndSlcRunMode.SecondRun, consistenyCheckStepInProgress, largestIrtIslands, exportPathForANP, filesToGenerate);
                if (!SyncDomainConsistencyChecker.ProcessCytatoResults(
                    this,
                    checkData,
                    resultTypes))
                {
                    domainDirtyFlag.ResetDomainDirtyFlag(this.ConfigObject.CoreObject.Id.GetHashCode());
                    // A failed second Cytato pass returns the current PnSLCCounter instead of 0 or
                    // 1.
                    return this.ConfigObject.AttributeAccess.GetAnyAttribute("PnSLCCounter", new AttributeAccessCode(), 0L);
                }

                // RunSlcAlgorithm rebuilds the list of shared frames that the next line reads.
                this.RunSlcAlgorithm(setToApply, CytatoAndSlcRunMode.SecondRun, checkData, exportPathForANP, filesToGenerate);
                // The maximum frame length is taken from the frames gathered by RunSlcAlgorithm,
                // so it must follow that call.
                this.SlcAndCytatoResults.MaxRTC12FrameLength = this.m_CytatoHelper.GetMaxRTC12FrameLength(this.m_AllPnFramesIncludingSharedFrames);
            }
            else
            {
                this.RunSlcAlgorithm(setToApply, CytatoAndSlcRunMode.SecondRun, checkData, exportPathForANP, filesToGenerate);
            }

            // Any stored local RX period values without sync raise PnSLCCounter by one, so a
            // counter of 5 becomes 6.
            if (this.SlcAndCytatoResults.LocalRxPeriodNoSyncValues != null && this.SlcAndCytatoResults.LocalRxPeriodNoSyncValues.Count > 0)
            {
                // if there was any reset of local rx period trigger SLCCounter
                var attributeAccessCode = new AttributeAccessCode();
                // The counter is read with its default 0, so a missing counter becomes 1.
                var slcCounter = this.ConfigObject.AttributeAccess.GetAnyAttribute("PnSLCCounter", attributeAccessCode, 0L);
                slcCounter++;
                this.ConfigObject.AttributeAccess.SetAnyAttribute("PnSLCCounter", slcCounter);
            }

            domainDirtyFlag.ResetDomainDirtyFlag(this.ConfigObject.CoreObject.Id.GetHashCode());
            return 1;
        }

        private static void RestoreSavedFrameData(IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames, IList<IConfigBase> controllerSubmodules)
        {
            // to be able to reuse existing code, we have to get the list back into a conventional structure
            // create a list of all frames of this domain the fastest way
            var listOfPnPlannerFrameData = allPnFrames.SelectMany(kvpPnFrameData => kvpPnFrameData.Value).ToArray();

            // Each frame is checked against every controller; when several controllers hold saved
            // values for the same frame, the last controller's values win.
            foreach (var controllerSubmodule in controllerSubmodules)
            {
                foreach (var pnFrame in listOfPnPlannerFrameData)
                {
                    // get frame CirInformation
                    var fixedValues = pnFrame.GetFixedValuesFromSavedFrames(controllerSubmodule);
                    // Fixed values hold the phase at index 0, the frame ID at index 1 and the
                    // local reduction ratio at index 2, with -1 meaning none; without a saved
                    // frame ID nothing is restored for that pair.
                    if ((fixedValues is null) || (fixedValues.Length < 2) || (fixedValues[1] == -1))
                    {
                        continue;
                    }

                    // save found value to frame data
                    pnFrame.FrameID = fixedValues[1];

                    // prepare for IRTflex, get local reduction ratio information
                    var localReductionRatioMismatch = false;
                    // The reduction-ratio handling depends on this feature; when it is off only
                    // the frame ID and phase are restored.
                    var pnIoRestoreFixedLocalRxPeriod = FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-1500CiR-Save-RR");
                    // A NotFixed frame with a saved ratio switches to FixedLocalReductionRatio
                    // with that ratio: saved {3, 256, 4} gives ratio 4.
                    if (pnFrame.UpdateTimeMode == (byte)PnCirAutomaticUpdateTimeMode.NotFixed)
                    {
                        // reuse the saved local reduction ratio
                        if (pnIoRestoreFixedLocalRxPeriod && fixedValues.Length >= 3 && fixedValues[2] != -1)
                        {
                            pnFrame.UpdateTimeMode = (byte)PnCirAutomaticUpdateTimeMode.FixedLocalReductionRatio;
                            pnFrame.DeviceLocalReductionRatio = fixedValues[2];
                        }
                    }
                    else if (pnIoRestoreFixedLocalRxPeriod && fixedValues.Length >= 3 && fixedValues[2] != -1)
                    {
                        // the saved local reduction ratio differs from the current one
                        if (fixedValues[2] != pnFrame.DeviceLocalReductionRatio)
                        {
                            // An already fixed frame whose saved ratio differs from its current
                            // one is flagged, which blocks restoring the phase below.
                            localReductionRatioMismatch = true;
                        }
                    }

                    // restore phase number
                    if ((pnFrame.UpdateTimeMode == (byte)PnCirAutomaticUpdateTimeMode.NotFixed) || (pnFrame.FrameClass != (long)PnIoFrameClass.IRTtop))
                    {
                        // The mode is read again after the switch above, so a frame just moved to
                        // a fixed ratio restores its phase only if it is not IRT-top; with saved
                        // {3, 256, 4} a non-IRT-top frame gets phase 3, and the phase is first
                        // reset to 0.
                        pnFrame.FixedPhaseNumber = 0;

                        if (fixedValues.Length >= 1 && fixedValues[0] != -1)
                        {
                            var phaseNumber = fixedValues[0];

                            // with a mismatching local reduction ratio the phase number is not fixed
                            if (pnFrame.DeviceLocalReductionRatio != 0 && !localReductionRatioMismatch)
                            {
                                // A reduction ratio of 0 or a flagged mismatch leaves the phase at
                                // 0.
                                pnFrame.FixedPhaseNumber = phaseNumber;
                            }
                        }
                    }
                }
            }
        }

        private IList<IConfigObject> GetAllTsnControllerInterfaces()
        {
            // In order to Identify TSN IO controller, call AcfPnIoController.IsDeviceTsnCapable
            IList<IConfigObject> tsnIoControllerInterface = new List<IConfigObject>();

            foreach (var controllerSubmodule in this.AllControllerSubmodulesInDomain)
            {
                var isDeviceTsnCapableMethodData = ((IConfigObject)controllerSubmodule).ConfigObject.HwcnBasicsFacade.CreateMethodData();
                const string IsDeviceTsnCapableMethodName = "IsDeviceTsnCapable";
                isDeviceTsnCapableMethodData.Name = IsDeviceTsnCapableMethodName;
                // A controller counts as TSN capable when IsDeviceTsnCapable is handled and
                // returns any non-null value.
                var isControllerSubmoduleTsnCapable = ((IConfigObject)controllerSubmodule).ConfigObject.BaseActions.CallMethod(isDeviceTsnCapableMethodData) && isDeviceTsnCapableMethodData.ReturnValue != null;

                // add only TSN capable controllers
                if (isControllerSubmoduleTsnCapable)
                {
                    // The config object of the submodule is stored, so the TSN list and the
                    // controller list hold comparable objects for the removal in the sequence.
                    tsnIoControllerInterface.Add(((IConfigObject)controllerSubmodule).ConfigObject);
                }
            }

            return tsnIoControllerInterface;
        }

        /// <summary>
        /// This method loops through each controller interface submodule in the PN-domain
        /// to create a list of PN-Frames. 
        /// 
        /// Through the MethodData the PrepareForSLCScf callback of each AcfPnIoController instance is invoked.
        /// Key-value pairs are added to the MethodData to specify the action and provide parameters.
        /// 
        /// On return the frame data is added to the list of all frames.
        /// 
        /// At the end all frame data is returned.
        /// </summary>
        private IDictionary<IConfigBase, ICollection<IPnFrameData>> CreateFrames(IMethodData checkData, IList<IConfigBase> controllerSubmodules)
        {
            // all frames are contained in the following structure
            IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames = new Dictionary<IConfigBase, ICollection<IPnFrameData>>();

            foreach (var controllerSubmodule in controllerSubmodules)
            {
                var methoddata = controllerSubmodule.HwcnBasicsFacade.CreateMethodData();
                const string PrepareForSLCScfMethodName = "PrepareForSLCScf";
                methoddata.Name = PrepareForSLCScfMethodName;
                // IsCompile tells the controller whether a consistency check is running.
                methoddata.Arguments["IsCompile"] = checkData != null;

                // PERFORMANCE OPTIMIZATION
                // pass the device instance as argument to the PnIoController object method
                // to avoid that access to the method "ConfigObjectExtensions.GetHeadModule" is performed
                methoddata.Arguments["CompileScope"] = controllerSubmodule.CoreObject.GetDevice();

                ((IConfigObject)controllerSubmodule).BaseActions.CallMethod(methoddata);

                // Frame lengths are merged only during a consistency check, since only then is
                // check data present.
                if (checkData != null)
                {
                    // add all possible frame lengths to the consistency check data for frames frames which are in use by IOdevices modules
                    this.UpdateFrameLengthCollArgument(checkData, methoddata);
                }

                // retrieve pn frame data container
                var listOfPnFrameData = (List<IPnFrameData>)methoddata.Arguments["PnFrameDataList"];
                // Controllers that return no frame list are left out of the dictionary.
                if (listOfPnFrameData != null)
                {
                    allPnFrames.Add(controllerSubmodule, listOfPnFrameData);
                }
            }

            return allPnFrames;
        }

        private void UpdateFrameLengthCollArgument(IMethodData checkData, IMethodData methodDataPrepareStep)
        {
            // 1. if there is no ccDataFrameLengthColl in checkdata, it means it is the 1st AcfIoController
            // the overall class that will have to be 'used' is the one of this current
            // instance of AcfIoController
            const string FrameLengthCollectionIdentifier = "FrameLengthColl";
            // The first controller's collection becomes the shared one in the check data, and that
            // same dictionary object then receives later controllers' entries.
            if (checkData.Arguments[FrameLengthCollectionIdentifier] == null)
            {
                // The collection object itself is stored, not a copy.
                checkData.Arguments[FrameLengthCollectionIdentifier] = methodDataPrepareStep.Arguments[FrameLengthCollectionIdentifier];
                return;
            }

            // 2. normally there is already a FrameLengthColl in  CheckData, which means all non
            // used frame lengths (by previous acfioController) have been added initially
            // and that this current AcfIoController object was different of the 1st one

            var currentFrameLengthColl = methodDataPrepareStep.Arguments[FrameLengthCollectionIdentifier] as IDictionary<string, ParamObjectRefreshSlcInput>;
            var frameLengthDictForUploadedInformation = checkData.Arguments[FrameLengthCollectionIdentifier] as IDictionary<string, ParamObjectRefreshSlcInput>;

            // add non used frame lengths in the checkdata class if not already existing (by the 1st Acf)
            if (currentFrameLengthColl != null && frameLengthDictForUploadedInformation != null)
            {
                // loop through all non used frame lengths (by the io controller in 'this' and add them
                // in frameLengthDictForUploadedInformation object if not already existing
                foreach (var frameLengthElement in currentFrameLengthColl)
                {
                    // Later controllers only add keys not yet present, so for a length key
                    // reported by several controllers the first controller's value stays.
                    this.AddFrameLengthCollIfNotExists(frameLengthDictForUploadedInformation, frameLengthElement);
                }
            }
        }

        private void AddFrameLengthCollIfNotExists(IDictionary<string, ParamObjectRefreshSlcInput> ccDataFrameLengthColl, KeyValuePair<string, ParamObjectRefreshSlcInput> frameLength)
        {
            if (!ccDataFrameLengthColl.ContainsKey(frameLength.Key))
            {
                ccDataFrameLengthColl.Add(frameLength.Key, frameLength.Value);
            }
        }

        private bool RunSlcAlgorithm(IList<IConfigBase> setToApply, CytatoAndSlcRunMode mode, ICheckConsistencyMethodData checkData, string exportPathForANP = "", byte filesToGenerate = 31)
        {
            // The calculated parts start at zero each run and end as the largest RT and IRT
            // lengths reported by any synchronized interface.
            this.SlcAndCytatoResults.CalculatedPartRt = 0;
            this.SlcAndCytatoResults.CalculatedPartIrt = 0;

            // PERFORMANCE OPTIMIZATION:
            // during loop cached sync master value can be used
            // cache is afterwards invalidated
            this.m_CachedSyncMaster = this.SyncMaster;
            // Caching the master lets SyncMaster and GetSyncMasterCore skip the connector walk
            // while each controller's callback runs; both exit paths clear the cache again.
            this.m_CachedSyncMasterInitialised = true;

            // to consider also red scenario and rectiff cases, all pnframes are collected here
            // to avoid duplications, frames are added only once into pnPlannerInput
            this.m_AllPnFramesIncludingSharedFrames = new List<List<IPnFrameData>>();

            // loop through controller list
            // calculate Bandwidth and phase
            foreach (var interfaceSubmodule in setToApply)
            {
                long lengthIrt = 0;
                long lengthRt = 0;
                var methoddata = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
                const string CALCULATESLCREDUCTIONPHASE = "CalculateSLCReductionPhase";
                methoddata.Name = CALCULATESLCREDUCTIONPHASE;
                // The mode is passed as its int value.
                methoddata.Arguments["Mode"] = Convert.ToInt32(mode);
                methoddata.Arguments["ConsistencyCheckData"] = checkData;
 
                // ANP xml files generation
                methoddata.Arguments["exportPath"] = exportPathForANP;
                methoddata.Arguments["infoXmlFilesToGenerate"] = filesToGenerate;
                interfaceSubmodule.BaseActions.CallMethod(methoddata);

                // stop if the controller requested to break the execution
                if (methoddata.Arguments["BreakExecution"] != null && (bool)methoddata.Arguments["BreakExecution"])
                {
                    // A controller can stop the whole pass by setting BreakExecution; later
                    // controllers are not called and the partial maxima stay in the results.
                    this.m_CachedSyncMaster = null;
                    this.m_CachedSyncMasterInitialised = false;
                    return false;
                }

                // Bandwidths are read only in SecondRun; in other modes both lengths stay 0.
                if (mode == CytatoAndSlcRunMode.SecondRun)
                {
                    CommonUtilities.ReadRTAndIRTBandwidths(methoddata, ref lengthRt, ref lengthIrt);
                }

                // evaluate results
                if (SdbUtility.IsSynchronized(interfaceSubmodule, PnInterfaceType.SyncSlave) ||
                    SdbUtility.IsSynchronized(interfaceSubmodule, PnInterfaceType.SyncMaster))
                {
                    // bandwidth for cyclic
                    // determine maximum (only synchronized interfaces are checked)
                    if (lengthRt > this.SlcAndCytatoResults.CalculatedPartRt)
                    {
                        // Only interfaces synchronized as slave or master take part in the
                        // maximum: RT lengths 120000 and 90000 give 120000.
                        this.SlcAndCytatoResults.CalculatedPartRt = lengthRt;
                    }

                    if (lengthIrt > this.SlcAndCytatoResults.CalculatedPartIrt)
                    {
                        this.SlcAndCytatoResults.CalculatedPartIrt = lengthIrt;
                    }
                }

                // to consider also red scenario and rectiff cases, all pnframes are collected here
                // to avoid duplications, frames are added only once into pnPlannerInput
                if (methoddata.Arguments["SharedPnFrames"] != null && !this.m_AllPnFramesIncludingSharedFrames.Contains((List<IPnFrameData>)methoddata.Arguments["SharedPnFrames"]))
                {
                    // The list is rebuilt per run and entries are compared by reference, so a
                    // frame list shared by several controllers is stored once.
                    this.m_AllPnFramesIncludingSharedFrames.Add((List<IPnFrameData>)methoddata.Arguments["SharedPnFrames"]);
                }
            }

            // invalidate cache
            this.m_CachedSyncMaster = null;
            this.m_CachedSyncMasterInitialised = false;
            return true;
        }

        private void GenericMethodConsistencyCheckIecpl(IMethodData methodData)
        {
            // Without consistency check data in the arguments nothing is checked.
            var checkData = (ICheckConsistencyMethodData)methodData.Arguments["ConsistencyCheckData"];
            if (checkData == null)
            {
                return;
            }

            // check isochron submodules
            SyncDomainConsistencyChecker.CheckIsochronConsistencyForIecpl(this, checkData, this.m_BLFactoryService);
        }

        internal bool TryGetSelectedSendClockfactor(out long sendClockFactor)
        {
            // Returns false with 0 when the domain has no sync master.
            sendClockFactor = 0;

            if (this.SyncMaster == null)
            {
                return false;
            }

            var attrCode = new AttributeAccessCode();
            var syncMaster = this.SyncMaster;
            // For a device interface acting as sync master, the send clock is read from its
            // controller when PDEV parametrization is decentral or the attribute cannot be read;
            // otherwise it is read from the master itself.
            var isDecentralized = syncMaster.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", attrCode, (uint)0);
            var iOController = CommonUtilities.IsProfinetDeviceInterfaceSubmodule(syncMaster) && (!attrCode.IsOkay || isDecentralized != 0) ? syncMaster.GetControllerOfDevice() : syncMaster;
            // Without a controller the factor is 32 but the method returns false; callers that
            // ignore the result, such as SendClockFactor, still use 32.
            sendClockFactor = iOController is null ? 32 : iOController.GetTransientPnSendClockFactor(32);

            return iOController is null ? false : true;
        }

        private List<PnIrtSyncRole> GetSupportedSyncRoles(IConfigBase interfaceSubmodule)
        {
            var returnModes = new List<PnIrtSyncRole>();
            var attrCode = new AttributeAccessCode();

            var supportedSyncProtocols = interfaceSubmodule.AttributeAccess.GetAnyAttribute("Xdd:PnIrtSupportedSyncProtocols/Enumerated", attrCode, null as ICompositeAttribute);
            // A missing or unreadable protocol list yields only None.
            if (!attrCode.IsOkay || supportedSyncProtocols is null)
            {
                returnModes.Add(PnIrtSyncRole.None);
                return returnModes;
            }

            var noClientSupported = false;
            foreach (ICompositeAttribute supportedSyncProtocol in supportedSyncProtocols.Children)
            {
                // Protocol names are parsed case-insensitively; the first None_standard entry ends
                // the scan.
                if ((PnIrtSupportedSyncProtocols)Enum.Parse(typeof(PnIrtSupportedSyncProtocols), supportedSyncProtocol.Value, true) == PnIrtSupportedSyncProtocols.None_standard)
                {
                    noClientSupported = true;
                    break;
                }
            }

            // Roles are read only when the protocol list contains None_standard; otherwise the
            // result is just None, which AssignAsSyncMaster treats as no master role.
            if (!noClientSupported)
            {
                returnModes.Add(PnIrtSyncRole.None);
                return returnModes;
            }

            var supportedSyncRoles = interfaceSubmodule.AttributeAccess.GetAnyAttribute("Xdd:PnIrtSyncRoleSupp/Enumerated", attrCode.GetNew(), null as ICompositeAttribute);
            if (!attrCode.IsOkay || supportedSyncRoles is null)
            {
                returnModes.Add(PnIrtSyncRole.None);
                return returnModes;
            }

            foreach (ICompositeAttribute supportedSyncRole in supportedSyncRoles.Children)
            {
                // Enum.Parse throws ArgumentException for a name that is not a PnIrtSyncRole
                // member.
                var interfaceModeType = (PnIrtSyncRole)Enum.Parse(typeof(PnIrtSyncRole), supportedSyncRole.Value, true);
                returnModes.Add(interfaceModeType);
            }

            return returnModes;
        }

        private bool IsIOControllerSynchronized(ICoreObject interfaceSubmodule)
        {
            // The role of the interface's IO controller decides; None means not synchronized.
            return interfaceSubmodule.GetIOController().GetAdjustedSyncRole() != PnIrtSyncRole.None;
        }

        //#### class-specific method handlers ####

        internal void MethodGetPropertyViewControlId(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }

            // Runs when no earlier handler set a return value, or when one returned false while
            // the domain still exists.
            if (methodData.ReturnValue == null || (!(bool)methodData.ReturnValue && !this.ConfigObject.CoreObject.IsDeleted))
            {
                var attrName = methodData.Arguments["AttributeName"].ToString();
                // Only a name with a dot after its first character is used; the part after the
                // first dot is passed as the domain name for the number lookup.
                if (!string.IsNullOrEmpty(attrName) && attrName.IndexOf(".", StringComparison.CurrentCulture) > 0)
                {
                    // to improve performance use GetNumberOfDomain() instead of GetConfigObject()
                    var propertyName = attrName.Substring(attrName.IndexOf(".", StringComparison.CurrentCulture) + 1);
                    var number = DomainManagementUtility.GetNumberOfDomain(this.ConfigObject, propertyName);
                    NetDialogControllerSyncDomain.SetGoToInformation(methodData, attrName, number);
                }
            }
        }
        //#### private methods ####
        private void SetPnResSyncCyclicRatio(object attributeValue)
        {
            // Convert.ToInt64 accepts any convertible upload value and throws for one it cannot
            // convert.
            var newValue = Convert.ToInt64(attributeValue);
            this.ConfigObject.ConfigObject.AttributeAccess.SetAnyAttribute("PnResSyncCyclicRatio", newValue);
        }

        private void SetPnIrtBandwidthLevel(object attributeValue)
        {
            var newValue = Convert.ToByte(attributeValue);
            // Convert.ToByte throws OverflowException for values outside 0 to 255.
            this.ConfigObject.ConfigObject.AttributeAccess.SetAnyAttribute("PnIrtBandwidthLevel", newValue);
        }

        private void SetPnIrtSyncDomainExpertMode(object attributeValue)
        {
            var newValue = Convert.ToBoolean(attributeValue);
            this.ConfigObject.ConfigObject.AttributeAccess.SetAnyAttribute("PnIrtSyncDomainExpertMode", newValue);
        }

        private void SetCytatoSchedulerDefaultValues()
        {
            // Remove old values so they do not later affect startup time or preamble shortening.
            this.SlcAndCytatoResults.BandwidthsForPhases.Clear();

            // initialize Cytato scheduler with defualt values
            this.m_CytatoHelper.StartTime = 5000;
            // Start time 5000, preamble 0x08, Legacy startup and fast forwarding off;
            // IsAdvancedStartupModeActive can switch the mode to Advanced again on its next read.
            this.m_CytatoHelper.FramePreamble = 0x08;
            this.m_CytatoHelper.StartupMode = "Legacy";
            this.m_CytatoHelper.FastForwarding = false;
        }

        /// <summary>
        /// Checks if the specified interface submodule supports fragmentation.
        /// If the parameter isIODevice is set to false, the attribute PnIrtFragmentationMode of the controller is checked,
        /// otherwise the attribute PnIrtFragmentationType of the interface submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule to be checked.</param>
        /// <param name="isIODevice">If set to false, the interface submodule is considered to be a controller, else it is an IO device.</param>
        /// <returns>True, if fragmentation is supported, false if it is not supported.</returns>
        private bool CheckFragmentationSupport(IConfigObject interfaceSubmodule, bool isIODevice)
        {
            var attrAccessCode = new AttributeAccessCode();
            bool isFragmentationSupported;
            // Devices read PnIrtFragmentationType and controllers PnIrtFragmentationMode; both
            // default to 0.
            if (isIODevice)
            {
                // if the type of ACF object is "AcfPnIODevice"
                var fragmentationType = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIrtFragmentationType", attrAccessCode.GetNew(), (byte)0);
                isFragmentationSupported = fragmentationType == 0;
            }
            else
            {
                // check on controller side
                var fragmentationMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIrtFragmentationMode", attrAccessCode.GetNew(), (byte)0);
                isFragmentationSupported = fragmentationMode == 0;
            }

            // A zero attribute returns true only when the step-1 fragmentation debug setting is on
            // and the implementation type equals IRTFragmentation; a nonzero attribute skips this
            // block and returns true.
            if (isFragmentationSupported)
            {
                // check in debugger settings activated for step 1
                if (NetworkDebugSettings.IsFragmentationForPnipStep1Active(this.ConfigObject.CoreObject))
                {
                    // if the type of ACF object is "AcfPnIODevice" or "AcfPnIoController"
                    var implementationType = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnImplementationType", attrAccessCode.GetNew(), (uint)0);
                    if (implementationType != (uint)Siemens.Welrator.HwConfiguration.PNFunctions.PnDevImplementationType.IRTFragmentation)
                    {
                        return false;
                    }
                }
                else
                {
                    // if the type of ACF object is "AcfPnIODevice" or "AcfPnIoController"
                    return false;
                }
            }

            return true;
        }

        private void SetPossibleReductionRatiosForTSNIOC(IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames, IList<IConfigObject> controllerSubmodules)
        {
            foreach (var controllerSubmodule in controllerSubmodules)
            {
                // Picks this controller's frame entries by object id and passes them as a
                // dictionary with at most one entry, empty when the controller produced no frames.
                IDictionary<IConfigBase, ICollection<IPnFrameData>> planningIrtFrames = allPnFrames
                    .Where(f => f.Key.CoreObject.Id == controllerSubmodule.ConfigObject.CoreObject.Id)
                    .ToDictionary(x => x.Key, x => x.Value);

                var methoddata = controllerSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                methoddata.Name = "SetPossibleReductionRatiosForTSN";
                methoddata.Arguments.Add("IoControllerInterfaceSubmodule", controllerSubmodule);
                methoddata.Arguments.Add("PnFrameDataList", planningIrtFrames);
                controllerSubmodule.BaseActions.CallMethod(methoddata);
            }
        }

        private void SetPossibleSendClockFactorsForTSNIOC(IList<IConfigObject> controllerSubmodules)
        {
            // Each TSN controller gets its own call, with itself as the argument.
            foreach (var controllerSubmodule in controllerSubmodules)
            {
                var methodData = controllerSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "SetPossibleSendClockFactorsForTSN";
                methodData.Arguments.Add("IoControllerInterfaceSubmodule", controllerSubmodule);
                controllerSubmodule.BaseActions.CallMethod(methodData);
            }
        }

        private void OnSyncDomainLinksChanged(object sender, ConfigObjectEventArgs args)
        {
            // After creation or deletion of link there is a situation that FFW functionality
            // is not available. So we have to check this situation and turn off FFW and ExpertMode.
            if (!args.CreatedDuringUndo && !this.IsExpertModeAndFFWVisible())
            {
                // Links created during undo are ignored; otherwise, when no controller supports a
                // bandwidth level above 3, both expert mode and fast forwarding are switched off.
                this.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnIrtSyncDomainExpertMode", false);
                this.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnIrtSyncDomainFFW", false);
            }
        }
        #endregion private methods

        # region private storage

        /// <summary>
        /// Prefix of the consistency-check cache key.
        /// </summary>
        private const string s_AcfFullName = "Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.AcfSyncDomain";
        /// <summary>
        /// Default of PnResSyncCyclicRatio, used at creation and when the attribute cannot be read.
        /// </summary>
        private const long m_ResSyncCyclicRatioDefault = 30;
        /// <summary>
        /// SendClock = SendClockFactor × 31250.
        /// </summary>
        private const int m_SendClockGetFactor = 31250;
        /// <summary>
        /// The send clock of factor 8; IsFastIoSupported allows no higher clock.
        /// </summary>
        private const int m_SendClockLowClassLimit = 250000;
        /// <summary>
        /// Compared with SendClockFactor in SendClock; a match returns m_SendClockDefaultValue.
        /// </summary>
        private const long m_SendClockFactorErrorValue = -1;
        private const long m_SendClockDefaultValue = 1000000;
        /// <summary>
        /// Returned by ReservedIrtBandwidth only when PnResSyncCyclicBandwidth cannot be read.
        /// </summary>
        private const int m_DefaultMaxCyclicBandwidth = 500000;
        private const uint m_ReservedIntervalBegin = 0;
        private const uint m_ReservedIntervalEnd = 0;
        /// <summary>
        /// Exposed by PllWindow and hashed into the sync domain UUID, like the sync send factor and
        /// PTCP timeout factor below.
        /// </summary>
        private const uint m_PllWindow = 1000;
        private const uint m_SyncSendFactor = 960;
        private const int m_PtcpTimeoutFactor = 6;
        private const int m_PtcpMasterPriority2 = 255;
        /// <summary>
        /// Set by CheckConsistency from CompileScope and read by IsCytatoAndSlcSequenceRequired,
        /// also in runs started outside a check.
        /// </summary>
        private ICoreObject m_CompileStation;
        private static readonly string[] s_EditModes = new string[] { "PropertyPage", "EmbeddedPropertyPage", "SelectedProperties" };
        private string m_SelectedIoSystem = string.Empty;
        private readonly CytatoHelper m_CytatoHelper;
        private PnPlannerHelper m_PnPlannerHelper;
        private SlcAndCytatoResults m_SlcAndCytatoResults;
        /// <summary>
        /// Meaningful only while m_CachedSyncMasterInitialised is true, which RunSlcAlgorithm sets
        /// for the duration of its loop.
        /// </summary>
        private IConfigBase m_CachedSyncMaster;
        private bool m_CachedSyncMasterInitialised;
        /// <summary>
        /// Filled by RunSlcAlgorithm and read for MaxRTC12FrameLength.
        /// </summary>
        private List<List<IPnFrameData>> m_AllPnFramesIncludingSharedFrames;
        private IBLServiceFactory m_BLFactoryService;
        private OpennessUtilities m_OpennessUtilities;

        #endregion
    }
}
