/*
 * Serves images and strings from resources through static, read-only properties, one per resource
 * key. Every getter passes a key literal spelled like its own name, together with the shared
 * static resourceCulture, to the shared static ResourceManager. Image getters call GetObject and
 * cast the result to System.Drawing.Icon, or to System.Drawing.Bitmap for ICO_PE_Goto alone;
 * string getters call GetString and return its result unchanged. No getter caches, checks or
 * transforms anything, so each read is a fresh lookup that reflects resourceCulture at that
 * moment. The getters share no state of their own and need no call order, so any of them may be
 * read first or alone.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions {
    internal partial class PNFunctions {
        
        /// <summary>
        /// This is a static getter with no backing field, so reading it twice runs two lookups. A
        /// caller that needs the same image across several uses should keep the first result rather
        /// than read the property again.
        /// </summary>
        internal static System.Drawing.Icon ICO_HWCN_IoSystem {
            get {
                // The result is held as object, so the key alone does not fix its type. The
                // literal here is what gets looked up: renaming the property leaves this literal,
                // and so the lookup, unchanged, while editing the literal changes which entry is
                // requested.
                object obj = ResourceManager.GetObject("ICO_HWCN_IoSystem", resourceCulture);
                // With this explicit cast, a null result passes through as null. An entry of any
                // other type, for example a Bitmap stored under this key, throws
                // InvalidCastException here inside the getter, before the caller receives
                // anything.
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        /// ICO_HWCN_INTERCONNECTION and ICO_HWCN_NO_INTERCONNECTION are two unrelated keys, and
        /// neither getter falls back to the other. Code that uses one of the pair picks it purely
        /// by which property it reads.
        /// </summary>
        internal static System.Drawing.Icon ICO_HWCN_INTERCONNECTION {
            get {
                object obj = ResourceManager.GetObject("ICO_HWCN_INTERCONNECTION", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon ICO_HWCN_NO_INTERCONNECTION {
            get {
                // The NO_ key is looked up with the same resourceCulture as every other getter, so
                // a change of culture affects this image and its INTERCONNECTION counterpart
                // together.
                object obj = ResourceManager.GetObject("ICO_HWCN_NO_INTERCONNECTION", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        /// Despite its ICO_ prefix, this getter casts to System.Drawing.Bitmap, unlike the other
        /// eight image getters, which cast to System.Drawing.Icon. Callers therefore get a Bitmap
        /// and cannot assign it where an Icon is expected without converting it.
        /// </summary>
        internal static System.Drawing.Bitmap ICO_PE_Goto {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_Goto", resourceCulture);
                // The entry stored under ICO_PE_Goto has to be a Bitmap. An Icon does not derive
                // from Bitmap, and no user-defined conversion applies to an object-typed value, so
                // an Icon here would make this cast throw InvalidCastException.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// ICO_PE_InfoError shares the ICO_PE_ prefix with ICO_PE_Goto yet casts to Icon. The
        /// prefix says nothing about the type; only the cast in each getter does, so check the cast
        /// before copying a neighbouring getter.
        /// </summary>
        internal static System.Drawing.Icon ICO_PE_InfoError {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_InfoError", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        /// This uses the same Icon cast as ICO_PE_InfoError. A null lookup result reaches the
        /// caller as null, so any null check belongs to the caller.
        /// </summary>
        internal static System.Drawing.Icon ICO_PE_StatusFailsafe {
            get {
                object obj = ResourceManager.GetObject("ICO_PE_StatusFailsafe", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        /// IOCommRight, IOCommBidi and IOCommLeft are three keys without the ICO_ prefix, each
        /// looked up independently. Swapping two of their key literals would silently swap which
        /// image each property returns, with no compile error.
        /// </summary>
        internal static System.Drawing.Icon IOCommRight {
            get {
                object obj = ResourceManager.GetObject("IOCommRight", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon IOCommBidi {
            get {
                object obj = ResourceManager.GetObject("IOCommBidi", resourceCulture);
                // Right, Bidi and Left all cast to Icon. If one of the three entries were stored
                // as another type, only that one property would throw; the other two would keep
                // working.
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon IOCommLeft {
            get {
                object obj = ResourceManager.GetObject("IOCommLeft", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        /// This is the first of ten IOROUTER_ getters. String getters call GetString, which is
        /// already typed string, so there is no cast and no InvalidCastException path. Whatever
        /// GetString yields, including null, is returned as it is.
        /// </summary>
        internal static string IOROUTER_OVERLAPPING_BEGIN_END_DIFF_AREA {
            get {
                return ResourceManager.GetString("IOROUTER_OVERLAPPING_BEGIN_END_DIFF_AREA", resourceCulture);
            }
        }
        
        /// <summary>
        /// IOROUTER_OVERLAPPING_BEGIN_END is the shorter sibling of
        /// IOROUTER_OVERLAPPING_BEGIN_END_DIFF_AREA. Each getter passes only its own complete
        /// literal, so neither getter ever requests the other's key or substitutes for it.
        /// </summary>
        internal static string IOROUTER_OVERLAPPING_BEGIN_END {
            get {
                return ResourceManager.GetString("IOROUTER_OVERLAPPING_BEGIN_END", resourceCulture);
            }
        }
        
        /// <summary>
        /// This property is static and getter-only, so no caller can replace its text. Changing
        /// what it returns means editing the resource entry under IOROUTER_NO_CORRESPONDING_MODULE,
        /// not this code.
        /// </summary>
        internal static string IOROUTER_NO_CORRESPONDING_MODULE {
            get {
                return ResourceManager.GetString("IOROUTER_NO_CORRESPONDING_MODULE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each access reads resourceCulture anew. A string already fetched into a variable keeps
        /// its old text after resourceCulture changes, because strings are immutable and the getter
        /// is not called again.
        /// </summary>
        internal static string IOROUTER_INCOMPATIBLE_IOTYPES {
            get {
                return ResourceManager.GetString("IOROUTER_INCOMPATIBLE_IOTYPES", resourceCulture);
            }
        }
        
        /// <summary>
        /// IOROUTER_INCORRECT_LENGTH and IOROUTER_LENGTH_OVERFLOW, below, are separate keys with no
        /// shared logic here. Which one applies is decided entirely by the code that reads them.
        /// </summary>
        internal static string IOROUTER_INCORRECT_LENGTH {
            get {
                return ResourceManager.GetString("IOROUTER_INCORRECT_LENGTH", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal passed to GetString is used exactly as written, and the property name plays
        /// no part in the lookup. Changing even the case of one letter in the literal changes the
        /// key that is requested.
        /// </summary>
        internal static string IOROUTER_INVALID_VALUE {
            get {
                return ResourceManager.GetString("IOROUTER_INVALID_VALUE", resourceCulture);
            }
        }
        
        internal static string IOROUTER_LENGTH_OVERFLOW {
            get {
                return ResourceManager.GetString("IOROUTER_LENGTH_OVERFLOW", resourceCulture);
            }
        }
        
        /// <summary>
        /// Being internal, IOROUTER_MISSING_ATTRIBUTES and its neighbours can be read only from
        /// code in the same assembly.
        /// </summary>
        internal static string IOROUTER_MISSING_ATTRIBUTES {
            get {
                return ResourceManager.GetString("IOROUTER_MISSING_ATTRIBUTES", resourceCulture);
            }
        }
        
        /// <summary>
        /// No formatting is applied to the result. If the stored text contains format placeholders,
        /// they come back unfilled for the caller to fill.
        /// </summary>
        internal static string IOROUTER_ORPHANED_RELATION {
            get {
                return ResourceManager.GetString("IOROUTER_ORPHANED_RELATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last getter of the IOROUTER_ group. Like the rest, it does nothing beyond
        /// the one lookup and returns text only.
        /// </summary>
        internal static string IOROUTER_CANT_CREATE_TRANSFER_MODULE {
            get {
                return ResourceManager.GetString("IOROUTER_CANT_CREATE_TRANSFER_MODULE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_Medium and Heading_MediumDuplex are distinct keys, and the longer one is not
        /// built from the shorter. Editing the Heading_Medium entry therefore leaves the
        /// Heading_MediumDuplex text as it was.
        /// </summary>
        internal static string Heading_Medium {
            get {
                return ResourceManager.GetString("Heading_Medium", resourceCulture);
            }
        }
        
        internal static string Heading_MediumDuplex {
            get {
                return ResourceManager.GetString("Heading_MediumDuplex", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_RedundancyLevel and Heading_RedundancyRole differ only in the last word. A
        /// mistyped literal would still compile and simply fetch the other entry, so compare
        /// literal and name when editing either one.
        /// </summary>
        internal static string Heading_RedundancyLevel {
            get {
                return ResourceManager.GetString("Heading_RedundancyLevel", resourceCulture);
            }
        }
        
        internal static string Heading_RedundancyRole {
            get {
                return ResourceManager.GetString("Heading_RedundancyRole", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Sync keys start here and continue through Heading_SyncMaster and
        /// Heading_SecondarySyncMaster, mixed with unrelated keys. Find them by full name rather
        /// than by position.
        /// </summary>
        internal static string Heading_SyncType {
            get {
                return ResourceManager.GetString("Heading_SyncType", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_Name is one of several name-like keys, alongside Heading_NameLabel,
        /// Heading_NameOfStation, Heading_SharedColumn_Name and Heading_PartnerPorts_Name. Each
        /// returns its own entry, so using one in place of another changes the text returned.
        /// </summary>
        internal static string Heading_Name {
            get {
                return ResourceManager.GetString("Heading_Name", resourceCulture);
            }
        }
        
        internal static string Heading_SyncRole {
            get {
                return ResourceManager.GetString("Heading_SyncRole", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_SyncSlave and Heading_SyncMaster, further down, are independent getters; no code
        /// here pairs them.
        /// </summary>
        internal static string Heading_SyncSlave {
            get {
                return ResourceManager.GetString("Heading_SyncSlave", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_Station_DeviceNames, Heading_Station_Devices and, further down,
        /// Heading_Station_IoSystems share the Heading_Station_ stem but nothing else. Each getter
        /// requests only its own full key.
        /// </summary>
        internal static string Heading_Station_DeviceNames {
            get {
                return ResourceManager.GetString("Heading_Station_DeviceNames", resourceCulture);
            }
        }
        
        internal static string Heading_Station_Devices {
            get {
                return ResourceManager.GetString("Heading_Station_Devices", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_NotAssigned returns text that follows resourceCulture. Comparing that text
        /// against a fixed literal would give different results under different cultures.
        /// </summary>
        internal static string Heading_NotAssigned {
            get {
                return ResourceManager.GetString("Heading_NotAssigned", resourceCulture);
            }
        }
        
        internal static string Heading_SyncMaster {
            get {
                return ResourceManager.GetString("Heading_SyncMaster", resourceCulture);
            }
        }
        
        internal static string Heading_Number {
            get {
                return ResourceManager.GetString("Heading_Number", resourceCulture);
            }
        }
        
        /// <summary>
        /// Four keys share the SendClock stem: Heading_SendClock, Heading_SendClockDescription,
        /// Heading_SendClockMs and Heading_SendClockLabel. Each is fetched separately, so updating
        /// one entry does not update the other three.
        /// </summary>
        internal static string Heading_SendClock {
            get {
                return ResourceManager.GetString("Heading_SendClock", resourceCulture);
            }
        }
        
        internal static string Heading_SendClockDescription {
            get {
                return ResourceManager.GetString("Heading_SendClockDescription", resourceCulture);
            }
        }
        
        internal static string Heading_Synchronization {
            get {
                return ResourceManager.GetString("Heading_Synchronization", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_SecondarySyncMaster has its own entry. It is not produced by prefixing the
        /// Heading_SyncMaster text at run time.
        /// </summary>
        internal static string Heading_SecondarySyncMaster {
            get {
                return ResourceManager.GetString("Heading_SecondarySyncMaster", resourceCulture);
            }
        }
        
        internal static string Heading_Output {
            get {
                return ResourceManager.GetString("Heading_Output", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_Partner, Heading_PartnerPort and Heading_PartnerPorts are three separate keys
        /// despite the shared stem. The singular and plural forms do not share an entry.
        /// </summary>
        internal static string Heading_Partner {
            get {
                return ResourceManager.GetString("Heading_Partner", resourceCulture);
            }
        }
        
        internal static string Heading_SubnetMask {
            get {
                return ResourceManager.GetString("Heading_SubnetMask", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_NotSynchronized sits apart from Heading_Synchronization. The negative form is a
        /// key of its own, not a prefix added by code.
        /// </summary>
        internal static string Heading_NotSynchronized {
            get {
                return ResourceManager.GetString("Heading_NotSynchronized", resourceCulture);
            }
        }
        
        internal static string Heading_NameOfStation {
            get {
                return ResourceManager.GetString("Heading_NameOfStation", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Label suffix on Heading_WlanParamLabel appears on many keys in this class, each a
        /// separate entry. No code here appends the suffix or strips it.
        /// </summary>
        internal static string Heading_WlanParam {
            get {
                return ResourceManager.GetString("Heading_WlanParam", resourceCulture);
            }
        }
        
        internal static string Heading_WlanParamLabel {
            get {
                return ResourceManager.GetString("Heading_WlanParamLabel", resourceCulture);
            }
        }
        
        internal static string Heading_Monitor {
            get {
                return ResourceManager.GetString("Heading_Monitor", resourceCulture);
            }
        }
        
        internal static string Heading_SendClockMs {
            get {
                return ResourceManager.GetString("Heading_SendClockMs", resourceCulture);
            }
        }
        
        internal static string Heading_SyncModeLabel {
            get {
                return ResourceManager.GetString("Heading_SyncModeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_SyncDomainDnsName and Heading_SyncDomainName, below, parallel
        /// Heading_MrpDomainDnsName and Heading_MrpDomainName later in the class. All four are
        /// independent, so a text change in one family does not carry over to the other.
        /// </summary>
        internal static string Heading_SyncDomainDnsName {
            get {
                return ResourceManager.GetString("Heading_SyncDomainDnsName", resourceCulture);
            }
        }
        
        internal static string Heading_Participants {
            get {
                return ResourceManager.GetString("Heading_Participants", resourceCulture);
            }
        }
        
        internal static string Heading_SyncDomainName {
            get {
                return ResourceManager.GetString("Heading_SyncDomainName", resourceCulture);
            }
        }
        
        internal static string Heading_PortLabel {
            get {
                return ResourceManager.GetString("Heading_PortLabel", resourceCulture);
            }
        }
        
        internal static string Heading_NameLabel {
            get {
                return ResourceManager.GetString("Heading_NameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_SyncDomains and Heading_NewSyncDomain, near the end, are separate keys. The
        /// plural is not formed from any singular entry.
        /// </summary>
        internal static string Heading_SyncDomains {
            get {
                return ResourceManager.GetString("Heading_SyncDomains", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_NoPNOPMode and Heading_PNOperatingMode are read separately. This class holds no
        /// logic choosing between them; that choice belongs to the callers.
        /// </summary>
        internal static string Heading_NoPNOPMode {
            get {
                return ResourceManager.GetString("Heading_NoPNOPMode", resourceCulture);
            }
        }
        
        internal static string Heading_PNOperatingMode {
            get {
                return ResourceManager.GetString("Heading_PNOperatingMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Heading_PnIo keys in this stretch keep their mixed capitalization in both the
        /// property name and the literal. GetString receives the literal unchanged.
        /// </summary>
        internal static string Heading_PnIoKeepARAtError {
            get {
                return ResourceManager.GetString("Heading_PnIoKeepARAtError", resourceCulture);
            }
        }
        
        internal static string Heading_UseNameInDeviceController {
            get {
                return ResourceManager.GetString("Heading_UseNameInDeviceController", resourceCulture);
            }
        }
        
        internal static string Heading_PnIoControllerofIoSystem {
            get {
                return ResourceManager.GetString("Heading_PnIoControllerofIoSystem", resourceCulture);
            }
        }
        
        internal static string Heading_UseRsiProtocol {
            get {
                return ResourceManager.GetString("Heading_UseRsiProtocol", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_TimeToLabel, Heading_TiToValuesLabel and Heading_TimeTiLabel have similar names
        /// but three different literals. Because lookups go by string, mixing them up compiles fine
        /// and shows up only at run time as different text.
        /// </summary>
        internal static string Heading_TimeToLabel {
            get {
                return ResourceManager.GetString("Heading_TimeToLabel", resourceCulture);
            }
        }
        
        internal static string Heading_PnIoOptionalDevice {
            get {
                return ResourceManager.GetString("Heading_PnIoOptionalDevice", resourceCulture);
            }
        }
        
        internal static string Heading_TiToValuesLabel {
            get {
                return ResourceManager.GetString("Heading_TiToValuesLabel", resourceCulture);
            }
        }
        
        internal static string Heading_SendClockLabel {
            get {
                return ResourceManager.GetString("Heading_SendClockLabel", resourceCulture);
            }
        }
        
        internal static string Heading_TimeTiLabel {
            get {
                return ResourceManager.GetString("Heading_TimeTiLabel", resourceCulture);
            }
        }
        
        internal static string Heading_UseSendClockOfPNInterfaceX {
            get {
                return ResourceManager.GetString("Heading_UseSendClockOfPNInterfaceX", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_TimeSyncOverPTCP and Heading_TimeSyncOverPTCPDomain, further down, differ by the
        /// Domain suffix, and each is its own entry.
        /// </summary>
        internal static string Heading_TimeSyncOverPTCP {
            get {
                return ResourceManager.GetString("Heading_TimeSyncOverPTCP", resourceCulture);
            }
        }
        
        internal static string Heading_SignalDelayTime {
            get {
                return ResourceManager.GetString("Heading_SignalDelayTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_WatchdogFactor belongs with Heading_Watchdog, Heading_WatchdogFactorPre,
        /// Heading_WatchdogFactorPost and Heading_Watchdog_Section later on. These are five
        /// separate entries, and none is composed from another here.
        /// </summary>
        internal static string Heading_WatchdogFactor {
            get {
                return ResourceManager.GetString("Heading_WatchdogFactor", resourceCulture);
            }
        }
        
        internal static string Heading_PnIoAddressTailoring {
            get {
                return ResourceManager.GetString("Heading_PnIoAddressTailoring", resourceCulture);
            }
        }
        
        internal static string Heading_OperateInIsochronousMode {
            get {
                return ResourceManager.GetString("Heading_OperateInIsochronousMode", resourceCulture);
            }
        }
        
        internal static string Heading_PnIoProgrammablePeer {
            get {
                return ResourceManager.GetString("Heading_PnIoProgrammablePeer", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_PnIrtSignalDelayMonitoringActivated and Heading_SignalDelayTime, above, share no
        /// code. Each getter is a single, independent lookup.
        /// </summary>
        internal static string Heading_PnIrtSignalDelayMonitoringActivated {
            get {
                return ResourceManager.GetString("Heading_PnIrtSignalDelayMonitoringActivated", resourceCulture);
            }
        }
        
        internal static string Heading_PermitUsageOfFastForwarding {
            get {
                return ResourceManager.GetString("Heading_PermitUsageOfFastForwarding", resourceCulture);
            }
        }
        
        internal static string Heading_PDEV_Param_Decentral {
            get {
                return ResourceManager.GetString("Heading_PDEV_Param_Decentral", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_TcpKeepAliveText and Heading_TcpKeepAliveCheckBoxText are two entries whose
        /// getters differ only in the literal they pass.
        /// </summary>
        internal static string Heading_TcpKeepAliveText {
            get {
                return ResourceManager.GetString("Heading_TcpKeepAliveText", resourceCulture);
            }
        }
        
        internal static string Heading_TcpKeepAliveCheckBoxText {
            get {
                return ResourceManager.GetString("Heading_TcpKeepAliveCheckBoxText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_MilliSeconds, Heading_MicroSeconds, Heading_Seconds and, further down,
        /// Heading_Ms are four separate entries. Switching a caller from one to another changes
        /// which stored text it receives.
        /// </summary>
        internal static string Heading_MilliSeconds {
            get {
                return ResourceManager.GetString("Heading_MilliSeconds", resourceCulture);
            }
        }
        
        internal static string Heading_MicroSeconds {
            get {
                return ResourceManager.GetString("Heading_MicroSeconds", resourceCulture);
            }
        }
        
        internal static string Heading_Seconds {
            get {
                return ResourceManager.GetString("Heading_Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_RingInterconnections starts the ring and Mrp keys, which run down to
        /// Heading_NewMrpInterconnectionDomain with other keys in between. The names are close, so
        /// compare the whole literal when picking one.
        /// </summary>
        internal static string Heading_RingInterconnections {
            get {
                return ResourceManager.GetString("Heading_RingInterconnections", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_RingPort1Name and Heading_RingPort2Name differ by one digit. Swapping the digits
        /// in the two literals would swap the two texts with no compile error.
        /// </summary>
        internal static string Heading_RingPort1Name {
            get {
                return ResourceManager.GetString("Heading_RingPort1Name", resourceCulture);
            }
        }
        
        internal static string Heading_RingPort2Name {
            get {
                return ResourceManager.GetString("Heading_RingPort2Name", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_MrpInterfacesInRings pairs with Heading_MrpInterfacesOutRings near the end, and
        /// the two are separate entries.
        /// </summary>
        internal static string Heading_MrpInterfacesInRings {
            get {
                return ResourceManager.GetString("Heading_MrpInterfacesInRings", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_ProfinetInterface, Heading_ProfinetIOSystem and, further down, Heading_Profinet
        /// share a stem but are looked up independently.
        /// </summary>
        internal static string Heading_ProfinetInterface {
            get {
                return ResourceManager.GetString("Heading_ProfinetInterface", resourceCulture);
            }
        }
        
        internal static string Heading_ProfinetIOSystem {
            get {
                return ResourceManager.GetString("Heading_ProfinetIOSystem", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_MrpDomains, Heading_MrpDomain and Heading_NewMrpDomain are three distinct keys.
        /// The singular, plural and New forms each need their own entry for resourceCulture.
        /// </summary>
        internal static string Heading_MrpDomains {
            get {
                return ResourceManager.GetString("Heading_MrpDomains", resourceCulture);
            }
        }
        
        internal static string Heading_MrpDomainName {
            get {
                return ResourceManager.GetString("Heading_MrpDomainName", resourceCulture);
            }
        }
        
        internal static string Heading_MrpDevices {
            get {
                return ResourceManager.GetString("Heading_MrpDevices", resourceCulture);
            }
        }
        
        internal static string Heading_MrpDomainSettings {
            get {
                return ResourceManager.GetString("Heading_MrpDomainSettings", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInstance {
            get {
                return ResourceManager.GetString("Heading_MrpInstance", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_MrpRole and Heading_MrpInterconnectionRole are different keys; their similar
        /// endings do not make them share text.
        /// </summary>
        internal static string Heading_MrpRole {
            get {
                return ResourceManager.GetString("Heading_MrpRole", resourceCulture);
            }
        }
        
        internal static string Heading_MrpRing {
            get {
                return ResourceManager.GetString("Heading_MrpRing", resourceCulture);
            }
        }
        
        internal static string Heading_MrpRings {
            get {
                return ResourceManager.GetString("Heading_MrpRings", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_MrpRingport1 spells Ringport with a lowercase p, unlike Heading_RingPort1Name.
        /// The literal goes to GetString exactly as written, so that capitalization is part of the
        /// requested key.
        /// </summary>
        internal static string Heading_MrpRingport1 {
            get {
                return ResourceManager.GetString("Heading_MrpRingport1", resourceCulture);
            }
        }
        
        internal static string Heading_MrpRingport2 {
            get {
                return ResourceManager.GetString("Heading_MrpRingport2", resourceCulture);
            }
        }
        
        internal static string Heading_Ms {
            get {
                return ResourceManager.GetString("Heading_Ms", resourceCulture);
            }
        }
        
        internal static string Heading_MrpManagerOutsideOfProject {
            get {
                return ResourceManager.GetString("Heading_MrpManagerOutsideOfProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_MrpNumberOfManagers, Heading_MrpNumberOfManagersAuto and
        /// Heading_MrpNumberOfClients are three entries. No count is computed here; the getters
        /// only return text.
        /// </summary>
        internal static string Heading_MrpNumberOfManagers {
            get {
                return ResourceManager.GetString("Heading_MrpNumberOfManagers", resourceCulture);
            }
        }
        
        internal static string Heading_MrpNumberOfManagersAuto {
            get {
                return ResourceManager.GetString("Heading_MrpNumberOfManagersAuto", resourceCulture);
            }
        }
        
        internal static string Heading_MrpNumberOfClients {
            get {
                return ResourceManager.GetString("Heading_MrpNumberOfClients", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Heading_MrpInterconnection keys from here on are many and long. Since each literal
        /// equals its property name, searching the resources for a property name finds the entry
        /// that property reads.
        /// </summary>
        internal static string Heading_MrpInterconnectionDomains {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionDomains", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionGoToDevice {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionGoToDevice", resourceCulture);
            }
        }
        
        internal static string Heading_MrpDomain {
            get {
                return ResourceManager.GetString("Heading_MrpDomain", resourceCulture);
            }
        }
        
        internal static string Heading_NewMrpDomain {
            get {
                return ResourceManager.GetString("Heading_NewMrpDomain", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionDomainName {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionDomainName", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionRole {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionRole", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionAdmitPartialTopology {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionAdmitPartialTopology", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionParticipants {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionParticipants", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionDelayStartFor {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionDelayStartFor", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_MrpInterconnectionPrimaryMrpDomain and
        /// Heading_MrpInterconnectionSecondaryMrpDomain differ only by Primary and Secondary. The
        /// same holds for the PrimaryCoupledClient and SecondaryCoupledClient pair below.
        /// </summary>
        internal static string Heading_MrpInterconnectionPrimaryMrpDomain {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionPrimaryMrpDomain", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionSecondaryMrpDomain {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionSecondaryMrpDomain", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionPrimaryClient {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionPrimaryClient", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionPrimaryCoupledClient {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionPrimaryCoupledClient", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionSecondaryCoupledClient {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionSecondaryCoupledClient", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionPortWithRole {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionPortWithRole", resourceCulture);
            }
        }
        
        /// <summary>
        /// Three ID-like keys follow: Heading_MrpInterconnectionID,
        /// Heading_MrpInterconnectionIDForConfigSection and Heading_MrpInterconnectionIdGrid, the
        /// last with a lowercase d. Each literal is passed as written, so changing its casing
        /// changes the key that is requested.
        /// </summary>
        internal static string Heading_MrpInterconnectionID {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionID", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionIDForConfigSection {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionIDForConfigSection", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionIdGrid {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionIdGrid", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionManager {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionManager", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_PartnerPort is separate from Heading_PartnerPorts and Heading_SelectPartnerPort.
        /// No plural or prefix is formed by code.
        /// </summary>
        internal static string Heading_PartnerPort {
            get {
                return ResourceManager.GetString("Heading_PartnerPort", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionDomain {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionDomain", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionDevices {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionDevices", resourceCulture);
            }
        }
        
        internal static string Heading_NewMrpInterconnectionDomain {
            get {
                return ResourceManager.GetString("Heading_NewMrpInterconnectionDomain", resourceCulture);
            }
        }
        
        internal static string Heading_PortInterconnection {
            get {
                return ResourceManager.GetString("Heading_PortInterconnection", resourceCulture);
            }
        }
        
        internal static string Heading_SelectPartnerPort {
            get {
                return ResourceManager.GetString("Heading_SelectPartnerPort", resourceCulture);
            }
        }
        
        internal static string Heading_SelectIoSystem {
            get {
                return ResourceManager.GetString("Heading_SelectIoSystem", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first of these keys is spelled Bandwith, while Heading_ReservedIrtBandwidth and
        /// Heading_ReservedIrtBandwidthLabel use Bandwidth. Renaming only the property leaves the
        /// lookup unchanged, whereas editing the literal changes which entry is requested.
        /// </summary>
        internal static string Heading_ReservedBandwith {
            get {
                return ResourceManager.GetString("Heading_ReservedBandwith", resourceCulture);
            }
        }
        
        internal static string Heading_PortGeneral {
            get {
                return ResourceManager.GetString("Heading_PortGeneral", resourceCulture);
            }
        }
        
        internal static string Heading_PartnerPorts {
            get {
                return ResourceManager.GetString("Heading_PartnerPorts", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_PartnerPorts_Name and Heading_PartnerPorts_Active put an underscore before the
        /// last part. The underscore is part of the literal and so part of the requested key.
        /// </summary>
        internal static string Heading_PartnerPorts_Name {
            get {
                return ResourceManager.GetString("Heading_PartnerPorts_Name", resourceCulture);
            }
        }
        
        internal static string Heading_PartnerPorts_Active {
            get {
                return ResourceManager.GetString("Heading_PartnerPorts_Active", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_MonitorPartnerPortActivated and Heading_MonitorPartnerPortDeactivated are two
        /// entries. No code here derives one state's text from the other's.
        /// </summary>
        internal static string Heading_MonitorPartnerPortActivated {
            get {
                return ResourceManager.GetString("Heading_MonitorPartnerPortActivated", resourceCulture);
            }
        }
        
        internal static string Heading_MonitorPartnerPortDeactivated {
            get {
                return ResourceManager.GetString("Heading_MonitorPartnerPortDeactivated", resourceCulture);
            }
        }
        
        internal static string Heading_RemovePartner {
            get {
                return ResourceManager.GetString("Heading_RemovePartner", resourceCulture);
            }
        }
        
        internal static string Heading_ReservedIrtBandwidth {
            get {
                return ResourceManager.GetString("Heading_ReservedIrtBandwidth", resourceCulture);
            }
        }
        
        internal static string Heading_ReservedIrtBandwidthLabel {
            get {
                return ResourceManager.GetString("Heading_ReservedIrtBandwidthLabel", resourceCulture);
            }
        }
        
        internal static string Heading_TimeSyncOverPTCPDomain {
            get {
                return ResourceManager.GetString("Heading_TimeSyncOverPTCPDomain", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_RealtimeSettings, Heading_RealtimeOptions, Heading_RtClasses, Heading_RtClass
        /// and Heading_Rt are five entries. Heading_RtClass and Heading_RtClasses are kept separate
        /// for the singular and plural.
        /// </summary>
        internal static string Heading_RealtimeSettings {
            get {
                return ResourceManager.GetString("Heading_RealtimeSettings", resourceCulture);
            }
        }
        
        internal static string Heading_RealtimeOptions {
            get {
                return ResourceManager.GetString("Heading_RealtimeOptions", resourceCulture);
            }
        }
        
        internal static string Heading_RtClasses {
            get {
                return ResourceManager.GetString("Heading_RtClasses", resourceCulture);
            }
        }
        
        internal static string Heading_RtClass {
            get {
                return ResourceManager.GetString("Heading_RtClass", resourceCulture);
            }
        }
        
        internal static string Heading_Rt {
            get {
                return ResourceManager.GetString("Heading_Rt", resourceCulture);
            }
        }
        
        internal static string Heading_PortOptions {
            get {
                return ResourceManager.GetString("Heading_PortOptions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_SFPDiagnosticsOptions and the three Heading_PnPortSFP...MonActive keys after it
        /// are independent, and reading one never triggers reading another.
        /// </summary>
        internal static string Heading_SFPDiagnosticsOptions {
            get {
                return ResourceManager.GetString("Heading_SFPDiagnosticsOptions", resourceCulture);
            }
        }
        
        internal static string Heading_PnPortSFPTxFaultMonActive {
            get {
                return ResourceManager.GetString("Heading_PnPortSFPTxFaultMonActive", resourceCulture);
            }
        }
        
        internal static string Heading_PnPortSFPRxLossMonActive {
            get {
                return ResourceManager.GetString("Heading_PnPortSFPRxLossMonActive", resourceCulture);
            }
        }
        
        internal static string Heading_PnPortSFPThresholdMonActive {
            get {
                return ResourceManager.GetString("Heading_PnPortSFPThresholdMonActive", resourceCulture);
            }
        }
        
        internal static string Heading_PortPositionAndLabel {
            get {
                return ResourceManager.GetString("Heading_PortPositionAndLabel", resourceCulture);
            }
        }
        
        internal static string Heading_Profinet {
            get {
                return ResourceManager.GetString("Heading_Profinet", resourceCulture);
            }
        }
        
        internal static string Heading_SlotNumberLabel {
            get {
                return ResourceManager.GetString("Heading_SlotNumberLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_SetDnsServersAtDevice, Heading_SetDnsServersRemotely and
        /// Heading_SetDnsServersInProject are three keys. Which one applies is not decided in this
        /// class.
        /// </summary>
        internal static string Heading_SetDnsServersAtDevice {
            get {
                return ResourceManager.GetString("Heading_SetDnsServersAtDevice", resourceCulture);
            }
        }
        
        internal static string Heading_SetDnsServersRemotely {
            get {
                return ResourceManager.GetString("Heading_SetDnsServersRemotely", resourceCulture);
            }
        }
        
        internal static string Heading_SetDnsServersInProject {
            get {
                return ResourceManager.GetString("Heading_SetDnsServersInProject", resourceCulture);
            }
        }
        
        internal static string Heading_Station_IoSystems {
            get {
                return ResourceManager.GetString("Heading_Station_IoSystems", resourceCulture);
            }
        }
        
        internal static string Heading_StartWhenCPReady {
            get {
                return ResourceManager.GetString("Heading_StartWhenCPReady", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Heading_TransferModule_ keys are AddNewRelation, SourceOffset, SourceEnd,
        /// TargetOffset, IOType and RemoteModule. No offset or end is computed here; only their
        /// text is returned.
        /// </summary>
        internal static string Heading_TransferModule_AddNewRelation {
            get {
                return ResourceManager.GetString("Heading_TransferModule_AddNewRelation", resourceCulture);
            }
        }
        
        internal static string Heading_TransferModule_SourceOffset {
            get {
                return ResourceManager.GetString("Heading_TransferModule_SourceOffset", resourceCulture);
            }
        }
        
        internal static string Heading_TransferModule_SourceEnd {
            get {
                return ResourceManager.GetString("Heading_TransferModule_SourceEnd", resourceCulture);
            }
        }
        
        internal static string Heading_TransferModule_TargetOffset {
            get {
                return ResourceManager.GetString("Heading_TransferModule_TargetOffset", resourceCulture);
            }
        }
        
        internal static string Heading_TransferModule_IOType {
            get {
                return ResourceManager.GetString("Heading_TransferModule_IOType", resourceCulture);
            }
        }
        
        internal static string Heading_TransferModule_RemoteModule {
            get {
                return ResourceManager.GetString("Heading_TransferModule_RemoteModule", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_SetModuleGranular and the Heading_ModuleGranularColumn_ keys after
        /// Heading_UpdateTime are separate entries. The Column_ infix is part of each literal.
        /// </summary>
        internal static string Heading_SetModuleGranular {
            get {
                return ResourceManager.GetString("Heading_SetModuleGranular", resourceCulture);
            }
        }
        
        internal static string Heading_UpdateTime {
            get {
                return ResourceManager.GetString("Heading_UpdateTime", resourceCulture);
            }
        }
        
        internal static string Heading_ModuleGranularColumn_UpdateTime {
            get {
                return ResourceManager.GetString("Heading_ModuleGranularColumn_UpdateTime", resourceCulture);
            }
        }
        
        internal static string Heading_ModuleGranularColumn_UpdateMode {
            get {
                return ResourceManager.GetString("Heading_ModuleGranularColumn_UpdateMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_UpdateTimeFactorDependent, Heading_UpdateTimeAdjustable and
        /// Heading_UpdateTimeAutomatic are three entries, and the getters hold no choice between
        /// them.
        /// </summary>
        internal static string Heading_UpdateTimeFactorDependent {
            get {
                return ResourceManager.GetString("Heading_UpdateTimeFactorDependent", resourceCulture);
            }
        }
        
        internal static string Heading_UpdateTimeAdjustable {
            get {
                return ResourceManager.GetString("Heading_UpdateTimeAdjustable", resourceCulture);
            }
        }
        
        internal static string Heading_UpdateTimeAutomatic {
            get {
                return ResourceManager.GetString("Heading_UpdateTimeAutomatic", resourceCulture);
            }
        }
        
        internal static string Heading_Watchdog {
            get {
                return ResourceManager.GetString("Heading_Watchdog", resourceCulture);
            }
        }
        
        internal static string Heading_WatchdogFactorPost {
            get {
                return ResourceManager.GetString("Heading_WatchdogFactorPost", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_WatchdogFactorPre and Heading_WatchdogFactorPost are separate keys. If callers
        /// place these texts around a value, that arrangement is done by the caller, not here.
        /// </summary>
        internal static string Heading_WatchdogFactorPre {
            get {
                return ResourceManager.GetString("Heading_WatchdogFactorPre", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterconnectionDomainsOverview {
            get {
                return ResourceManager.GetString("Heading_MrpInterconnectionDomainsOverview", resourceCulture);
            }
        }
        
        internal static string Heading_MrpInterfacesOutRings {
            get {
                return ResourceManager.GetString("Heading_MrpInterfacesOutRings", resourceCulture);
            }
        }
        
        internal static string Heading_MrpIoDevices {
            get {
                return ResourceManager.GetString("Heading_MrpIoDevices", resourceCulture);
            }
        }
        
        internal static string Heading_MrpDisplay {
            get {
                return ResourceManager.GetString("Heading_MrpDisplay", resourceCulture);
            }
        }
        
        internal static string Heading_MrpDomainDnsName {
            get {
                return ResourceManager.GetString("Heading_MrpDomainDnsName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_MrpIoSystem and Heading_MrpIoSystems are singular and plural keys, each with its
        /// own entry.
        /// </summary>
        internal static string Heading_MrpIoSystem {
            get {
                return ResourceManager.GetString("Heading_MrpIoSystem", resourceCulture);
            }
        }
        
        internal static string Heading_MrpIoSystems {
            get {
                return ResourceManager.GetString("Heading_MrpIoSystems", resourceCulture);
            }
        }
        
        internal static string Heading_UnusedPart {
            get {
                return ResourceManager.GetString("Heading_UnusedPart", resourceCulture);
            }
        }
        
        /// <summary>
        /// This group covers Heading_SharedDevice and Heading_SyncDevice, then the
        /// Heading_SharedColumn_ keys Access, Failsafe and Name, then Heading_SharedAccess_Section
        /// and Heading_SharedAccess_Label. Each getter is one GetString call with its own literal.
        /// </summary>
        internal static string Heading_SharedDevice {
            get {
                return ResourceManager.GetString("Heading_SharedDevice", resourceCulture);
            }
        }
        
        internal static string Heading_SyncDevice {
            get {
                return ResourceManager.GetString("Heading_SyncDevice", resourceCulture);
            }
        }
        
        internal static string Heading_SharedColumn_Access {
            get {
                return ResourceManager.GetString("Heading_SharedColumn_Access", resourceCulture);
            }
        }
        
        internal static string Heading_SharedColumn_Failsafe {
            get {
                return ResourceManager.GetString("Heading_SharedColumn_Failsafe", resourceCulture);
            }
        }
        
        internal static string Heading_SharedColumn_Name {
            get {
                return ResourceManager.GetString("Heading_SharedColumn_Name", resourceCulture);
            }
        }
        
        internal static string Heading_SharedAccess_Section {
            get {
                return ResourceManager.GetString("Heading_SharedAccess_Section", resourceCulture);
            }
        }
        
        internal static string Heading_SharedAccess_Label {
            get {
                return ResourceManager.GetString("Heading_SharedAccess_Label", resourceCulture);
            }
        }
        
        internal static string Heading_Watchdog_Section {
            get {
                return ResourceManager.GetString("Heading_Watchdog_Section", resourceCulture);
            }
        }
        
        internal static string Heading_NewSyncDomain {
            get {
                return ResourceManager.GetString("Heading_NewSyncDomain", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading_NotPartOfMrpInterconnection and Heading_NotInRing are the last Heading_ keys. As
        /// with the rest, a null result passes to the caller unchanged.
        /// </summary>
        internal static string Heading_NotPartOfMrpInterconnection {
            get {
                return ResourceManager.GetString("Heading_NotPartOfMrpInterconnection", resourceCulture);
            }
        }
        
        internal static string Heading_NotInRing {
            get {
                return ResourceManager.GetString("Heading_NotInRing", resourceCulture);
            }
        }
        
        /// <summary>
        /// ID_CC_IECP_ERROR and ID_RULE_NOS_1 use an ID_ prefix instead of Heading_. The prefix is
        /// only part of the key string and changes nothing in how the lookup runs.
        /// </summary>
        internal static string ID_CC_IECP_ERROR {
            get {
                return ResourceManager.GetString("ID_CC_IECP_ERROR", resourceCulture);
            }
        }
        
        internal static string ID_RULE_NOS_1 {
            get {
                return ResourceManager.GetString("ID_RULE_NOS_1", resourceCulture);
            }
        }
        
        /// <summary>
        /// InstallGsdmlDialog_Cancel and InstallGsdmlDialog_Install close the class. They use the
        /// same GetString call and the same resourceCulture as every other string getter.
        /// </summary>
        internal static string InstallGsdmlDialog_Cancel {
            get {
                return ResourceManager.GetString("InstallGsdmlDialog_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// A new getter follows the same shape: a static, get-only property whose literal matches
        /// its name, passed with resourceCulture to GetString, or to GetObject plus a cast for
        /// images.
        /// </summary>
        internal static string InstallGsdmlDialog_Install {
            get {
                return ResourceManager.GetString("InstallGsdmlDialog_Install", resourceCulture);
            }
        }
    }
}
