/*
 * Builds the InterfaceSubmoduleItem element of an exported device description XML from one
 * interface configuration object. The constructor reads every needed attribute once, from the
 * "Interface" config object and optionally the "Object" submodule. It stores the results in fields
 * as lists, flags and ready-made strings. CreateXml later writes the element through the private
 * Create and Write helpers, which read only those fields and the target GsdmlVersion to decide
 * which attributes and child elements appear. ChangePnioVersion may replace the stored PnIoVersion
 * between construction and CreateXml, and that only changes whether RSI is listed. The IGsdObject
 * child and Id members throw, so this object is always a leaf.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using Attributes;
    using Automation.ObjectFrame;
    using Basics;
    using Basics.Basics;
    using Basics.Utilities;
    using BusinessLogic.Constants.AttributeValues;
    using Common;
    using GSDExport.AttributeItemCollection;
    using Navigation;
    using RSI;
    using Utilities;

    /// <summary>
    /// This class represents an Interface configuration object to the writer of the XML document.
    /// </summary>
    internal class GsdInterface : IGsdObject
    {
        #region fields
        /// <summary>
        /// Target version given to the constructor; every version check in the writers and in
        /// InitTimingProperties reads it, so the constructor assigns it before anything else.
        /// </summary>
        private readonly GsdmlVersion m_GsdmlVersion;

        /// <summary>
        /// Starts from the PnIoVersion attribute (V2.25 when blank) and can be replaced through
        /// ChangePnioVersion; it is consulted only when deciding whether RSI may be written in
        /// SupportedServiceProtocols.
        /// </summary>
        private GsdmlVersion m_PnIoVersion;

        /// <summary>
        /// Representation of the attribute PnPdevParametrizationDecentral.
        /// </summary>
        private readonly string m_ParamDisallowed;

        /// <summary>
        /// Also returned by Location and written as SubslotNumber.
        /// </summary>
        private readonly int m_Subslot; //subslot number for the interface
        private readonly string m_NetworkDiagSupp;
        /// <summary>
        /// Frame classes picked in the constructor; their content decides SupportedRT_Classes,
        /// RtC3Supported and whether the IRT forwarding and startup modes are read at all.
        /// </summary>
        private readonly IList<PnIoFrameClass> m_RtClasses;
        /// <summary>
        /// Starts as an empty list and is replaced only when the enumerated sync role attribute can
        /// be read, so it is never null and the Count and Contains checks in the writers need no
        /// null guard.
        /// </summary>
        private readonly IList<PnIrtSyncRole> m_SyncRoles;
        /// <summary>
        /// Filled in place from the enumerated MRP role attribute; stays empty when PnMrpSupported
        /// is false or the role attribute can't be read.
        /// </summary>
        private readonly IList<PnMrpRole> m_MrpRoles;
        /// <summary>
        /// Reduction ratio lists for the Rt class; they arrive through the out parameters of
        /// InitTimingProperties and end up in the TimingProperties element.
        /// </summary>
        private readonly IList<long> m_SuppRR12NonPow;
        private readonly IList<long> m_SuppRR12Pow;
        /// <summary>
        /// Send clock factors kept for the Rt class; it must be constructed before
        /// InitTimingProperties runs, because that method appends to it instead of assigning it.
        /// </summary>
        private readonly List<long> m_SuppScf12;
        /// <summary>
        /// Reduction ratio lists for the Irt class, also set through out parameters of
        /// InitTimingProperties and written in RT_Class3TimingProperties.
        /// </summary>
        private readonly IList<long> m_SuppRR3NonPow;
        private readonly IList<long> m_SuppRR3Pow;
        /// <summary>
        /// Send clock factors kept for the Irt class, appended to by InitTimingProperties and
        /// written as SendClock of RT_Class3TimingProperties.
        /// </summary>
        private readonly List<long> m_SuppScf3;
        /// <summary>
        /// Protocols reported by the IRsiIplessCommunication service; when null or empty,
        /// WriteSupportedServiceProtocolsElement writes "CLRPC" instead.
        /// </summary>
        private readonly List<PnIoSupportedServiceProtocols> m_SupportedServiceProtocols;
        /// <summary>
        /// Decimal text of the PnIoSendClockFactor attribute, 32 when it is missing; the same text
        /// goes into PreferredSendClock of both timing elements.
        /// </summary>
        private readonly string m_PreferredSendclock;
        private readonly bool m_MrpSupported;
        private readonly bool m_AddMediaRedProtSupported;
        /// <summary>
        /// Read only when MRP is supported, and raised from 0 to 1 when the auto manager export
        /// flag is set; written only next to an AutoManager role.
        /// </summary>
        private readonly int m_MaxMrpInstances;
        private readonly bool m_IsochronousMode;
        private readonly bool m_ProfiSafeConfigured;
        /// <summary>
        /// Set only when PnIrtSupportedSyncProtocols reads exactly 3; it adds PTCP to
        /// SynchronisationMode and the delay measurement attributes.
        /// </summary>
        private readonly bool m_Ptcp;
        private readonly int m_MaxLocalJitter;
        private readonly int m_PllWindow;
        private readonly int m_MaxBridgeDelay;
        private readonly int m_MaxNumberIrFrameData;
        private readonly uint m_SubmoduleIdentNumber;
        private readonly int m_MaxNumberOfAr;
        private readonly bool m_PtpBoundarySupported;
        private readonly bool m_DcpBoundarySupported;
        private readonly bool m_MulticastBoundarySupported;
        /// <summary>
        /// Null unless Irt is among the frame classes; it can also be empty when the attribute
        /// can't be read, and then ForwardingMode is left out.
        /// </summary>
        private readonly string m_IrtForwardingMode;
        /// <summary>
        /// Set under the same Irt condition; when set it is never empty, since
        /// GetStartupModeStringValue falls back to "Legacy".
        /// </summary>
        private readonly string m_IrtArStartupMode;
        private readonly string m_IoArStartupMode;
        private readonly bool m_MrpdSupported;
        private readonly bool m_MrtSupported;
        private readonly uint m_MaxFrameStartTime;
        private readonly uint m_minNrtGap;
        private readonly int m_FragmentationType; // 0: neither is supported; 1: dynamic; 2: static;
        private readonly uint m_MaxRedPeriodLength;
        private readonly uint m_MinFrameSendOffset;
        private readonly uint m_MinRtc3Gap;
        private readonly uint m_MinYellowTime;
        private readonly uint m_YellowSafetyMargin;
        private readonly bool m_CombinedObjectSupported;
        private readonly uint m_NumberOfAdditionalInputCR;
        private readonly uint m_NumberOfAdditionalOutputCR;
        private readonly uint m_MaxNumberOfInputCRPerDevice;
        private readonly uint m_MaxNumberOfOutputCRPerDevice;
        private readonly bool m_AdditionalForwardingRulesSupported;
        /// <summary>
        /// Assigned only in the constructor, although it is not declared readonly.
        /// </summary>
        private bool m_IsIuM5Supported;
        /// <summary>
        /// Feature strings built by attribute item collectors; CreateXml writes each one only for
        /// V2.43 and only when it is not blank.
        /// </summary>
        private readonly string m_DcpFeaturesSupported;
        private readonly string m_SnmpFeaturesSupported;
        #endregion fields

        /// <summary>
        /// Constructs an object.
        /// In this constructor the GSD object properties are extracted from the HWCN attributes.
        /// </summary>
        /// <param name="parameters">
        /// Contains the two mutually exclusive objects 'Object' or 'Interface'.
        /// The value must be an IConfigObject.
        /// </param>
        /// <param name="textList">Reference to ITextList object</param>
        /// <param name="gsdmlVersion">The target gsdml version.</param>
        /// <exception cref="ArgumentException">
        /// Thrown when the parameter 'Interface' is missing or invalid.
        /// </exception>
        public GsdInterface(Automation.Basics.NameObjectCollection parameters, GsdTextList textList, GsdmlVersion gsdmlVersion)
        {
            // Must come before the call to InitTimingProperties and before
            // GetSupportedSnmpFeaturesString, both of which read this field.
            m_GsdmlVersion = gsdmlVersion;

            // Registers the text behind the TextId "Interface" that CreateXml writes on the
            // element.
            textList.AddText("Interface", "Interface");

            // The two send clock factor lists have to exist before InitTimingProperties runs,
            // because it adds to them in place.
            m_SuppScf12 = new List<long>();
            m_SuppScf3 = new List<long>();
            m_SuppRR12NonPow = new List<long>();
            m_SuppRR12Pow = new List<long>();
            m_RtClasses = new List<PnIoFrameClass>();
            m_SyncRoles = new List<PnIrtSyncRole>();
            m_MrpRoles = new List<PnMrpRole>();
            m_MrpSupported = false;
            m_AddMediaRedProtSupported = false;
            m_MaxLocalJitter = 0;
            m_PllWindow = 0;
            m_MaxBridgeDelay = 0;
            m_MaxNumberIrFrameData = 0;
            m_IsochronousMode = false;
            m_ProfiSafeConfigured = false;

            IConfigObject interfaceSubmodule = null;
            IConfigObject interfaceObject = null;

            // Keys other than "Object" and "Interface" are ignored, and the `as` casts leave a
            // variable null when its value is not an IConfigObject; only "Interface" is required,
            // and "Object" feeds just the BorC customization flag below.
            foreach (string key in parameters.Keys)
            {
                switch (key)
                {
                    case "Object":
                        interfaceSubmodule = parameters[key] as IConfigObject;
                        break;
                    case "Interface":
                        interfaceObject = parameters[key] as IConfigObject;
                        break;
                }
            }

            // Covers both a missing "Interface" key and one whose value is not an IConfigObject.
            if (interfaceObject == null)
            {
                throw new ArgumentException("The mutually exclusive 'Object' or 'Interface' parameter is missing or invalid.", nameof(parameters));
            }

            m_PnIoVersion = GetInitialPnIoVersion(interfaceObject);

            var attributeAccess = new AttributeAccessCode();

            // A missing subslot attribute gives 0, which is then written as SubslotNumber and
            // returned by Location.
            m_Subslot = interfaceObject.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", attributeAccess, 0);
            attributeAccess.Reset();

            // paramDisallowed is true for any nonzero attribute value and the stored text is its
            // inverse: a value of 1 gives paramDisallowed true and "false", while a missing
            // attribute gives false and "true".
            bool paramDisallowed = (interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", attributeAccess, 0u) != 0);
            m_ParamDisallowed = (!paramDisallowed).ToString().ToLowerInvariant();
            attributeAccess.Reset();

            var submoduleIdentNumber = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", attributeAccess, 0u);
            // The read result decides between the attribute value and the fixed default, so a
            // successfully read 0 is kept as 0.
            if (attributeAccess.IsOkay)
            {
                m_SubmoduleIdentNumber = submoduleIdentNumber;
            }
            else
            {
                // The text is parsed as base 16 into the fallback ident number.
                m_SubmoduleIdentNumber = Convert.ToUInt32("0x00008002", 16); // = default SubmodIdent value for Interfaces
            }
            attributeAccess.Reset();

            bool networkDiagnosisSupported = (interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnNetworkComponentDiagnosisSupported", attributeAccess, false));
            // Lowercase "true" or "false", the form written into the XML attribute.
            m_NetworkDiagSupp = networkDiagnosisSupported.ToString().ToLowerInvariant();

            // Fills the preferred send clock and the four reduction ratio lists, and appends the
            // accepted send clock factors to m_SuppScf12 and m_SuppScf3.
            InitTimingProperties(interfaceObject, out m_PreferredSendclock, out m_SuppRR12NonPow, out m_SuppRR12Pow, out m_SuppRR3NonPow, out m_SuppRR3Pow);

            bool borcCustomized = false;
            // Without an "Object" parameter the BorC flag stays false.
            if (interfaceSubmodule != null)
            {
                borcCustomized = (interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnConformanceClassBorCGsdmlCustomized", attributeAccess.GetNew(), 0u) != 0);
            }

            IList<PnIoFrameClass> rtClasses = new List<PnIoFrameClass>();

            // && binds tighter than ||, so this reads as !paramDisallowed || (!borcCustomized &&
            // attributeAccess.IsOkay): a zero PnPdevParametrizationDecentral always yields only
            // Rt, and otherwise the classes come from IDeviceUtility.GetSuppFrameClasses unless
            // the BorC flag is clear and IsOkay holds.
            if (!paramDisallowed || !borcCustomized && attributeAccess.IsOkay)
            {
                rtClasses.Add(PnIoFrameClass.Rt);
            }
            else
            {
                rtClasses = IDeviceUtility.GetSuppFrameClasses(interfaceObject);
            }

            m_RtClasses = rtClasses;
            attributeAccess.Reset();

            IList<PnIrtSyncRole> syncRoles = new List<PnIrtSyncRole>();
            var irtSyncRoles =
                interfaceObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                    "Xdd:PnIrtSyncRoleSupp/Enumerated", attributeAccess, null);
            // When this read fails, m_SyncRoles stays the empty list created earlier, and
            // RtC3Supported and SynchronizationSupported then report false.
            if (attributeAccess.IsOkay)
            {
                foreach (ICompositeAttribute item in irtSyncRoles.Children)
                {
                    // Enum.Parse matches case-insensitively and throws ArgumentException for text
                    // that names no PnIrtSyncRole member, which aborts the constructor.
                    PnIrtSyncRole value = (PnIrtSyncRole)Enum.Parse(typeof(PnIrtSyncRole), item.Value, true);
                    syncRoles.Add(value);
                }

                m_SyncRoles = syncRoles;
            }

            // Resolves the service from the working context; its protocol list for the interface's
            // core object is stored as returned.
            var servicesFacade = interfaceObject.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();
            m_SupportedServiceProtocols = servicesFacade.GetPossibleServiceProtocols(interfaceObject.ConfigObject.CoreObject);

            // The default of 1 means PTCP stays off unless the attribute explicitly holds 3.
            if (interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtSupportedSyncProtocols", attributeAccess, 1u) == 3)
            {
                m_Ptcp = true;
            }

            attributeAccess.Reset();

            m_MrpSupported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", attributeAccess, false);

            attributeAccess.Reset();

            // Without MRP support the instance count stays 0, the additional protocol flag false
            // and m_MrpRoles empty, and CreateMediaRedundancyElement writes nothing.
            if (m_MrpSupported)
            {
                m_MaxMrpInstances = interfaceObject.AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances", attributeAccess, 0);
                m_AddMediaRedProtSupported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnAddMediaRedundancyProtSupported", attributeAccess, false);
                attributeAccess.Reset();

                bool addMrpAutoForExport = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnIoAddMrpAutoManagerForExportGsdml", attributeAccess.GetNew(), false);
                // For example, with the export flag set and PnMrpMaxInstances missing (0), the
                // count becomes 1, so an exported auto manager is not announced with zero
                // instances.
                if (addMrpAutoForExport && m_MaxMrpInstances == 0)
                {
                    m_MaxMrpInstances = 1;
                }

                var mrpRoles = interfaceObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                    "Xdd:PnMrpRole/Enumerated",
                    attributeAccess.GetNew(),
                    null);
                if (attributeAccess.IsOkay)
                {
                    foreach (ICompositeAttribute child in mrpRoles.Children)
                    {
                        var mrpRole = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), child.Value, true);

                        // AutoCandidate is never stored as such: with the export flag it becomes
                        // AutoManager, without it the role is dropped; every other role is kept,
                        // duplicates included, and the writer removes duplicate role names later.
                        if (mrpRole == PnMrpRole.AutoCandidate)
                        {
                            if (addMrpAutoForExport)
                            {
                                m_MrpRoles.Add(PnMrpRole.AutoManager);
                            }
                        }
                        else
                        {
                            m_MrpRoles.Add(mrpRole);
                        }
                    }
                }
            }

            attributeAccess.Reset();

            // 50 when the attribute is missing; written as MaxLocalJitter in SynchronisationMode.
            m_MaxLocalJitter = interfaceObject.AttributeAccess.GetAnyAttribute<int>("PnIrtMaxLocalJitter", attributeAccess, 50);
            attributeAccess.Reset();

            // Tolerable deviation between the LOCAL_WORLD time and the LOCAL time of the synchronization master in UADJ.
            m_PllWindow = interfaceObject.AttributeAccess.GetAnyAttribute<int>("PnIrtPllWindow", attributeAccess, 1000);
            attributeAccess.Reset();

            // [ns]Maximum switch bridging delay supported by this device.
            m_MaxBridgeDelay = (int)interfaceObject.AttributeAccess.GetGenericAttribute("PnIrtSwitchBridgingDelay", attributeAccess, 0);
            attributeAccess.Reset();

            // 0 when missing; written unconditionally inside RT_Class3Properties.
            m_MaxNumberIrFrameData = interfaceObject.AttributeAccess.GetAnyAttribute<int>("PnIrtMaxNoIrFrameData", attributeAccess, 0);
            attributeAccess.Reset();

            // Drives the IsochroneModeInRT_Classes attribute and the IsochronousModeSupported
            // property.
            m_IsochronousMode = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", attributeAccess, false);
            attributeAccess.Reset();

            // The generated XML element should be only created if PROFIsafe is supported.
            if (interfaceObject.AttributeAccess.GetAnyAttribute<bool>("NcmPnProfiSafeModuleSupported", attributeAccess, false))
            {
                // The device found with the true argument is the one searched; when it is null,
                // PROFIsafe stays unconfigured.
                var device = NavigationUtilities.GetVirtualIDevice(interfaceObject, true);
                NavigationUtilities.GetVirtualIDevice(interfaceObject, false);

                var profiSafeConfigured = false;

                if (device != null)
                {
                    // Stops at the first virtual submodule whose communication type matches, so
                    // one match is enough to set the flag.
                    foreach (var virtualSubmodule in VirtualObjectsUtility.GetVirtualSubmodules(device).Select(tuple => tuple.Item3).ToList())
                    {
                        // 21 is the enum value of AMCommunicationType_CF143
                        if (virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", new AttributeAccessCode(), 0) == 21)
                        {
                            profiSafeConfigured = true;
                            break;
                        }
                    }
                }

                m_ProfiSafeConfigured = profiSafeConfigured;
            }
            else
            {
                m_ProfiSafeConfigured = false;
            }

            // Both IRT strings stay null without Irt; their readers run only when RtC3Supported
            // holds, which also requires Irt, so they are always set when used.
            if (rtClasses.Contains(PnIoFrameClass.Irt))
            {
                attributeAccess.Reset();
                m_IrtForwardingMode = GetForwardingModeStringValue(interfaceObject);

                attributeAccess.Reset();
                m_IrtArStartupMode = GetStartupModeStringValue(interfaceObject, "PnIrtArStartupMode");
            }

            attributeAccess.Reset();
            // Always evaluated and never empty, because of the "Legacy" fallback; written as
            // StartupMode of ApplicationRelations from V2.31.
            m_IoArStartupMode = GetStartupModeStringValue(interfaceObject, "PnIoArStartupMode");

            attributeAccess.Reset();
            // The number of ARs comes from the shared device information for the use case, cast to
            // int.
            m_MaxNumberOfAr = (int)IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(interfaceObject.ConfigObject.CoreObject).PnIoNumberOfARBasedOnUseCase;

            attributeAccess.Reset();
            m_NumberOfAdditionalInputCR = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIoNumberOfAdditionalInputCR", attributeAccess, 0u);
            attributeAccess.Reset();

            m_NumberOfAdditionalOutputCR = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIoNumberOfAdditionalOutputCR", attributeAccess, 0u);
            attributeAccess.Reset();

            // Both per-device CR maximums default to 4 and are written only for V2.99.
            m_MaxNumberOfInputCRPerDevice = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxNumberOfInputCRPerDevice", attributeAccess, 4u);
            attributeAccess.Reset();

            m_MaxNumberOfOutputCRPerDevice = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxNumberOfOutputCRPerDevice", attributeAccess, 4u);
            attributeAccess.Reset();

            m_PtpBoundarySupported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnPTPBoundarySupported", attributeAccess, false);
            attributeAccess.Reset();

            m_DcpBoundarySupported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnDCPBoundarySupported", attributeAccess, false);
            attributeAccess.Reset();

            // One navigation and utility pair is shared by both feature string builders.
            var navigation = new IDeviceNavigation();
            var iDeviceAttributeUtility = new IDeviceAttributeUtility();
            m_DcpFeaturesSupported = GetSupportedDcpFeaturesString(interfaceObject.ConfigObject.CoreObject, navigation, iDeviceAttributeUtility);
            m_SnmpFeaturesSupported = GetSupportedSnmpFeaturesString(interfaceObject.ConfigObject.CoreObject, navigation, iDeviceAttributeUtility);

            attributeAccess.Reset();

            m_MulticastBoundarySupported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnMulticastBoundarySupported", attributeAccess, false);

            // MRPD and MRT flags reach the output only when MRP is supported, the version supports
            // V2.31 and RtC3Supported holds.
            m_MrpdSupported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnIrtMrpdSupported", attributeAccess.GetNew(), false);

            m_MrtSupported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnIrtMediaRedTimerSupported", attributeAccess.GetNew(), false);

            // MaxFrameStartTime and MinNRT_Gap are written only above 0 and only from V2.31.
            m_MaxFrameStartTime = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxFrameStartTime", attributeAccess.GetNew(), 0u);

            m_minNrtGap = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIoMinNRTGap", attributeAccess.GetNew(), 0u);

            // value range:
            // 0 - neither is supported
            // 1 - dynamic fragmentation is supported
            // 2 - static  fragmentation is supported
            m_FragmentationType = interfaceObject.AttributeAccess.GetAnyAttribute<int>("PnIrtFragmentationType", attributeAccess.GetNew(), 0);

            // These IRT timing values are written in RT_Class3Properties only when above 0, so the
            // default 0 leaves them out.
            m_MaxRedPeriodLength = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtMaxRedPeriodLength", attributeAccess.GetNew(), 0u);

            m_MinFrameSendOffset = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtMinFrameSendOffset", attributeAccess.GetNew(), 0u);

            m_MinRtc3Gap = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtMinRTC3Gap", attributeAccess.GetNew(), 0u);

            m_MinYellowTime = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtMinYellowTime", attributeAccess.GetNew(), 0u);

            m_YellowSafetyMargin = interfaceObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtYellowSafetyMargin", attributeAccess.GetNew(), 0u);

            // Produces PDEV_CombinedObjectSupported="true" when set; nothing is written otherwise.
            m_CombinedObjectSupported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnIoPdevCombinedObjectSupported", attributeAccess.GetNew(), false);

            attributeAccess.Reset();
            // Written as IM5_Supported only from V2.32.
            m_IsIuM5Supported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnIoIuM5Supported", attributeAccess.GetNew(), false);

            // Written only inside MediaRedundancy, so it needs MRP support as well as V2.33.
            m_AdditionalForwardingRulesSupported = interfaceObject.AttributeAccess.GetAnyAttribute<bool>("PnAdditionalForwardingRulesSupported", attributeAccess.GetNew(), false);
        }

        /// <summary>
        /// Fills the preferred send clock and the reduction ratio lists through out parameters, and
        /// appends the accepted send clock factors for each frame class to the two factor lists.
        /// </summary>
        private void InitTimingProperties(IConfigObject interfaceObject, out string preferredSendclock, out IList<long> suppRR12NonPow, out IList<long> suppRR12Pow, out IList<long> suppRR3NonPow, out IList<long> suppRR3Pow)
        {
            // Candidate factor lists for Rt and Irt; what is kept from them depends on device
            // capability and target version below.
            List<long> sendClockFactorList = PnAttributeUtility.GetSupportedSendClockFactorList(interfaceObject, PnIoFrameClass.Rt);
            List<long> rtC3SendClockFactorList = PnAttributeUtility.GetSupportedSendClockFactorList(interfaceObject, PnIoFrameClass.Irt);

            var attributeAccess = new AttributeAccessCode();

            // 32 when PnIoSendClockFactor is missing; the same number is used as the only factor
            // when multiple factors can't be supported.
            long preferredSendClockFactor = interfaceObject.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", attributeAccess, 32L);

            preferredSendclock = Convert.ToString(preferredSendClockFactor);

            // The reduction ratio lists are fetched before filtering, because IsSendClockValid
            // checks every factor against the list of its own frame class.
            suppRR12NonPow = PnAttributeUtility.GetSuppRRNonPowList(interfaceObject, PnIoFrameClass.Rt);
            suppRR12Pow = PnAttributeUtility.GetSuppRRPowList(interfaceObject, PnIoFrameClass.Rt);
            suppRR3NonPow = PnAttributeUtility.GetSuppRRNonPowList(interfaceObject, PnIoFrameClass.Irt);
            suppRR3Pow = PnAttributeUtility.GetSuppRRPowList(interfaceObject, PnIoFrameClass.Irt);

            // When the device can't support multiple factors, both lists hold only the preferred
            // factor; for example 32 gives SendClock="32" in both timing elements.
            if (IDeviceUtility.CanIDeviceSupportMultipleSCF(interfaceObject))
            {
                // From V2.33 each candidate must pass IsSendClockValid against the minimum device
                // interval and the ratios of its class, and failing factors are left out; earlier
                // versions take every candidate unchanged.
                if (m_GsdmlVersion.IsVersionSupported("V2.33"))
                {
                    long minDeviceInterval = GsdExportUtility.GetMinDeviceInterval(interfaceObject);

                    foreach (long sendClockFactor in sendClockFactorList)
                    {
                        if (GsdExportUtility.IsSendClockValid(sendClockFactor, minDeviceInterval, suppRR12Pow, suppRR12NonPow))
                        {
                            m_SuppScf12.Add(sendClockFactor);
                        }
                    }

                    foreach (long sendClockFactor in rtC3SendClockFactorList)
                    {
                        if (GsdExportUtility.IsSendClockValid(sendClockFactor, minDeviceInterval, suppRR3Pow, suppRR3NonPow))
                        {
                            m_SuppScf3.Add(sendClockFactor);
                        }
                    }
                }
                else
                {
                    m_SuppScf12.AddRange(sendClockFactorList);
                    m_SuppScf3.AddRange(rtC3SendClockFactorList);
                }
            }
            else
            {
                m_SuppScf12.Add(preferredSendClockFactor);
                m_SuppScf3.Add(preferredSendClockFactor);
            }
        }

        /// <summary>
        /// True only when Irt is among the frame classes and at least one sync role was read,
        /// whatever role it is; it gates RT_Class3Properties, the Irt timing element and the MRPD
        /// and MRT attributes.
        /// </summary>
        public bool RtC3Supported
        {
            get
            {
                bool supported = false;
                if (m_RtClasses != null && m_RtClasses.Contains(PnIoFrameClass.Irt) && m_SyncRoles.Count > 0)
                {
                    supported = true;
                }

                return supported;
            }
        }

        public bool IsochronousModeSupported
        {
            get { return m_IsochronousMode; }
        }

        public bool PROFISafeSupported
        {
            get { return m_ProfiSafeConfigured; }
        }

        /// <summary>
        /// A null or empty argument is ignored, and the version is replaced only when its text
        /// differs; it must be called before CreateXml to have any effect on the RSI entry.
        /// </summary>
        public void ChangePnioVersion(string pnIoVersion)
        {
            if (!string.IsNullOrEmpty(pnIoVersion) && m_PnIoVersion.ToString() != pnIoVersion)
            {
                m_PnIoVersion = new GsdmlVersion(pnIoVersion);
            }
        }

        /// <summary>
        /// This method creates the corresponding XML element.
        /// </summary>
        /// <param name="writer">Reference to XmlWriter.</param>
        public void CreateXml(XmlTextWriter writer)
        {
            // All attributes are written before any child element, because XmlWriter allows
            // attributes only until child content starts; the child helpers therefore run at the
            // end.
            writer.WriteStartElement("InterfaceSubmoduleItem");
            writer.WriteAttributeString("ID", "Interface");
            writer.WriteAttributeString("SubslotNumber", Convert.ToString(m_Subslot));
            // Lowercase hex without padding, for example 255 becomes "0xff".
            writer.WriteAttributeString("SubmoduleIdentNumber", string.Format("0x{0:x}", m_SubmoduleIdentNumber));
            writer.WriteAttributeString("TextId", "Interface");

            writer.WriteAttributeString("NetworkComponentDiagnosisSupported", m_NetworkDiagSupp);
            writer.WriteAttributeString("ParameterizationDisallowed", m_ParamDisallowed);

            // The attribute "SupportedMibs" must be removed for gsdml >= V2.33
            if (string.Compare(m_GsdmlVersion.ToString(), "V2.32", StringComparison.Ordinal) <= 0)
            {
                writer.WriteAttributeString("SupportedMibs", "MIB2");
            }

            writer.WriteAttributeString("SupportedProtocols", "SNMP;LLDP");

            // Boundary flags are written only as "true" and left out otherwise.
            if (m_GsdmlVersion.IsVersionSupported("V2.31"))
            {
                if (m_PtpBoundarySupported)
                {
                    writer.WriteAttributeString("PTP_BoundarySupported", "true");
                }

                if (m_DcpBoundarySupported)
                {
                    writer.WriteAttributeString("DCP_BoundarySupported", "true");
                }

                if (m_MulticastBoundarySupported)
                {
                    writer.WriteAttributeString("MulticastBoundarySupported", "true");
                }

                if (m_MaxFrameStartTime > 0)
                {
                    writer.WriteAttributeString("MaxFrameStartTime", Convert.ToString(m_MaxFrameStartTime));
                }

                if (m_minNrtGap > 0)
                {
                    writer.WriteAttributeString("MinNRT_Gap", Convert.ToString(m_minNrtGap));
                }
            }

            if (m_GsdmlVersion.IsVersionSupported("V2.32") && m_IsIuM5Supported)
            {
                writer.WriteAttributeString("IM5_Supported", "true");
            }

            // Needs both V2.4 and the enabled RSI feature switch.
            if (m_GsdmlVersion.IsVersionSupported("V2.4") && Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
            {
                WriteSupportedServiceProtocolsElement(writer);
            }

            if (m_GsdmlVersion.IsVersionSupported("V2.43"))
            {
                // Blank feature strings are skipped, so an empty collector result writes no
                // attribute.
                if (!string.IsNullOrWhiteSpace(m_DcpFeaturesSupported))
                {
                    writer.WriteAttributeString("DCP_FeaturesSupported", m_DcpFeaturesSupported);
                }

                if (!string.IsNullOrWhiteSpace(m_SnmpFeaturesSupported))
                {
                    writer.WriteAttributeString("SNMP_FeaturesSupported", m_SnmpFeaturesSupported);
                }
            }

            if (m_IsochronousMode)
            {
                writer.WriteAttributeString("IsochroneModeInRT_Classes", "RT_CLASS_3");
            }

            // Builds a ";"-separated list; Irt counts only with sync roles, other classes such as
            // Isoch add nothing, and a null or empty class list gives RT_CLASS_1, e.g. Rt plus Irt
            // with roles gives "RT_CLASS_1;RT_CLASS_3".
            StringBuilder classes = new StringBuilder();

            if (m_RtClasses != null && m_RtClasses.Count > 0)
            {
                foreach (PnIoFrameClass frameClass in m_RtClasses)
                {
                    if (frameClass == PnIoFrameClass.Rt)
                    {
                        classes.Append("RT_CLASS_1");
                        classes.Append(";");
                    }
                    else if (frameClass == PnIoFrameClass.Irt && m_SyncRoles.Count > 0)
                    {
                        classes.Append("RT_CLASS_3");
                        classes.Append(";");
                    }
                }
            }
            else
            {
                classes.Append("RT_CLASS_1");
                classes.Append(";");
            }

            // remove last semicolon
            classes.Remove(classes.Length - 1, 1);
            // Written after the trailing separator has been removed.
            writer.WriteAttributeString("SupportedRT_Classes", classes.ToString());

            if (m_CombinedObjectSupported)
            {
                writer.WriteAttributeString("PDEV_CombinedObjectSupported", "true");
            }

            // The two checks are independent: for example "V2.33" or "V2.4" writes only
            // DelayMeasurementSupported, "V2.43" writes both, and "V2.32" writes neither.
            if (m_Ptcp)
            {
                if (string.Compare(m_GsdmlVersion.ToString(), "V2.32", StringComparison.Ordinal) > 0)
                {
                    writer.WriteAttributeString("DelayMeasurementSupported", "true");
                }

                if (string.Compare(m_GsdmlVersion.ToString(), "V2.42", StringComparison.Ordinal) >= 0)
                {
                    writer.WriteAttributeString("SupportedDelayMeasurements", "PTCP");
                }
            }

            // Child elements follow in a fixed order; each helper may skip its element except
            // ApplicationRelations, which is always written.
            CreateRtClass3Properties(writer);
            CreateSynchronisatioModeElement(writer);
            CreateApplicationRelationsElement(writer);
            CreateMediaRedundancyElement(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// This method adds an GSD object simulating a child to the GSD object.
        /// </summary>
        /// <param name="obj">The Gsd child object.</param>
        /// <param name="type">The child type.</param>
        public void AddChild(IGsdObject obj, ChildType type)
        {
            // The interface item has no children, so adding one is rejected.
            throw new NotSupportedException();
        }

        public string Id
        {
            // The item has no Id of its own; Location exposes the subslot instead.
            get { throw new NotSupportedException(); }
        }

        public int Location
        {
            get { return m_Subslot; }
        }

        public ICollection<IGsdObject> Children(ChildType type)
        {
            throw new NotSupportedException();
        }
        #region Helpers

        private void CreateRtClass3Properties(XmlWriter writer)
        {
            // Bridge delay and IR frame data are always written inside the element; the remaining
            // attributes need V2.31.
            if (RtC3Supported)
            {
                writer.WriteStartElement("RT_Class3Properties");
                writer.WriteAttributeString("MaxBridgeDelay", Convert.ToString(m_MaxBridgeDelay));
                writer.WriteAttributeString("MaxNumberIR_FrameData", Convert.ToString(m_MaxNumberIrFrameData));
                if (m_GsdmlVersion.IsVersionSupported("V2.31"))
                {
                    if (!string.IsNullOrEmpty(m_IrtForwardingMode))
                    {
                        writer.WriteAttributeString("ForwardingMode", m_IrtForwardingMode);
                    }

                    // No empty check is needed, since this string is set whenever Irt is present
                    // and never comes back empty.
                    writer.WriteAttributeString("StartupMode", m_IrtArStartupMode);

                    // 1 writes "Dynamic", 2 writes "Static", and any other value writes nothing.
                    if (m_FragmentationType > 0)
                    {
                        if (m_FragmentationType == 1)
                        {
                            writer.WriteAttributeString("FragmentationType", "Dynamic");
                        }
                        else if (m_FragmentationType == 2)
                        {
                            writer.WriteAttributeString("FragmentationType", "Static");
                        }
                    }

                    if (m_MaxRedPeriodLength > 0)
                    {
                        writer.WriteAttributeString("MaxRedPeriodLength", Convert.ToString(m_MaxRedPeriodLength));
                    }

                    if (m_MinFrameSendOffset > 0)
                    {
                        writer.WriteAttributeString("MinFSO", Convert.ToString(m_MinFrameSendOffset));
                    }

                    if (m_MinRtc3Gap > 0)
                    {
                        writer.WriteAttributeString("MinRTC3_Gap", Convert.ToString(m_MinRtc3Gap));
                    }

                    if (m_MinYellowTime > 0)
                    {
                        writer.WriteAttributeString("MinYellowTime", Convert.ToString(m_MinYellowTime));
                    }

                    if (m_YellowSafetyMargin > 0)
                    {
                        writer.WriteAttributeString("YellowSafetyMargin", Convert.ToString(m_YellowSafetyMargin));
                    }
                }

                writer.WriteEndElement();
            }
        }

        private void CreateSynchronisatioModeElement(XmlWriter writer)
        {
            // With no sync role other than NotSupported, no SynchronisationMode element is
            // written.
            if (!SynchronizationSupported())
            {
                return;
            }

            if (m_RtClasses != null && m_RtClasses.Count > 0)
            {
                // Either Isoch or Irt among the frame classes allows the element.
                if (m_RtClasses.Contains(PnIoFrameClass.Isoch) || m_RtClasses.Contains(PnIoFrameClass.Irt))
                {
                    writer.WriteStartElement("SynchronisationMode");

                    string supportedRoles = string.Empty;
                    // SyncMasterRedundant wins over SyncMaster and SyncMasterCandidate, and
                    // SyncSlave is appended with "+"; for example SyncMasterCandidate plus
                    // SyncSlave gives "SyncMaster+SyncSlave", and a set with neither master role
                    // gives "SyncSlave".
                    if (m_SyncRoles.Contains(PnIrtSyncRole.SyncMasterRedundant))
                    {
                        supportedRoles = m_SyncRoles.Contains(PnIrtSyncRole.SyncSlave) ? "SyncMasterRedundant+SyncSlave" : "SyncMasterRedundant";
                    }
                    else if (m_SyncRoles.Contains(PnIrtSyncRole.SyncMaster) || m_SyncRoles.Contains(PnIrtSyncRole.SyncMasterCandidate))
                    {
                        supportedRoles = m_SyncRoles.Contains(PnIrtSyncRole.SyncSlave) ? "SyncMaster+SyncSlave" : "SyncMaster";
                    }
                    else
                    {
                        supportedRoles = "SyncSlave";
                    }

                    writer.WriteAttributeString("SupportedRole", supportedRoles);
                    writer.WriteAttributeString("MaxLocalJitter", Convert.ToString(m_MaxLocalJitter));
                    writer.WriteAttributeString("T_PLL_MAX", Convert.ToString(m_PllWindow));

                    if (m_Ptcp)
                    {
                        writer.WriteAttributeString("SupportedSyncProtocols", "PTCP");
                    }

                    writer.WriteEndElement();
                }
            }
        }

        private void CreateApplicationRelationsElement(XmlWriter writer)
        {
            writer.WriteStartElement("ApplicationRelations");

            // From V2.31 StartupMode and NumberOfAR are always written; earlier versions write
            // NumberOfAR only above 1, so a single AR is left out.
            if (m_GsdmlVersion.IsVersionSupported("V2.31"))
            {
                writer.WriteAttributeString("StartupMode", m_IoArStartupMode);
                writer.WriteAttributeString("NumberOfAR", Convert.ToString(m_MaxNumberOfAr));
            }
            else if (m_MaxNumberOfAr > 1)
            {
                writer.WriteAttributeString("NumberOfAR", Convert.ToString(m_MaxNumberOfAr));
            }

            // Additional CR counts are written only above 0.
            if (m_NumberOfAdditionalInputCR > 0)
            {
                writer.WriteAttributeString("NumberOfAdditionalInputCR", Convert.ToString(m_NumberOfAdditionalInputCR));
            }

            if (m_NumberOfAdditionalOutputCR > 0)
            {
                writer.WriteAttributeString("NumberOfAdditionalOutputCR", Convert.ToString(m_NumberOfAdditionalOutputCR));
            }

            if (m_GsdmlVersion.IsVersionSupported("V2.99"))
            {
                writer.WriteAttributeString("MaxNumberOfInputCRPerDevice", Convert.ToString(m_MaxNumberOfInputCRPerDevice));
                writer.WriteAttributeString("MaxNumberOfOutputCRPerDevice", Convert.ToString(m_MaxNumberOfOutputCRPerDevice));
            }

            // The Rt timing element is always written; the Irt one follows only when RtC3Supported
            // holds.
            CreateTimingPropertiesElement(writer, PnIoFrameClass.Rt);

            if (RtC3Supported)
            {
                CreateTimingPropertiesElement(writer, PnIoFrameClass.Irt);
            }

            writer.WriteEndElement();
        }

        private void CreateTimingPropertiesElement(XmlWriter writer, PnIoFrameClass frameClass)
        {
            string elementName = string.Empty;
            IList<long> rrNonPow2 = null;
            IList<long> rrPow2 = null;
            IList<long> supportedSendClockFactorList = null;

            // Irt selects the class 3 lists and element name; every other frame class uses the Rt
            // lists.
            if (frameClass == PnIoFrameClass.Irt)
            {
                elementName = "RT_Class3TimingProperties";
                rrNonPow2 = m_SuppRR3NonPow;
                rrPow2 = m_SuppRR3Pow;
                supportedSendClockFactorList = m_SuppScf3;
            }
            else
            {
                elementName = "TimingProperties";
                rrNonPow2 = m_SuppRR12NonPow;
                rrPow2 = m_SuppRR12Pow;
                supportedSendClockFactorList = m_SuppScf12;
            }

            writer.WriteStartElement(elementName);
            writer.WriteAttributeString("PreferredSendClock", m_PreferredSendclock);

            var supportedSendClockList = new StringBuilder();

            // Builds a space-separated SendClock from the selected list with each factor cast to
            // int, e.g. 8, 16 and 32 give "8 16 32"; an empty list writes an empty value.
            if (m_SuppScf12 != null)
            {
                foreach (long scf in supportedSendClockFactorList)
                {
                    int supportedSendClock = (int)scf;

                    supportedSendClockList.Append(supportedSendClock);
                    supportedSendClockList.Append(" ");
                }

                writer.WriteAttributeString("SendClock", supportedSendClockList.ToString().TrimEnd((char[])null));
            }

            // Reduction ratio attributes are written after SendClock, on the same element.
            WriteReductionRatios(rrPow2, rrNonPow2, writer);

            writer.WriteEndElement();
        }

        private GsdmlVersion GetInitialPnIoVersion(IConfigObject interfaceSubmodule)
        {
            var attributeAccess = new AttributeAccessCode();

            // An empty or whitespace value falls back to V2.25.
            var value = interfaceSubmodule.AttributeAccess.GetAnyAttribute<string>("PnIoVersion", attributeAccess, string.Empty);
            if (string.IsNullOrWhiteSpace(value))
            {
                // return assumed ("lowest") version V2.25
                return new GsdmlVersion("V2.25");
            }

            return new GsdmlVersion(value);
        }

        private void WriteSupportedServiceProtocolsElement(XmlWriter writer)
        {
            var serviceProtocols = new StringBuilder();
            if (m_SupportedServiceProtocols != null && m_SupportedServiceProtocols.Count > 0)
            {
                foreach (PnIoSupportedServiceProtocols protocol in m_SupportedServiceProtocols)
                {
                    // RSI needs both the protocol and a PnIo version that supports V2.4; enum
                    // members other than Rsi and Clrpc add nothing.
                    if (protocol == PnIoSupportedServiceProtocols.Rsi && m_PnIoVersion.IsVersionSupported("V2.4"))
                    {
                        serviceProtocols.Append("RSI");
                        serviceProtocols.Append(";");
                    }
                    else if (protocol == PnIoSupportedServiceProtocols.Clrpc)
                    {
                        serviceProtocols.Append("CLRPC");
                        serviceProtocols.Append(";");
                    }
                }

                // Strips the trailing separator only when something was added; for example Clrpc
                // and Rsi with a supporting version give "CLRPC;RSI", while Rsi alone with an
                // older version writes an empty value.
                if (serviceProtocols.Length > 0)
                {
                    serviceProtocols.Remove(serviceProtocols.Length - 1, 1);
                }

                // always overwrite the default value because list could be empty
                writer.WriteAttributeString("SupportedServiceProtocols", serviceProtocols.ToString());
            }
            else
            {
                // A null or empty protocol list always writes "CLRPC".
                writer.WriteAttributeString("SupportedServiceProtocols", "CLRPC");
            }
        }

        // Since GSDMLV2.33 (RFC) :
        // [p456] there shall be no overlapping between the
        //- attributes <ReductionRatioPow2> and <ReductionRatioNonPow2>,
        //- RR value specified there shall be uniquely present in either list

        private void WriteReductionRatios(IList<long> rrPow2, IList<long> rrNonPow2, XmlWriter writer)
        {
            // Splits the ratios into a shared list, a non-power list and a power list, depending
            // on the target version, and writes each non-empty list as its own attribute.
            IList<long> rrNonPow2WithoutRrPow2;
            IList<long> rrPow2ExceptCommon;
            IList<long> rrCommon;

            // From V2.33 common values go to ReductionRatio and the non-power list is dropped
            // entirely: power {1,2,4,8} and non-power {3,4,5} give ReductionRatio "4" and
            // ReductionRatioPow2 "1 2 8", with no non-power attribute.
            if (m_GsdmlVersion.IsVersionSupported("V2.33"))
            {
                rrCommon = rrPow2.Intersect(rrNonPow2).ToList();
                rrPow2ExceptCommon = rrPow2.Except(rrCommon).ToList();
                rrNonPow2WithoutRrPow2 = new List<long>();
            }
            else
            {
                // Before V2.33 both lists are copied unchanged and no common attribute is written.
                rrPow2ExceptCommon = new List<long>(rrPow2);
                rrNonPow2WithoutRrPow2 = new List<long>(rrNonPow2);
                rrCommon = new List<long>();
            }

            // An empty list writes no attribute; values above 512 are skipped, so a list holding
            // only such values writes an empty attribute.
            Action<IList<long>, string> writeRRsToChild = (reductionRatios, attribute) =>
            {
                var rrs = new StringBuilder();

                if (reductionRatios.Count > 0)
                {
                    foreach (long item in reductionRatios)
                    {
                        int rr = (int)item;

                        // it is not allowed to have a "SendClock" with a value which is greater than "512"
                        if (rr <= 512)
                        {
                            rrs.Append(rr);
                            rrs.Append(" ");
                        }
                    }
                    writer.WriteAttributeString(attribute, rrs.ToString().TrimEnd((char[])null));
                }
            };

            // Attributes are written in the order ReductionRatio, ReductionRatioNonPow2,
            // ReductionRatioPow2.
            writeRRsToChild(rrCommon, "ReductionRatio");
            writeRRsToChild(rrNonPow2WithoutRrPow2, "ReductionRatioNonPow2");
            writeRRsToChild(rrPow2ExceptCommon, "ReductionRatioPow2");
        }

        private void CreateMediaRedundancyElement(XmlWriter writer)
        {
            // The whole MediaRedundancy element depends on PnMrpSupported.
            if (m_MrpSupported)
            {
                writer.WriteStartElement("MediaRedundancy");

                // SupportedRole is left out when no roles were read.
                if (m_MrpRoles != null && m_MrpRoles.Count > 0)
                {
                    IList<string> roles = new List<string>();

                    //GSDML XSD configured the order should be 'Manager (Auto)', 'Manager', then 'Client ' here.
                    foreach (PnMrpRole role in m_MrpRoles)
                    {
                        // Each role name is added at most once; roles other than Manager,
                        // AutoManager and Client are ignored.
                        switch (role)
                        {
                            case PnMrpRole.Manager:
                                if (!roles.Contains("Manager"))
                                {
                                    roles.Add("Manager");
                                }

                                break;
                            case PnMrpRole.AutoManager:
                                {
                                    // Before V2.31 AutoManager is written as plain "Manager".
                                    if (m_GsdmlVersion.IsVersionSupported("V2.31") == false)
                                    {
                                        if (!roles.Contains("Manager"))
                                        {
                                            roles.Add("Manager");
                                        }
                                    }
                                    else
                                    {
                                        if (!roles.Contains("Manager (Auto)"))
                                        {
                                            // Insertion at the front places the auto role first,
                                            // e.g. Manager, Client and AutoManager give "Manager
                                            // (Auto);Manager;Client".
                                            roles.Insert(0, "Manager (Auto)");
                                        }
                                    }
                                }

                                break;
                            case PnMrpRole.Client:
                                if (!roles.Contains("Client"))
                                {
                                    roles.Add("Client");
                                }

                                break;
                        }
                    }

                    var supportedRoles = new StringBuilder();
                    foreach (string role in roles)
                    {
                        supportedRoles.Append(role);
                        supportedRoles.Append(";");
                    }

                    string strSupportedRole = supportedRoles.ToString();

                    // Trim removes the trailing separator left by the loop.
                    writer.WriteAttributeString("SupportedRole", strSupportedRole.Trim(';'));
                }

                if (m_GsdmlVersion.IsVersionSupported("V2.31"))
                {
                    // AutoManager exists only when the export flag was set, so the instance count
                    // is written only then.
                    if (m_MrpRoles.Contains(PnMrpRole.AutoManager))
                    {
                        writer.WriteAttributeString("MaxMRP_Instances", Convert.ToString(m_MaxMrpInstances));
                    }

                    // MRPD and MRT also require RtC3Supported.
                    if (RtC3Supported)
                    {
                        if (m_MrpdSupported)
                        {
                            writer.WriteAttributeString("MRPD_Supported", "true");
                        }

                        if (m_MrtSupported)
                        {
                            writer.WriteAttributeString("MRT_Supported", "true");
                        }
                    }
                }

                if (m_AddMediaRedProtSupported)
                {
                    writer.WriteAttributeString("AdditionalProtocolsSupported", "true");
                }

                if (m_GsdmlVersion.IsVersionSupported("V2.33") && m_AdditionalForwardingRulesSupported)
                {
                    writer.WriteAttributeString("AdditionalForwardingRulesSupported", "true");
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Joins the parsed forwarding modes with ";" and returns an empty string when the
        /// attribute can't be read; text that names no member throws through Enum.Parse.
        /// </summary>
        private static string GetForwardingModeStringValue(IConfigObject interfaceSubmodule)
        {
            var stringValue = new StringBuilder();

            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            ICompositeAttribute attrValue = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIrtForwardingMode/Enumerated", attributeAccess, null);

            if (attributeAccess.IsOkay)
            {
                foreach (ICompositeAttribute item in attrValue.Children)
                {
                    PnIrtForwardingMode mode = (PnIrtForwardingMode)Enum.Parse(typeof(PnIrtForwardingMode), item.Value, true);

                    // The separator is added before every item after the first, even when that
                    // item then adds no text.
                    if (stringValue.Length > 0)
                    {
                        stringValue.Append(";");
                    }

                    if (mode == PnIrtForwardingMode.Absolute)
                    {
                        stringValue.Append("Absolute");
                    }
                    else if (mode == PnIrtForwardingMode.Relative)
                    {
                        stringValue.Append("Relative");
                    }
                }
            }

            return stringValue.ToString();
        }

        /// <summary>
        /// Same pattern for startup modes, e.g. Advanced and Legacy give "Advanced;Legacy"; an
        /// unreadable attribute or one with no children gives "Legacy".
        /// </summary>
        private static string GetStartupModeStringValue(IConfigObject interfaceSubmodule, string attributeName)
        {
            var stringValue = new StringBuilder();

            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            ICompositeAttribute attrValue = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + attributeName + "/Enumerated", attributeAccess, null);

            if (attributeAccess.IsOkay)
            {
                foreach (ICompositeAttribute item in attrValue.Children)
                {
                    PnIoArStartupMode mode = (PnIoArStartupMode)Enum.Parse(typeof(PnIoArStartupMode), item.Value, true);

                    if (stringValue.Length > 0)
                    {
                        stringValue.Append(";");
                    }

                    if (mode == PnIoArStartupMode.Advanced)
                    {
                        stringValue.Append("Advanced");
                    }
                    else if (mode == PnIoArStartupMode.Legacy)
                    {
                        stringValue.Append("Legacy");
                    }
                }
            }

            if (stringValue.Length == 0)
            {
                stringValue.Append("Legacy");
            }

            return stringValue.ToString();
        }

        private bool SynchronizationSupported()
        {
            // True when any sync role differs from NotSupported; an empty list gives false.
            return m_SyncRoles.Any(syncRole => (int)syncRole != (uint)PnIrtSyncRole.NotSupported);
        }

        private string GetSupportedDcpFeaturesString(
            ICoreObject interfaceSubmodule,
            IIDeviceNavigation navigation,
            IIDeviceAttributeUtility attributeUtility)
        {
            // Wraps a single DCP reject-set item in a collector and returns the string it builds
            // for the interface's core object.
            IGsdAttributeItem attributeChecker = new Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass.DcpRejectSetAttributeItem(navigation, attributeUtility);
            var collector = new GsdAttributeItemCollector();
            collector.AddAttributeItem(attributeChecker);
            return collector.BuildCollectionString(interfaceSubmodule);
        }

        private string GetSupportedSnmpFeaturesString(
            ICoreObject interfaceSubmodule,
            IIDeviceNavigation navigation,
            IIDeviceAttributeUtility attributeUtility)
        {
            // The factory picks the SNMP item for the target version, which is already set because
            // the constructor assigns m_GsdmlVersion first.
            IGsdAttributeItem attributeChecker = new Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass.SnmpAdjustAttributeItemFactory(navigation, attributeUtility).Create(m_GsdmlVersion);
            var collector = new GsdAttributeItemCollector();
            collector.AddAttributeItem(attributeChecker);
            return collector.BuildCollectionString(interfaceSubmodule);
        }

        #endregion
    }
}
