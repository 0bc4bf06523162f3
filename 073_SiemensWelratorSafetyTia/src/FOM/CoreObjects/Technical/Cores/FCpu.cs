/*
 * Represents a failsafe CPU by combining two sources. Hardware configuration attributes are read
 * through m_HwcnInfo on the CPU core object. Signatures and flags are read from and written to the
 * FailsafeProgramSettings object linked from the CPU model's failsafe info core. The notification
 * service, the exchange notification, the customer settings storage and the failsafe program are
 * created on first access and cached, and Dispose releases the two notification objects after the
 * base. Members that reach FProgramSettings directly need the settings link to exist; the
 * signature properties first check HasFProgramSettings and fall back to 0 or ignore the write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CodeGeneration;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.CustomerSpecificSettings;
using Siemens.Welrator.Safety.Tia.KnowHow;
using Siemens.Welrator.Safety.Flx.Tia.KnowHow;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.CoverConnectionRequirements;
using Siemens.Welrator.Safety.Tia.Common.Info;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores {
    /// <summary>
    /// The CPU represents an actual existing hardware CPU in the HWCM. While doing merges,
    /// which can lead to delayed writing of the whole data needed for a CPU, this class has to
    /// care about this timing and has to use data that already exists in the CPU before the write
    /// changes and data that maybe changes from the write changes.
    /// </summary>
    internal class FCpu : UnspecificCpu, IFCpu, IHasAdditionalCoreObjects, ITransientPropertyInformationContainer, ICustomerSpecificSettingsStorageIdProvider {
        /// <summary>
        /// Filled on the first read of FailsafeProgram and reused after that.
        /// </summary>
        private IFProgram m_FailsafeProgram;
        private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;
        /// <summary>
        /// Prefix for FomException messages; the failing attribute name is appended, e.g. "Could
        /// not load FCpu Attribute MemoryByte".
        /// </summary>
        private const string FCpuAttributeNotFound = "Could not load FCpu Attribute ";
        /// <summary>
        /// 16 * 1024 = 16384, passed to the reader as a fallback. The getter throws instead of
        /// returning it whenever the read does not report Success.
        /// </summary>
        private const long MaxTotalLocalDataDefault = 16 * 1024;
        private const int MaxLocalDataPerBlockDefault = 16 * 1024;
        private const string FwVersionAttributeName = "FwVersion";
        /// <summary>
        /// Passing all change types means the notification service reports attribute changes of any
        /// model change kind.
        /// </summary>
        private const ModelChangeTypes MODEL_CHANGE_TYPE_ALL = ModelChangeTypes.All;
        private ICustomerSpecificSettingsFactory CustomerSpecificSettingsFactory { get; }
        private readonly IDiverseModuleDeterminer m_DiverseModuleDeterminer;

        public FCpu(ICoreObject coreObject, IFomTechnicalCoreObjectsBlFactory helpersFactory,
            IFailsafeObjectFactory failsafeObjectFactory, IFOnlineDlc fOnlineDlc, IClassifier classifier,
            IDiverseModuleDeterminer diverseModuleDeterminer, IHwcnInfo hwcnInfo, IInterfaceCommonFactory interfaceCommonFactory,
            ICustomerSpecificSettingsFactory customerSpecificSettingsFactory, IBlockService blockService)
            : base(coreObject, helpersFactory, failsafeObjectFactory, fOnlineDlc, classifier, blockService, hwcnInfo) {
            m_DiverseModuleDeterminer = diverseModuleDeterminer;
            if (coreObject == null) {
                throw new ArgumentNullException("coreObject");
            }
            CustomerSpecificSettingsFactory = customerSpecificSettingsFactory ?? throw new ArgumentNullException("customerSpecificSettingsFactory");
            m_InterfaceCommonFactory = interfaceCommonFactory;
        }

        private IFailsafeNotificationService ReadFailsafeNotificationService {
            // Created once per instance and subscribed only to AttributesChanged on this CPU's
            // core object. The cached instance is disposed in Dispose.
            get { return m_ReadFailsafeNotificationService ?? (m_ReadFailsafeNotificationService = m_InterfaceCommonFactory.CreateFailsafeNotificationService(new FailsafeNotificationServiceCreation(m_InterfaceCommonFactory.CreateNotificationService(CoreObject), new List<NotificationType>() { NotificationType.AttributesChanged }, MODEL_CHANGE_TYPE_ALL))); }
        }

        private IFailsafeNotificationService m_ReadFailsafeNotificationService;
        private IAttributeChangedNotification m_CpuExchangedNotification;

        private IAttributeChangedNotification CpuExchangedNotification {
            // Watches the firmware version and order number attributes, whose change is surfaced
            // as CpuExchanged. Built on first use, which also builds the notification service
            // above.
            get { return m_CpuExchangedNotification ?? (m_CpuExchangedNotification = ReadFailsafeNotificationService.CreateAttributeChangedNotification(this, FwVersionAttributeName, OrderNumberAttributeName)); }
        }

        public bool IsClockMemoryEnabled {
            get {
                SuccessCode code = default(SuccessCode);
                // The success code is not checked here, so a failed read yields the fallback 0 and
                // the property reports false. Any non-zero value means enabled.
                uint value = (uint)m_HwcnInfo.GetCpuUInt32Attribute("ClockMemory", CoreObject, ref code, 0u);

                return (value != 0);
            }
        }

        public uint ClockMemoryByte {
            get {
                SuccessCode code = default(SuccessCode);
                // Unlike IsClockMemoryEnabled, a failed read here throws instead of returning the
                // fallback 0.
                uint uValue = (uint)m_HwcnInfo.GetCpuUInt32Attribute("MemoryByte", CoreObject, ref code, 0u);
                if (code == SuccessCode.Success) {
                    return uValue;
                }
                else {
                    throw new FomException(FCpuAttributeNotFound + "MemoryByte");
                }
            }
        }

        public long MaxTotalLocalData {
            get {
                SuccessCode code = default(SuccessCode);
                long value = (long)m_HwcnInfo.GetCpuInt64Attribute("IecplMaxLCycle", CoreObject, ref code,
                    MaxTotalLocalDataDefault);
                if (code == SuccessCode.Success) {
                    return value;
                }
                else {
                    throw new FomException(FCpuAttributeNotFound + "IecplMaxLCycle");
                }
            }
        }

        public uint MaxLocalDataPerBlock {
            get {
                SuccessCode code = default(SuccessCode);
                // The attribute is read as a 32-bit signed value and then cast to uint.
                uint value = (uint)m_HwcnInfo.GetCpuInt32Attribute("IecplMaxLperBlock", CoreObject, ref code,
                    MaxLocalDataPerBlockDefault);
                if (code == SuccessCode.Success) {
                    return value;
                }
                else {
                    throw new FomException(FCpuAttributeNotFound + "IecplMaxLperBlock");
                }
            }
        }

        /// <summary>
        /// Reads the transient merge flag and resets it.
        /// </summary>
        public bool GetTransitiveHasChangedDuringMergeStateAndReset() {
            // The settings are fetched once so the read and the reset go through the same settings
            // object. The previous value is returned, so a second call returns false unless the
            // flag was set again in between.
            IFProgramSettings settings = FProgramSettings;
            bool state = settings.TransientMergeChangeProgramState;
            settings.TransientMergeChangeProgramState = false;
            return state;
        }

        public ICustomerSpecificSettings CustomerSpecificSettingsStorage {
            get {
                // The file storage is created once, with this CPU as argument. Through
                // ICustomerSpecificSettingsStorageIdProvider this CPU also supplies the storage id
                // from GetCustomerSpecificSettingsStorageId.
                return m_CustomerSpecificSettingsStorage ?? (m_CustomerSpecificSettingsStorage = CustomerSpecificSettingsFactory.CreateFileStorage(this));
            }
        }
        private ICustomerSpecificSettings m_CustomerSpecificSettingsStorage;

        public uint SystemHardwareSignatureExpected {
            get {
                // Reads the same attribute as SafetyHardwareSignatureExpected.
                return GetUIntFHwcnAttribute("Failsafe_SafetyHardwareSignatureExpected");
            }
        }

        public uint SystemHardwareSignatureActual {
            get {
                // Without linked program settings the getter returns 0 and the setter drops the
                // value; the other actual signatures below follow the same pattern.
                return HasFProgramSettings ? FProgramSettings.SafetyHardwareSignature : 0;
            }
            set {
                if (HasFProgramSettings) {
                    FProgramSettings.SafetyHardwareSignature = value;
                }
            }
        }

        public uint FunctionalHardwareSignatureExpected {
            get {
                return GetUIntFHwcnAttribute("Failsafe_F_FunctionalHardwareSignatureExpected");
            }
        }

        public uint FHwcnShsContributionConstant {
            get {
                return GetUIntFHwcnAttribute("Failsafe_CPU_Protection_SHS_Contribution");
            }
        }

        public uint SafetyHardwareSignatureExpected {
            get {
                return GetUIntFHwcnAttribute("Failsafe_SafetyHardwareSignatureExpected");
            }
        }

        public uint HWCCExpected {
            get {
                // Expected sum of the system and functional hardware signatures, e.g. 100 + 25 =
                // 125. It is built the same way as HWCCActual, so the two can be compared.
                return SystemHardwareSignatureExpected + FunctionalHardwareSignatureExpected;
            }
        }

        public uint FunctionalHardwareSignatureActual {
            get {
                return HasFProgramSettings ? FProgramSettings.FunctionalHardwareSignature : 0;
            }
            set {
                if (HasFProgramSettings) {
                    FProgramSettings.FunctionalHardwareSignature = value;
                }
            }
        }

        public uint FunctionalSoftwareSignatureActual {
            get {
                return HasFProgramSettings ? FProgramSettings.FunctionalSoftwareSignature : 0;
            }
            set {
                if (HasFProgramSettings) {
                    FProgramSettings.FunctionalSoftwareSignature = value;
                }
            }
        }

        public uint CommunicationAddressSignature {
            get {
                return HasFProgramSettings ? FProgramSettings.CommunicationAddressSignature : 0;
            }
            set {
                if (HasFProgramSettings) {
                    FProgramSettings.CommunicationAddressSignature = value;
                }
            }
        }

        public uint HWCCActual {
            get {
                // If no program settings are linked, both parts are 0, so the result is 0.
                return SystemHardwareSignatureActual + FunctionalHardwareSignatureActual;
            }
        }

        public IEnumerable<IFModule> FModules {
            get {
                // Collects the module info objects linked from the CPU's failsafe info. A null
                // result is turned into an empty list below.
                IEnumerable<ICoreObject> fModuleInfoCoreObjects = CpuModel.FailsafeInfoCore.GetLinkedObjects(Siemens.Welrator.Safety.Model.FailsafeInfo.FailsafeInfoToFModuleInfos).ToListAndDispose();
                if (fModuleInfoCoreObjects == null) {
                    return new List<IFModule>();
                }
                
                IList<ICoreObject> deviceDataElements = new List<ICoreObject>();
                foreach (ICoreObject fModuleInfoCoreObject in fModuleInfoCoreObjects) {
                    // Module infos without device item data, or whose device item is deleted or
                    // being deleted, are skipped. Only live device items are wrapped.
                    if (fModuleInfoCoreObject.TryGetLinkedObject(FModuleInfo.FModuleInfoToDeviceItemData, out ICoreObject deviceDataElement) && !deviceDataElement.IsDeleted && !deviceDataElement.IsDeleting) {
                        deviceDataElements.Add(deviceDataElement);
                    }
                }
                // The factory builds one IFModule per remaining device item.
                return FailsafeObjectFactory.Create<IFModule>(deviceDataElements);
            }
        }

        public IEnumerable<IFCommunication> FCommunications {
            get {
                return FomTechnicalCoreObjectsBlFactory.CreateFCommunications(this);
            }
        }

        public IDiverseModuleBitAddresses DetermineDiverseModuleBitAddresses() {
            return m_DiverseModuleDeterminer.Determine();
        }

        /// <inheritdoc cref="IFCpu.FProgramSettings" />
        public IFProgramSettings FProgramSettings {
            get {
                // Unlike HasFProgramSettings, this does not first test HasFailsafeInfoCore.
                // Callers that may run without settings should test HasFProgramSettings before
                // using this property.
                if (!CpuModel.FailsafeInfoCore.HasLinkedObjectNotTRef(Siemens.Welrator.Safety.Model.FailsafeInfo.FailsafeInfoToFailsafeProgramSettings)) {
                    throw new InvalidOperationException("The core object FailsafeProgramSettings does not exist.");
                }
                // The factory is asked for a wrapper on every read; nothing is cached here.
                return FailsafeObjectFactory.Create<IFProgramSettings>(CpuModel.FailsafeInfoCore.GetLinkedObject(Siemens.Welrator.Safety.Model.FailsafeInfo.FailsafeInfoToFailsafeProgramSettings));
            }
        }

        public bool HasFProgramSettings {
            get {
                return CpuModel.HasFailsafeInfoCore && CpuModel.FailsafeInfoCore.HasLinkedObjectNotTRef(Siemens.Welrator.Safety.Model.FailsafeInfo.FailsafeInfoToFailsafeProgramSettings);
            }
        }

        public IFProgram FailsafeProgram {
            get {
                CheckForIsValid();
                // Validity is checked on every read, but the program object is built only once.
                return m_FailsafeProgram ?? (m_FailsafeProgram = FomTechnicalCoreObjectsBlFactory.CreateFailsafeProgram(CpuModel, this));
            }
        }

        public bool IsConsistentUploadSupported {
            get {
                // A missing attribute yields false.
                return GetBooleanFHwcnAttribute("UploadCapable", false);
            }
        }

        public bool IsCreatedByConsistentUpload {
            get {
                CheckForIsValid();
                // FProgramSettings is used directly, so this throws InvalidOperationException when
                // no settings are linked, unlike the signature properties.
                return FProgramSettings.FailsafeCreatedByConsistentUpload;
            }
            set {
                CheckForIsValid();
                FProgramSettings.FailsafeCreatedByConsistentUpload = value;
            }
        }

        /// <summary>
        /// True only when the attribute read succeeds; FBaseId throws FomException in the same case
        /// where this is false.
        /// </summary>
        public bool HasFBaseId { get { return HasFHwcnAttribute("Failsafe_F_BaseId"); } }
        public long FBaseId { get { return GetInt64FHwcnAttribute("Failsafe_F_BaseId"); } }
        public bool IsFBaseIdManualAssigned { get { return GetBooleanFHwcnAttribute("Failsafe_F_BaseId_ManualAssignment"); } }
        public bool IsFBaseIdTransferDelayed { get { return GetBooleanFHwcnAttribute("Failsafe_F_BaseId_DelayedTransfer"); } }
        public bool IsBaseIdSupported {
            get {
                // The checks short-circuit in this order: FProgramSettings is read only after
                // HasFProgramSettings confirmed the link, so it cannot throw here.
                return HasFProgramSettings &&
                       SafetySystemAttributesAccess.DoesSafetySystemVersionSupportsFeature(FProgramSettings.SafetySystemVersion, FCpuFeatureSetIds.FeatureBaseIdSupport) &&
                       HasFBaseId;
            }
        }

        /// <inheritdoc cref="IFCpu.CpuExchanged" />
        public event EventHandler CpuExchanged {
            // Both add and remove go through CpuExchangedNotification, so even an unsubscribe
            // creates the notification service and notification if they do not exist yet.
            add { CpuExchangedNotification.AttributeChanged += value; }
            remove { CpuExchangedNotification.AttributeChanged -= value; }
        }

        public DateTime LastUpgradeDateTime {
            get {
                CheckForIsValid();
                // Throws when no program settings are linked.
                return FProgramSettings.FailsafeLastUpgradeTimeStamp;
            }
            set {
                CheckForIsValid();
                FProgramSettings.FailsafeLastUpgradeTimeStamp = value;
            }
        }

        public ICoverFCpu GetDriverConceptCpu()
        {
            return FailsafeObjectFactory.Create<ICoverFCpu>(this);
        }

        public string AddressScope {
            get { return m_HwcnInfo.GetControllerTargetAddressScope(CoreObject); }
        }

        /// <inheritdoc cref="IHasAdditionalCoreObjects.GetAdditionalCoreObject" />
        public ICoreObject GetAdditionalCoreObject(AdditionalCoreObjects additionalCoreObjects) {
            // Only the failsafe info core object is supplied; every other value throws
            // InvalidOperationException.
            if (additionalCoreObjects == AdditionalCoreObjects.FailsafeInfo)
            { 
                return CpuModel.FailsafeInfoCore;
            }
            else {
                throw new InvalidOperationException("The cpu does not support: " + additionalCoreObjects.ToString());
            }
        }

        public void SetProgrammeUpdatedState() {
            // Only sets the transient upgrade flag; nothing in this class clears it.
            FProgramSettings.TransientUpgradeProgramState = true;
        }

        public string GetCustomerSpecificSettingsStorageId() {
            long longValue1 = GetCreationTimeOfProject().Ticks;
            long longValue2 = CoreObject.GetCoreAttributes(true).CreationTime.Ticks;
            // The CPU creation ticks, the project creation ticks and the order number are joined
            // with no separator. For example, 638000000000000000, 637000000000000000 and "ABC"
            // give "638000000000000000637000000000000000ABC".
            return string.Format("{0}{1}{2}", longValue2, longValue1, OrderNumber);
        }

        #region FomBase

        public override void Dispose() {
            // The base is disposed first. The null-conditional calls cover notification objects
            // that were never created because nobody subscribed.
            base.Dispose();
            m_CpuExchangedNotification?.Dispose();
            m_ReadFailsafeNotificationService?.Dispose();
        }

        protected override bool IAmValidCached(bool isInFDomain) {
            // The cached validity is simply whether the CPU is in the F domain.
            return isInFDomain;
        }
        #endregion

        private bool HasFHwcnAttribute(string hwcnAttributeName) {
            SuccessCode code = default(SuccessCode);
            // The read value is discarded; only the success code decides the result.
            m_HwcnInfo.GetCpuAttribute(hwcnAttributeName, CoreObject, ref code, null);
            return code == SuccessCode.Success;
        }

        private bool GetBooleanFHwcnAttribute(string hwcnAttributeName, bool defaultValueIfNotExisting = false) {
            SuccessCode code = default(SuccessCode);
            // The success code is ignored, so a missing attribute returns
            // defaultValueIfNotExisting.
            bool retVal = m_HwcnInfo.GetCpuBooleanAttribute(hwcnAttributeName, CoreObject, ref code, defaultValueIfNotExisting);
            return retVal;
        }

        private uint GetUIntFHwcnAttribute(string hwcnAttributeName) {
            SuccessCode code = default(SuccessCode);
            // A failed read throws FomException through CheckHwcnAttributeSuccessCode rather than
            // returning the fallback 0.
            var retVal = m_HwcnInfo.GetCpuUInt32Attribute(hwcnAttributeName, CoreObject, ref code, 0u);
            CheckHwcnAttributeSuccessCode(code, hwcnAttributeName);
            return retVal;
        }

        private long GetInt64FHwcnAttribute(string hwcnAttributeName) {
            SuccessCode code = default(SuccessCode);
            long retVal = m_HwcnInfo.GetCpuInt64Attribute(hwcnAttributeName, CoreObject, ref code, 0L);
            CheckHwcnAttributeSuccessCode(code, hwcnAttributeName);
            return retVal;
        }

        /// <summary>
        /// Throws FomException naming the attribute for any code other than Success.
        /// </summary>
        private void CheckHwcnAttributeSuccessCode(SuccessCode successCode, string hwcnAttributeName) {
            if (successCode == SuccessCode.Success) {
                return;
            }
            throw new FomException("Could not load " + hwcnAttributeName + " from FCpu.");
        }

        private DateTime GetCreationTimeOfProject() {
            ICoreObject projectObject = CoreObject;
            // Walks up the parent chain to the root object, which is treated as the project.
            while (projectObject.GetParent() != null) {
                projectObject = projectObject.GetParent();
            }
            var coreAttributes = projectObject.GetCoreAttributes(true);
            // A root without core attributes throws InvalidOperationException instead of returning
            // a default time.
            if (coreAttributes == null) {
                throw new InvalidOperationException("Project must have ICoreAttributes.");
            } else {
                return coreAttributes.CreationTime;
            }
        }
    }
}
