/*
 * Wraps a core object's program settings as typed properties: most values pass straight through
 * the IFailsafeProgramSettings attribute set, others go through a generic expando set keyed by
 * string names, the fast-commissioning mode lives in transient storage keyed by the core object's
 * Id, and convert and upgrade state comes from the CPU model's failsafe info object. Feature
 * support is computed on each query from the stored safety system version, the highest version
 * available for the CPU, and the CPU's type, firmware and feature set. Change events use attribute
 * notifications created on first subscription and released in Dispose, which also runs when the
 * CPU is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.SwTarget;
using Siemens.Welrator.Safety.Flx.Tia.KnowHow;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.CommonServices.ObjectAdapter;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Contracts;
using Siemens.Welrator.Safety.Tia.KnowHow;
using Siemens.Welrator.Safety.Tia.OnlineService;
using FeatureStatus = Siemens.Welrator.Safety.Interface.FOM.FeatureStatus;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FProgramSettings : FailsafeObjectBase, IFProgramSettings
    {
        /// <summary>
        /// Maps each SafetyFeature to a lambda that runs on every GetFeatureStatus call, so the
        /// result follows the current version and CPU state rather than a cached value; only the
        /// four keys filled in the constructor exist.
        /// </summary>
        private readonly Dictionary<SafetyFeature, Func<FeatureStatus>> m_SafetyFeatureIsEnabled;

        /// <summary>
        /// Created lazily by FailsafeNotificationService and disposed last in Dispose; it stays
        /// null if no change event is ever subscribed.
        /// </summary>
        private IFailsafeNotificationService m_FailsafeNotificationService;
        /// <summary>
        /// Each notification field stays null until its event gets its first handler, which is why
        /// Dispose uses null-conditional calls on them.
        /// </summary>
        private IAttributeChangedNotification m_SafetySystemVersionChangedNotification;
        private IAttributeChangedNotification m_ConsistentUploadEnabledChangedNotification;
        private IAttributeChangedNotification m_SafetyModeCanBeDisabledChangedNotification;
        private IAttributeChangedNotification m_VariableCommunicationEnabledChangedNotification;
        private IAttributeChangedNotification m_CreationOfDriverIdbWithoutPrefixChangedNotification;
        private IAttributeChangedNotification m_SafetyModeTimeOutChangedNotification;
        private readonly IFCpu m_FCpu;
        private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;
        private readonly IFailsafeKnowHowFactory m_KnowHowFactory;
        private readonly IFomTransientStorage m_FomTransientStorage;

        /// <summary>
        /// Fetched from the core object on every access and never cached, so each read or write
        /// goes straight to the stored attribute.
        /// </summary>
        private IFailsafeProgramSettings ProgramSettingsAttributeSet => CoreObject.GetAttributeSet<IFailsafeProgramSettings>();
        /// <summary>
        /// Names of attributes in the generic expando set; a read must use the same name as the
        /// write, and several of these also name the attribute a change notification watches.
        /// </summary>
        private const string FunctionalHardwareSignatureExpandoName = "FunctionalHardwareSignature";
        private const string FunctionalSoftwareSignatureExpandoName = "FunctionalSoftwareSignature";
        private const string CommunicationAddressSignatureExpandoName = "CommunicationAddressSignature";
        private const string ConsistentUploadEnabledExpandoName = "ConsistentUploadEnabled";
        private const string VariableCommunicationEnabledExpandoName = "VariableCommunicationEnabled";
        private const string CreationOfDriverIdbWithoutPrefixEnabledExpandoName = "CreationOfDriverIdbWithoutPrefixEnabled";
        private const string UsedCompileWorkflowAddInExpandoName = "UsedCompileWorkflowAddIn";
        /// <summary>
        /// Expando attribute name behind the FProgramPasswordChanged property; unlike its
        /// neighbours, the constant's name differs from the stored string.
        /// </summary>
        private const string ProgramPasswordChanged = "FProgramPasswordChanged";
        /// <summary>
        /// Parsed anew from the stored SafetySystemVersion string each time; Version.Parse throws
        /// if the string, after leading 'V' characters are trimmed, is not a valid version.
        /// </summary>
        private Version CurrentSsv => ConvertVersionStringToVersion(SafetySystemVersion);
        /// <summary>
        /// Asks the know-how factory for the highest version available for this CPU on every use;
        /// IsSafetySystemVersionAtLeast compares it with CurrentSsv.
        /// </summary>
        private Version HighestPossibleSsvForCurrentConfuguration => ConvertVersionStringToVersion(m_KnowHowFactory.LibraryKnowHowPlus.GetHighestAvailableSafetySystemVersion(m_FCpu));
        /// <summary>
        /// Key under which the fast-commissioning kind is kept in transient storage, shared by
        /// FastCommissioningEnabled and FastCommissioningCompileKind.
        /// </summary>
        private const string AttributeNameFastCommissioningMode = "FastCommissioningMode";
        /// <summary>
        /// Returned by SafetyModeDeactivationTimeOut whenever the stored value is 0.
        /// </summary>
        private const uint SafetyModeDeactivationTimeOutDefaultValue = 240;

        /// <summary>
        /// Created on first use from a notification service on the core object that listens only
        /// for AttributesChanged notifications with ModelChangeTypes.Others; every per-attribute
        /// notification below is made from this one instance.
        /// </summary>
        private IFailsafeNotificationService FailsafeNotificationService => m_FailsafeNotificationService ?? (m_FailsafeNotificationService = m_InterfaceCommonFactory.CreateFailsafeNotificationService(new FailsafeNotificationServiceCreation(m_InterfaceCommonFactory.CreateNotificationService(CoreObject), new List<NotificationType>() { NotificationType.AttributesChanged }, ModelChangeTypes.Others)));
        /// <summary>
        /// Each of these properties creates its attribute notification on first access and reuses
        /// it afterwards; the name passed here, via nameof or an expando constant, is the attribute
        /// the notification watches.
        /// </summary>
        private IAttributeChangedNotification SafetySystemVersionChangedNotification => m_SafetySystemVersionChangedNotification ?? (m_SafetySystemVersionChangedNotification = FailsafeNotificationService.CreateAttributeChangedNotification(this, nameof(SafetySystemVersion)));
        private IAttributeChangedNotification ConsistentUploadEnabledChangedNotification => m_ConsistentUploadEnabledChangedNotification ?? (m_ConsistentUploadEnabledChangedNotification = FailsafeNotificationService.CreateAttributeChangedNotification(this, ConsistentUploadEnabledExpandoName));
        private IAttributeChangedNotification SafetyModeCanBeDisabledChangedNotification => m_SafetyModeCanBeDisabledChangedNotification ?? (m_SafetyModeCanBeDisabledChangedNotification = FailsafeNotificationService.CreateAttributeChangedNotification(this, nameof(SafetyModeCanBeDisabled)));
        private IAttributeChangedNotification VariableCommunicationEnabledChangedNotification => m_VariableCommunicationEnabledChangedNotification ?? (m_VariableCommunicationEnabledChangedNotification = FailsafeNotificationService.CreateAttributeChangedNotification(this, VariableCommunicationEnabledExpandoName));
        private IAttributeChangedNotification CreationOfDriverIdbWithoutPrefixChangedNotification => m_CreationOfDriverIdbWithoutPrefixChangedNotification ?? (m_CreationOfDriverIdbWithoutPrefixChangedNotification = FailsafeNotificationService.CreateAttributeChangedNotification(this, CreationOfDriverIdbWithoutPrefixEnabledExpandoName));
        private IAttributeChangedNotification SafetyModeTimeOutChangedNotification => m_SafetyModeTimeOutChangedNotification ?? (m_SafetyModeTimeOutChangedNotification = FailsafeNotificationService.CreateAttributeChangedNotification(this, nameof(SafetyModeDeactivationTimeOut)));

        /// <summary>
        /// Only blockRanges and fCpu are checked for null; the factories and transient storage are
        /// stored as given and used lazily, so a null one surfaces only when a feature query, event
        /// subscription or fast-commissioning property uses it.
        /// </summary>
        public FProgramSettings(
            ICoreObject coreObject,
            IFProgramBlockRanges blockRanges,
            IFCpu fCpu,
            IInterfaceCommonFactory interfaceCommonFactory,
            IFailsafeKnowHowFactory knowHowFactory,
            IFailsafeObjectFactory failsafeObjectFactory,
            IFomTransientStorage fomTransientStorage) : base(coreObject, failsafeObjectFactory)
        {
            BlockRanges = blockRanges ?? throw new ArgumentNullException(nameof(blockRanges));
            m_FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
            m_InterfaceCommonFactory = interfaceCommonFactory;
            m_KnowHowFactory = knowHowFactory;
            m_FomTransientStorage = fomTransientStorage;

            // ConsistentOfflineDownload checks the version first, so a version below 2.5 reports
            // NotSupportedBySafetySystemVersion even if the CPU has the full or partial
            // consistent-download feature; only then does the CPU feature set choose between
            // Supported and NotSupportedByCpu.
            m_SafetyFeatureIsEnabled = new Dictionary<SafetyFeature, Func<FeatureStatus>>
            {
                {SafetyFeature.RemoteSafetyProgramDownload, () => IsSafetySystemVersionAtLeast(Ssv(2, 2)) ? FeatureStatus.Supported : FeatureStatus.NotSupportedBySafetySystemVersion},
                {SafetyFeature.VariableCommunication, () => GetVariableCommunicationSupported() ? FeatureStatus.Supported : FeatureStatus.NotSupportedByCpu},
                {SafetyFeature.ManualSafetyModeDisablingWithTimeout, () => IsSafetySystemVersionAtLeast(Ssv(2, 4)) ? FeatureStatus.Supported : FeatureStatus.NotSupportedBySafetySystemVersion},
                {SafetyFeature.ConsistentOfflineDownload, () => !IsSafetySystemVersionAtLeast(Ssv(2, 5)) ? FeatureStatus.NotSupportedBySafetySystemVersion : (IsFeatureSupportedByCpu(FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Full) || IsFeatureSupportedByCpu(FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial)) ? FeatureStatus.Supported : FeatureStatus.NotSupportedByCpu}
            };

            // Ties this object's lifetime to the CPU: when the CPU object is disposed, the
            // notifications and service held here are disposed too.
            m_FCpu.ObjectDisposed += (sender, eventArgs) =>
                                     {
                                         Dispose();
                                     };
        }

        /// <summary>
        /// Builds a new FCpuFeatureSet on each call, so the answer reflects the CPU as it is at
        /// that moment.
        /// </summary>
        private bool IsFeatureSupportedByCpu(string featureSetId)
        {
            return new FCpuFeatureSet(m_FCpu).SupportedFeatures.Contains(featureSetId);
        }

        /// <summary>
        /// Base cleanup runs first, then only the notifications actually created, and the shared
        /// notification service last because the notifications were created from it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            m_SafetySystemVersionChangedNotification?.Dispose();
            m_ConsistentUploadEnabledChangedNotification?.Dispose();
            m_SafetyModeCanBeDisabledChangedNotification?.Dispose();
            m_VariableCommunicationEnabledChangedNotification?.Dispose();
            m_CreationOfDriverIdbWithoutPrefixChangedNotification?.Dispose();
            m_SafetyModeTimeOutChangedNotification?.Dispose();
            m_FailsafeNotificationService?.Dispose();
        }

        /// <summary>
        /// A stored 0 reads as Automatic and any other integer as Manual. The setter writes the
        /// enum's integer value and raises a property-changed notification, which the other setters
        /// in this class do not do.
        /// </summary>
        public BlockNumberAssignment BlockNumberAssignmentMode
        {
            get
            {
                CheckForIsValid();

                return ProgramSettingsAttributeSet.AutomaticOrManual == 0 ? BlockNumberAssignment.Automatic : BlockNumberAssignment.Manual;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.AutomaticOrManual = (int)value;
                OnNotifyPropertyChanged(nameof(BlockNumberAssignmentMode));
            }
        }

        public IFProgramBlockRanges BlockRanges { get; }

        /// <summary>
        /// Like most attribute-set properties here, a pass-through with no range check; the setter
        /// raises no event of its own.
        /// </summary>
        public int LocaldataLength
        {
            get
            {
                CheckForIsValid();

                return ProgramSettingsAttributeSet.LocaldataLength;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.LocaldataLength = value;
            }
        }

        /// <summary>
        /// Changing this also changes what both fast-commissioning properties report, because they
        /// read as off unless this is true.
        /// </summary>
        public bool SafetyModeCanBeDisabled
        {
            get
            {
                CheckForIsValid();

                return ProgramSettingsAttributeSet.SafetyModeCanBeDisabled;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.SafetyModeCanBeDisabled = value;
            }
        }

        /// <summary>
        /// A bool view over the same transient entry as FastCommissioningCompileKind: it reads true
        /// for any stored kind other than Off, and writing true stores WithCompileSourcesOnlyOnce.
        /// </summary>
        public bool FastCommissioningEnabled
        {
            get
            {
                CheckForIsValid();

                // With nothing stored for this core object the result is false.
                if (m_FomTransientStorage.TryGetPropertyValue(CoreObject.Id, AttributeNameFastCommissioningMode, out object value))
                {
                    // remember that you have to follow the access pattern (also for set)
                    if (IsPlcSupportingFastCommissioning & SafetyModeCanBeDisabled) return ((FastCommissioningCompileKind)value) != FastCommissioningCompileKind.Off;

                    // When a non-Off kind is stored but the PLC no longer qualifies or safety mode
                    // can no longer be disabled, the getter calls its own setter, which stores Off
                    // and raises FastCommissioningCompileKindChanged, so a read can change state
                    // and fire the event.
                    if (((FastCommissioningCompileKind)value) != FastCommissioningCompileKind.Off)
                    {
                        // inconsistency! - therefore reset the value
                        FastCommissioningEnabled = false;
                    }
                }

                return false;
            }
            set
            {
                CheckForIsValid();

                var val = value;
                // Any request is forced to off when the PLC does not support fast commissioning or
                // SafetyModeCanBeDisabled is false. Example: writing true on a CPU_1500 with
                // firmware 4.4 stores Off.
                if (!IsPlcSupportingFastCommissioning || !SafetyModeCanBeDisabled) val = false;
                m_FomTransientStorage.SetPropertyValue(CoreObject.Id, AttributeNameFastCommissioningMode, val ? FastCommissioningCompileKind.WithCompileSourcesOnlyOnce : FastCommissioningCompileKind.Off);
                // Raised on every set, even when the stored kind does not change.
                FastCommissioningCompileKindChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the stored kind only while both conditions hold; otherwise it reports Off and
        /// resets a stale non-Off entry the same way FastCommissioningEnabled does.
        /// </summary>
        public FastCommissioningCompileKind FastCommissioningCompileKind
        {
            get
            {
                CheckForIsValid();

                if (m_FomTransientStorage.TryGetPropertyValue(CoreObject.Id, AttributeNameFastCommissioningMode, out object value))
                {
                    // remember that you have to follow the access pattern (also for set)
                    if (IsPlcSupportingFastCommissioning && SafetyModeCanBeDisabled) return ((FastCommissioningCompileKind)value);

                    if (((FastCommissioningCompileKind)value) != FastCommissioningCompileKind.Off)
                    {
                        // inconsistency! - therefore reset the value
                        FastCommissioningCompileKind = FastCommissioningCompileKind.Off;
                    }
                }

                return FastCommissioningCompileKind.Off;
            }
            set
            {
                CheckForIsValid();

                var val = value;
                // Mirrors the coercion in FastCommissioningEnabled's setter, so writes through
                // either property keep the shared entry consistent with the PLC and the safety
                // mode setting.
                if (!IsPlcSupportingFastCommissioning || !SafetyModeCanBeDisabled) val = FastCommissioningCompileKind.Off;
                m_FomTransientStorage.SetPropertyValue(CoreObject.Id, AttributeNameFastCommissioningMode, val);
                FastCommissioningCompileKindChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsFChangeLogActive
        {
            get
            {
                CheckForIsValid();

                return ProgramSettingsAttributeSet.ActivateFChangelog;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.ActivateFChangelog = value;
            }
        }

        /// <summary>
        /// These expando-backed flags read false when the attribute has never been set; a stored
        /// value must be a boxed bool, because the cast is an unboxing conversion.
        /// </summary>
        public bool ConsistentUploadEnabled
        {
            get
            {
                CheckForIsValid();

                var value = FailsafeProgramSettingsExpando.GetAttribute(ConsistentUploadEnabledExpandoName);
                return value != null && (bool)value;
            }
            set
            {
                CheckForIsValid();

                FailsafeProgramSettingsExpando.SetAttribute(ConsistentUploadEnabledExpandoName, value);
            }
        }

        public bool VariableCommunicationEnabled
        {
            get
            {
                CheckForIsValid();

                var value = FailsafeProgramSettingsExpando.GetAttribute(VariableCommunicationEnabledExpandoName);
                return value != null && (bool)value;
            }
            set
            {
                CheckForIsValid();

                FailsafeProgramSettingsExpando.SetAttribute(VariableCommunicationEnabledExpandoName, value);
            }
        }

        public bool CreationOfDriverIdbWithoutPrefixEnabled
        {
            get
            {
                CheckForIsValid();

                var value = FailsafeProgramSettingsExpando.GetAttribute(CreationOfDriverIdbWithoutPrefixEnabledExpandoName);
                return value != null && (bool)value;
            }
            set
            {
                CheckForIsValid();

                FailsafeProgramSettingsExpando.SetAttribute(CreationOfDriverIdbWithoutPrefixEnabledExpandoName, value);
            }
        }

        /// <summary>
        /// Reads as an empty string when the attribute is absent; the setter stores whatever it
        /// receives, including null.
        /// </summary>
        public string UsedCompileWorkflowAddIn
        {
            get
            {
                CheckForIsValid();

                var value = FailsafeProgramSettingsExpando.GetAttribute(UsedCompileWorkflowAddInExpandoName);
                return value != null ? (string)value : "";
            }
            set
            {
                CheckForIsValid();

                FailsafeProgramSettingsExpando.SetAttribute(UsedCompileWorkflowAddInExpandoName, value);
            }
        }

        public string FProgramPasswordPlus
        {
            get
            {
                CheckForIsValid();

                return ProgramSettingsAttributeSet.FProgramPasswordPlus;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.FProgramPasswordPlus = value;
            }
        }

        public bool FProgramPasswordChanged
        {
            get
            {
                CheckForIsValid();

                var value = FailsafeProgramSettingsExpando.GetAttribute(ProgramPasswordChanged);
                return value != null && (bool)value;
            }
            set
            {
                CheckForIsValid();

                FailsafeProgramSettingsExpando.SetAttribute(ProgramPasswordChanged, value);
            }
        }

        /// <summary>
        /// The getter is an iterator, so CheckForIsValid and the attribute reads run only when the
        /// sequence is enumerated, not when the property is accessed.
        /// </summary>
        public IEnumerable<string> SerialNumbers
        {
            get
            {
                CheckForIsValid();

                // The first slot is always yielded, as an empty string when unset; the second only
                // when the CPU reports Is1500HSystem.
                yield return (string)FailsafeProgramSettingsExpando.GetAttribute("SerialNumbers_0") ?? string.Empty;

                if (m_FCpu.TypeInformation.Is1500HSystem)
                {
                    yield return (string)FailsafeProgramSettingsExpando.GetAttribute("SerialNumbers_1") ?? string.Empty;
                }
            }
            set
            {
                CheckForIsValid();

                // Number of slots to write: 2 when Is1500HSystem is true, otherwise 1.
                var count = m_FCpu.TypeInformation.Is1500HSystem ? 2 : 1;
                var normalizedValues = SerialNumberUtilities.Normalize(value).ToList();

                // More values than slots are rejected before anything is written; fewer values
                // leave the remaining slots cleared.
                if (normalizedValues.Count > count)
                {
                    throw new ArgumentException(nameof(SerialNumbers));
                }

                // Every slot up to count is written. Example: Is1500HSystem true with one
                // normalized value "A" writes SerialNumbers_0 = "A" and SerialNumbers_1 = null;
                // null or empty entries are also stored as null.
                for (var i = 0; i < count; i++)
                {
                    var serialNumber = normalizedValues.ElementAtOrDefault(i);
                    if (string.IsNullOrEmpty(serialNumber))
                    {
                        serialNumber = null;
                    }

                    // The key built here, such as SerialNumbers_1, must match the literal names
                    // the getter reads.
                    FailsafeProgramSettingsExpando.SetAttribute($"{nameof(SerialNumbers)}_{i}", serialNumber);
                }
            }
        }

        public uint SafetyHardwareSignature
        {
            get
            {
                CheckForIsValid();

                return ProgramSettingsAttributeSet.SafetyHardwareSignature;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.SafetyHardwareSignature = value;
            }
        }
        /// <summary>
        /// The three signature properties below read 0 when their expando attribute is absent; the
        /// stored object must be a boxed uint for the unboxing cast to succeed.
        /// </summary>
        public uint FunctionalHardwareSignature
        {
            get
            {
                CheckForIsValid();

                var value = FailsafeProgramSettingsExpando.GetAttribute(FunctionalHardwareSignatureExpandoName);
                return value != null ? (uint)value : 0;
            }
            set
            {
                CheckForIsValid();

                FailsafeProgramSettingsExpando.SetAttribute(FunctionalHardwareSignatureExpandoName, value);
            }
        }

        public uint FunctionalSoftwareSignature
        {
            get
            {
                CheckForIsValid();

                var value = FailsafeProgramSettingsExpando.GetAttribute(FunctionalSoftwareSignatureExpandoName);
                return value != null ? (uint)value : 0;
            }
            set
            {
                CheckForIsValid();

                FailsafeProgramSettingsExpando.SetAttribute(FunctionalSoftwareSignatureExpandoName, value);
            }
        }

        public uint CommunicationAddressSignature
        {
            get
            {
                CheckForIsValid();

                var value = FailsafeProgramSettingsExpando.GetAttribute(CommunicationAddressSignatureExpandoName);
                return value != null ? (uint)value : 0;
            }
            set
            {
                CheckForIsValid();

                FailsafeProgramSettingsExpando.SetAttribute(CommunicationAddressSignatureExpandoName, value);
            }
        }

        public uint GlobDBNr
        {
            get
            {
                CheckForIsValid();

                return ProgramSettingsAttributeSet.GlobDBNr;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.GlobDBNr = value;
            }
        }

        public uint CompileCount
        {
            get
            {
                CheckForIsValid();

                return ProgramSettingsAttributeSet.CompileCount;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.CompileCount = value;
            }
        }

        /// <summary>
        /// Stored as a string; CurrentSsv parses it, so a value Version.Parse cannot read after
        /// leading 'V' characters are trimmed makes version-based feature queries throw.
        /// </summary>
        public string SafetySystemVersion
        {
            get
            {
                CheckForIsValid();

                return ProgramSettingsAttributeSet.SafetySystemVersion;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.SafetySystemVersion = value;
            }
        }

        /// <summary>
        /// True only when the stored version is at least 2.4 and not above the highest version
        /// available for the CPU.
        /// </summary>
        public bool DisabledSafetyModeTimeoutSupported => FeatureIsSupported(SafetyFeature.ManualSafetyModeDisablingWithTimeout);

        public uint SafetyModeDeactivationTimeOut
        {
            get
            {
                CheckForIsValid();

                // A stored 0 is treated as unset, so writing 0 makes the getter report 240.
                if (ProgramSettingsAttributeSet.SafetyModeDeactivationTimeOut != 0)
                {
                    return ProgramSettingsAttributeSet.SafetyModeDeactivationTimeOut;
                }

                return SafetyModeDeactivationTimeOutDefaultValue;
            }
            set
            {
                CheckForIsValid();

                ProgramSettingsAttributeSet.SafetyModeDeactivationTimeOut = value;
            }
        }


        /// <inheritdoc />
        public string FConvertLogStatus
        {
            // These properties skip CheckForIsValid and read the CPU model's failsafe info object
            // anew on each access, rather than this object's own core object.
            get => GetFailsafeInfo(m_FCpu).FConvertLogStatus;
            set => GetFailsafeInfo(m_FCpu).FConvertLogStatus = value;
        }

        /// <inheritdoc />
        public string OverallSignatureAfterConvert
        {
            get => GetFailsafeInfo(m_FCpu).OverallSignatureAfterConvert;
            set => GetFailsafeInfo(m_FCpu).OverallSignatureAfterConvert = value;
        }

        /// <inheritdoc />
        public bool TransientMergeChangeProgramState
        {
            get => GetFailsafeInfo(m_FCpu).TransientMergeChangeProgramState;
            set => GetFailsafeInfo(m_FCpu).TransientMergeChangeProgramState = value;
        }

        /// <inheritdoc />
        public bool FailsafeCreatedByConsistentUpload
        {
            get => GetFailsafeInfo(m_FCpu).FailsafeCreatedByConsistentUpload;
            set => GetFailsafeInfo(m_FCpu).FailsafeCreatedByConsistentUpload = value;
        }

        /// <inheritdoc />
        public bool TransientUpgradeProgramState
        {
            get => GetFailsafeInfo(m_FCpu).TransientUpgradeProgramState;
            set => GetFailsafeInfo(m_FCpu).TransientUpgradeProgramState = value;
        }

        /// <inheritdoc />
        public DateTime FailsafeLastUpgradeTimeStamp
        {
            get => GetFailsafeInfo(m_FCpu).FailsafeLastUpgradeTimeStamp;
            set => GetFailsafeInfo(m_FCpu).FailsafeLastUpgradeTimeStamp = value;
        }

        /// <summary>
        /// The first add creates the notification service and this attribute's notification;
        /// handlers then run on attribute changes reported for the core object, not from the
        /// property setters.
        /// </summary>
        public event EventHandler ConsistentUploadEnabledChanged
        {
            add => ConsistentUploadEnabledChangedNotification.AttributeChanged += value;
            remove => ConsistentUploadEnabledChangedNotification.AttributeChanged -= value;
        }

        public event EventHandler SafetyModeTimeOutChanged
        {
            add => SafetyModeTimeOutChangedNotification.AttributeChanged += value;
            remove => SafetyModeTimeOutChangedNotification.AttributeChanged -= value;
        }
        public event EventHandler SafetyModeCanBeDisabledChanged
        {
            add => SafetyModeCanBeDisabledChangedNotification.AttributeChanged += value;
            remove => SafetyModeCanBeDisabledChangedNotification.AttributeChanged -= value;
        }

        public event EventHandler SafetySystemVersionChanged
        {
            add => SafetySystemVersionChangedNotification.AttributeChanged += value;
            remove => SafetySystemVersionChangedNotification.AttributeChanged -= value;
        }

        public event EventHandler VariableCommunicationEnabledChanged
        {
            add => VariableCommunicationEnabledChangedNotification.AttributeChanged += value;
            remove => VariableCommunicationEnabledChangedNotification.AttributeChanged -= value;
        }

        /// <summary>
        /// Backed by the notification for the CreationOfDriverIdbWithoutPrefixEnabled expando
        /// attribute.
        /// </summary>
        public event EventHandler CreationOfDriverIdbWithoutPrefixAdapterChanged
        {
            add => CreationOfDriverIdbWithoutPrefixChangedNotification.AttributeChanged += value;
            remove => CreationOfDriverIdbWithoutPrefixChangedNotification.AttributeChanged -= value;
        }

        /// <summary>
        /// A plain field event, unlike the others: both fast-commissioning setters raise it
        /// directly, including during the resets done inside their getters.
        /// </summary>
        public event EventHandler FastCommissioningCompileKindChanged;

        /// <summary>
        /// Only FeatureStatus.Supported gives true; any not-supported reason gives false.
        /// </summary>
        public bool FeatureIsSupported(SafetyFeature safetyFeature) => GetFeatureStatus(safetyFeature) == FeatureStatus.Supported;

        public FeatureStatus GetFeatureStatus(SafetyFeature safetyFeature)
        {
            CheckForIsValid();

            // Runs the feature's lambda now; a SafetyFeature without a dictionary entry makes the
            // indexer throw KeyNotFoundException.
            return m_SafetyFeatureIsEnabled[safetyFeature]();
        }

        /// <summary>
        /// Both conditions must hold: the stored version reaches the requested one and does not
        /// exceed the highest version reported for this CPU. Example: stored "V2.4.0" with highest
        /// 2.3 gives false even for Ssv(2, 2), since 2.4.0 &gt; 2.3; with highest 2.4.0 it passes
        /// Ssv(2, 4), since a two-part 2.4 compares below 2.4.0.
        /// </summary>
        public bool IsSafetySystemVersionAtLeast(Version version)
        {
            return CurrentSsv >= version && HighestPossibleSsvForCurrentConfuguration >= CurrentSsv;
        }

        private bool IsPlcSupportingFastCommissioning
        {
            get
            {
                // we need to check for HasFirmwareVersion due to a weirdness where the online service instance is for a screen device which is not connected (which then would return version 0.0)
                if (!m_FCpu.TypeInformation.HasFirmwareVersion) return false;

                // Only CPU_1500 with firmware 4.5 or later, or either CPU_1200 scope regardless of
                // firmware, qualifies; every other PlcType returns false.
                switch (m_FCpu.TypeInformation.PlcType)
                {
                    case PlcScope.CPU_1500: // best would be a scope for "1500 only"
                        return m_FCpu.TypeInformation.FirmwareVersion >= new Version(4, 5);
                    case PlcScope.CPU_1200_optimized:
                    case PlcScope.CPU_1200_notoptimized:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Fetched anew on every access, like ProgramSettingsAttributeSet; values live under the
        /// string names declared at the top of the class.
        /// </summary>
        private IGenericAttributeSet FailsafeProgramSettingsExpando => CoreObject.GetGenericAttributeSet<IFailsafeProgramSettingsExpando>(true);

        /// <summary>
        /// Builds a two-part Version whose unset build and revision compare lower than 0, so Ssv(2,
        /// 5) is met by both 2.5 and 2.5.0.
        /// </summary>
        private Version Ssv(int major, int minor)
        {
            return new Version(major, minor);
        }

        /// <summary>
        /// Example: "V2.6" becomes "2.6" and parses to 2.6.
        /// </summary>
        private Version ConvertVersionStringToVersion(string versionString)
        {
            // If Version.Parse is called with a string of the format "VX.X.X.X" (X stands for several digits)
            // an exception will be thrown, because the first char is a 'V'. Thus, remove all leading 'V'.
            return Version.Parse(versionString.TrimStart('V'));
        }

        /// <summary>
        /// CPU_1500 needs firmware 4.2 or later and CPU_1200_notoptimized 2.0 or later;
        /// CPU_1200_optimized always qualifies and every other PlcType does not.
        /// </summary>
        private bool GetVariableCommunicationSupported()
        {
            switch (m_FCpu.TypeInformation.PlcType)
            {
                case PlcScope.CPU_1500:
                    return m_FCpu.TypeInformation.FirmwareVersion >= new Version(4, 2);
                case PlcScope.CPU_1200_notoptimized:
                    return m_FCpu.TypeInformation.FirmwareVersion >= new Version(2, 0);
                case PlcScope.CPU_1200_optimized:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns null when the CPU model has no FailsafeInfoCore; otherwise returns the
        /// IFailsafeInfo attribute set of that core object.
        /// </summary>
        private IFailsafeInfo GetFailsafeInfo(IFCpu controllerTarget)
        {
            IFailsafeInfo retVal = null;
            var failsafeInfoCoreObject = controllerTarget.CpuModel.FailsafeInfoCore;
            if (failsafeInfoCoreObject != null)
            {
                retVal = failsafeInfoCoreObject.GetAttributeSet<IFailsafeInfo>();
            }

            return retVal;
        }
    }
}
