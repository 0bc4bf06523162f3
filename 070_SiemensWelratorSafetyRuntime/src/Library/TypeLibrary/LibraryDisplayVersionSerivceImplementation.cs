/*
 * Reads which display version of each failsafe library block type a CPU is configured with, and
 * checks those versions against static tables of unsupported, convertible and permitted versions.
 * It can also rewrite unsupported versions to supported ones. The static fields describe each
 * library version and each type version; hash sets and dictionaries built from them list the
 * unsupported versions, the conversion target for each one, the permitted versions per type, and
 * the versions that take part in the compatibility check. Instance methods unwrap the CPU to its
 * core object and call the injected library version service. Most reads go through
 * GetConfiguredElementDisplayVersion, which first resolves the library display version and then
 * the element display version. ConfigureSupportedVersions writes back through the same service,
 * and the release management service only decides whether mobile-panel entries join the
 * unsupported list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Runtime.Library.TypeLibrary
{
    /// <summary>
    /// Implementation of ILibraryDisplayVersionSerivce 
    /// </summary>
    internal class LibraryDisplayVersionSerivceImplementation : ILibraryDisplayVersionSerivce
    {
        /// <summary>
        /// Both collaborators are required. Every read and write of configured versions in this
        /// class goes through the library version service; the release management service is
        /// consulted only by UnsupportedLibraryVersions.
        /// </summary>
        public LibraryDisplayVersionSerivceImplementation(ILibraryVersionServiceInternal libraryVersionService, IFailsafeReleaseManagementService releaseManagementService)
        {
            // The null checks run once here, so the instance methods can use both fields without
            // checking them again; the exception names the offending parameter.
            if (libraryVersionService == null)
                throw new ArgumentNullException("libraryVersionService");
            if (releaseManagementService == null)
                throw new ArgumentNullException("releaseManagementService");

            // Both fields are readonly, so the services chosen at construction stay in place for
            // the life of the instance.
            this.m_LibraryVersionService = libraryVersionService;
            this.m_ReleaseManagementService = releaseManagementService;
        }

        /// <summary>
        /// Compares the current version of the fblock libray type with the called one.
        /// </summary>
        /// <param name="fCpu">The Cpu where the fblock library type should be called</param>
        /// <param name="calledVersionDefinition">The type version definiton which is called.</param>
        /// <returns>Returns if the fblock libray type version is incompatible or not.</returns>
        public  bool IsDisplayVersionIncompatible(IFCpu fCpu, LibraryTypeDefinition calledVersionDefinition)
        {
            // Both arguments are checked before the CPU is unwrapped, so a null value never
            // reaches the core object lookup or the version comparison.
            if (fCpu == null)
                throw new ArgumentNullException("fCpu");
            if (calledVersionDefinition == null)
                throw new ArgumentNullException("calledVersionDefinition");

            // The wrapper is unwrapped because the library version service and the private
            // comparison work on the CPU's core object, not on the IFCpu wrapper.
            return IsIncompatibleDisplayVersion(fCpu.ExtractEncapsulatedCoreObject(), calledVersionDefinition);
        }

        /// <summary>
        /// Finds a definition in s_VersionGuidsForCompatibilityCheck by its version guid. That set
        /// holds eight definitions: BO_W, W_BO, SHL and SHR, each at V1.4 and V2.0. It returns null
        /// when the guid matches none of them, and SingleOrDefault throws InvalidOperationException
        /// if two entries ever shared a version guid. A non-null result can be passed to
        /// IsDisplayVersionIncompatible as the called definition.
        /// </summary>
        public LibraryTypeDefinition TryGetPossibleIncompatibleLibraryTypeDefinition(Guid calledVersionGuid)
        {
            // The match uses the per-version guid, not the type guid, so only the exact version
            // selects an entry; a different version of the same type returns null.
            return s_VersionGuidsForCompatibilityCheck.SingleOrDefault(t => t.TypeVersionDefinition.VersionDefinition.Guid.Equals(calledVersionGuid));
        }

        /// <summary>
        /// Returns true when the version string the CPU resolves for the called type differs from
        /// the called definition's version string.
        /// </summary>
        private bool IsIncompatibleDisplayVersion(ICoreObject cpuCore, LibraryTypeDefinition calledVersionDefinition)
        {
            // The lookup uses the called definition's own library guid and type guid, so the
            // question is whether the CPU currently shows this same version for that type.
            string configuredVersion = GetConfiguredElementDisplayVersion(this.m_LibraryVersionService, cpuCore, calledVersionDefinition);

            // Example: the called definition is s_SHL_V2_0 ("V2.0") and the CPU resolves SHL to
            // "V1.4". Equals is false, so the method returns true (incompatible). If the CPU
            // resolves "V2.0", it returns false.
            return !calledVersionDefinition.TypeVersionDefinition.VersionDefinition.Version.Equals(configuredVersion);
        }


        ///<summary>Collects all in the CPU configured failsafe library types which are in the unsupported list.</summary>
        ///<remarks>An library type is considered as unsupported only if it has the same version as configured in the cpu.</remarks>
        public  IEnumerable<LibraryTypeDefinition> GetCurrentConfiguredUnsupportedVersions(IFCpu fCpu)
        {
            // This is an iterator, so nothing here runs, not even the core object extraction,
            // until the caller starts enumerating. Each MoveNext resumes the loop and reads the
            // store as it is at that moment.
            ICoreObject cpuCore = fCpu.ExtractEncapsulatedCoreObject();
            // The source is UnsupportedLibraryVersions, so mobile-panel entries are examined only
            // when the HMI option package is reported as installed, and they come after all the
            // other entries.
            foreach (var unsupportedVersion in this.UnsupportedLibraryVersions)
            {
                // Entries of one type share their library guid and type guid, so for a given store
                // state every entry of that type sees the same configured string.
                string configuredVersion = GetConfiguredElementDisplayVersion(this.m_LibraryVersionService, cpuCore, unsupportedVersion);
                // Only an exact string match yields the entry. Entries of one type differ in
                // version string, so for a fixed configured string at most one entry per type is
                // yielded. Example: ESTOP1 configured as "V1.3" yields s_ESTOP1_V1_3 and skips
                // V1.2 and V1.4.
                if (unsupportedVersion.TypeVersionDefinition.VersionDefinition.Version.Equals(configuredVersion))
                {
                    // The caller receives the unsupported definition itself, which is also the key
                    // for its conversion target in s_SupportedVersionGuidMapForConvert.
                    yield return unsupportedVersion;
                }
            }
        }

        /// <summary>
        /// Returns the configured element display version which was from the lib 
        /// configured with the type guid. 
        /// </summary>
        /// <param name="libraryVersionService"></param>
        /// <param name="cpuCore"></param>
        /// <param name="libraryTypeDefinition"></param>
        /// <returns></returns>
        internal static string GetConfiguredElementDisplayVersion(ILibraryVersionServiceInternal libraryVersionService, ICoreObject cpuCore, LibraryTypeDefinition libraryTypeDefinition)
        {
            // Step one resolves the library display version configured for the library guid. Only
            // the guid of the definition's library is used here; its version string plays no part,
            // so library versions that share a guid resolve alike.
            string configuredLibraryVersion = libraryVersionService.GetVisualizationLibDisplayVersionByLibGuid(cpuCore, libraryTypeDefinition.LibraryDefinition.Guid);
            // Step two resolves the element display version for the type guid against the library
            // version from step one. The string is returned unchanged, and callers compare it with
            // Equals against a definition's version string.
            return libraryVersionService.GetVisualizationElementDisplayVersionByTypeGuid(cpuCore, libraryTypeDefinition.TypeVersionDefinition.TypeGuid, configuredLibraryVersion);
        }

        /// <summary>
        /// Switches every configured unsupported type version on the CPU to its conversion target
        /// and stores it with force. When no unsupported version is configured, the loop body never
        /// runs and nothing is stored. If an unsupported entry has no conversion target, it throws
        /// InvalidOperationException, and the writes made for earlier entries remain.
        /// </summary>
        public  void ConfigureSupportedVersions(IFCpu fCpu)
        {
            // The check must happen here: the unsupported-version enumeration is lazy, so without
            // it a null CPU would only fail once the loop starts.
            if (fCpu == null)
                throw new ArgumentNullException("fCpu");

            // The core object is extracted once and reused for every store in the loop; the
            // enumeration extracts its own copy for its lookups.
            ICoreObject cpuCore = fCpu.ExtractEncapsulatedCoreObject();

            // The enumeration is lazy and runs between the stores below, so each later unsupported
            // entry is checked against the store as already changed by earlier iterations. Turning
            // it into a list first would make every check see the original state instead.
            foreach (var currentConfiguredUnsupportedVersion in this.GetCurrentConfiguredUnsupportedVersions(fCpu))
            {
                // The target is looked up before anything is stored for this entry, so a missing
                // target throws before this entry's two writes but after the writes for all
                // earlier entries.
                Guid supportedVersionGuid = this.GetSupportedDisplayVersionFor(currentConfiguredUnsupportedVersion);

                // The library display version is stored before the element version guid. For
                // ESTOP1 "V1.3", the library is set to the definition's own "V1.7" and the element
                // to the V1.5 guid. The element lookup in GetConfiguredElementDisplayVersion is
                // resolved against this library version. The last argument forces the store.
                this.m_LibraryVersionService.StoreLibDisplayVersionForLibGuid(cpuCore, currentConfiguredUnsupportedVersion.LibraryDefinition.Guid, currentConfiguredUnsupportedVersion.LibraryDefinition.Version, true);
                // The element is switched to the version guid from
                // s_SupportedVersionGuidMapForConvert, not to a list from
                // s_AllAvailableSupportedVersionGuidMap. For example, ESTOP1 V1.2 to V1.4 all
                // become V1.5.
                this.m_LibraryVersionService.StoreElementVersionGuidForTypeGuid(cpuCore, currentConfiguredUnsupportedVersion.TypeVersionDefinition.TypeGuid, supportedVersionGuid, true);
            }
        }

        /// <summary>
        /// Tries to get the configured libary element version if the element name is known.
        /// This is only relevant for ohter number versions of ET200/ETX100SP. The other number devices are implemented as aliase of the real number device.
        /// </summary>
        /// <param name="fCpu">The fcpu</param>
        /// <param name="displayName">The display name of the library element which should be found</param>
        /// <param name="versionGuid">If found the configured type guid is set otherwise Guid.Empt is set.</param>
        /// <returns>Returns if a valid configured version guid is found or not.</returns>
        public  bool TryGetConfiguredVersionGuidIfValid(IFCpu fCpu, string displayName, out Guid versionGuid)
        {
            // Only the CPU is checked; a null displayName makes the dictionary lookup below throw
            // ArgumentNullException.
            if (fCpu == null)
                throw new ArgumentNullException("fCpu");

            // Receives the key definition of the permitted-version map whose display name matches.
            // It is not the version that ends up in versionGuid.
            LibraryTypeDefinition libraryTypeDefinition;
            // The map compares with OrdinalIgnoreCase, so "estop1" and "ESTOP1" both hit. Only
            // display names that are keys of s_AllAvailableSupportedVersionGuidMap are found; any
            // other name takes the else branch.
            if (s_DisplayNameToTypeGuidMap.TryGetValue(displayName, out libraryTypeDefinition))
            {
                // The key definition, for example s_ESTOP1_V1_2, only supplies the library guid
                // and type guid for the lookup; its own version string does not affect the result.
                string configuredVersion = GetConfiguredElementDisplayVersion(this.m_LibraryVersionService, fCpu.ExtractEncapsulatedCoreObject(), libraryTypeDefinition);
                // Only the permitted lists are searched, not the keys. Display names match
                // ignoring case and versions must match exactly. Example: "estop1" with configured
                // "V1.6" finds s_ESTOP1_V1_6 and returns its version guid; configured "V1.3"
                // matches nothing. SENDS7, RCVS7, SCALE_D, RD_ARRAY_I and RD_ARRAY_DI list their
                // own key, so the key's version is accepted for them.
                versionGuid = s_AllAvailableSupportedVersionGuidMap
                    .SelectMany(t => t.Value)
                    .Where(t => t.DisplayName.Equals(displayName, StringComparison.OrdinalIgnoreCase) && t.TypeVersionDefinition.VersionDefinition.Version.Equals(configuredVersion))
                    .Select(t => t.TypeVersionDefinition.VersionDefinition.Guid).FirstOrDefault();
                // FirstOrDefault over Guid values yields Guid.Empty when nothing matched, so the
                // method returns false exactly when no permitted version carries the configured
                // string.
                return versionGuid != Guid.Empty;
            }
            else
            {
                // The out parameter must be assigned on every path; Guid.Empty together with false
                // signals an unknown display name.
                versionGuid = Guid.Empty;
                return false;
            }
        }

        /// <summary>
        /// Tries to check in safety library version list if the library guid is a hit.
        /// This is only relevant for ohter number versions of ET200/ETX100SP. The other number devices are implemented as aliase of the real number device.
        /// </summary>
        /// <param name="libraryGuid">The library type guid </param>
        /// <returns>Returns true if a safety library with the given guid is known.</returns>
        public  bool IsInSafetyLibraryVersions(Guid libraryGuid)
        {
            // An empty guid is rejected by throwing instead of returning false, so callers must
            // not pass Guid.Empty.
            if (libraryGuid == Guid.Empty)
                throw new ArgumentNullException("libraryGuid");

            // Only library guids are compared, not version strings. All versions of one library
            // share a LibGuids value, so the safety functions guid returns true for V1.7 and V1.8
            // alike, while the S7 communication guid is not in the list and returns false.
            return s_SafetyLibraryVersions.Any(t => t.Guid.Equals(libraryGuid));
        }

        #region private methods
        /// <summary>
        /// Returns the configured display version of the given library block.
        /// </summary>
        /// <param name="libraryBlock">The libaray block on which the block version should be returned</param>
        /// <returns>Returns the configured display version of the given lirary block</returns>
        public string GetDisplayVersion(IFLibraryBlock libraryBlock)
        {
            // A null block is rejected before its FBlock and Cpu are dereferenced.
            if (libraryBlock == null)
                throw new ArgumentNullException("libraryBlock");

            // The CPU is reached through the block's own FBlock, so the version comes from the CPU
            // that holds the block, not from one the caller chooses.
            ICoreObject cpuCore = libraryBlock.FBlock.Cpu.ExtractEncapsulatedCoreObject();

            // No library lookup happens first. The third argument is the block's version guid in
            // Guid.ToString's default hyphenated lower-case form, and the service's string is
            // returned unchanged.
            return this.m_LibraryVersionService.GetVisualizationElementDisplayVersionByTypeGuid(cpuCore, libraryBlock.TypeGuid, libraryBlock.VersionGuid.ToString());
        }

        /// <summary>
        /// Updates the display version for failsafe system blocks.
        /// </summary>
        /// <remarks>The version of these failsafe system blocks can't be changed, so we store the viusalization version as type version</remarks>
        /// <param name="blockName">the ­name of the failsafe system system block</param>
        /// <param name="version">the new version for the failsafe system block</param>
        /// <returns>true if update is successful otherat all false.</returns>
        public bool SetDisplayVersionOfFailsafeSystemBlock(IFCpu fCpu, string blockName, string version)
        {
            // The CPU must be non-null; blockName and version are not checked before they are
            // parsed.
            if (fCpu == null)
                throw new ArgumentNullException("fCpu");

            // The core object is the handle that StoreElementVersionGuidForTypeGuid works on.
            ICoreObject cpuCore = fCpu.ExtractEncapsulatedCoreObject();

            // Both strings must be in a format the Guid constructor accepts, otherwise it throws
            // FormatException before anything is stored. The block name becomes the type guid and
            // the version becomes the element version guid, the store is forced, and the service's
            // boolean is returned as the result.
            return this.m_LibraryVersionService.StoreElementVersionGuidForTypeGuid(cpuCore, new Guid(blockName), new Guid(version), /*forceElementUpdate*/true);
        }

        /// <summary>
        /// Returns the list of unsupported library version of failsafe libaries which are installed on that machine.
        /// </summary>
        private IEnumerable<LibraryTypeDefinition> UnsupportedLibraryVersions
        {
            // The set is chosen on every read of the property, so a change in the installed state
            // is picked up the next time GetCurrentConfiguredUnsupportedVersions starts.
            get
            {
                // This is the only use of the release management service in the class.
                if (this.m_ReleaseManagementService.IsHmiOptionPackageInstalled())
                {
                    // Concat is lazy and keeps order: the 46 safety entries come first, then the 5
                    // mobile-panel entries.
                    return s_UnsupportedSafetyLibraryVersions.Concat(s_UnsupportedMobilePanelLibraryVersions);
                }
                else
                {
                    // Without the option package, the mobile-panel definitions are never examined
                    // and never converted.
                    return s_UnsupportedSafetyLibraryVersions;
                }
            }
        }

        /// <summary>
        /// This service resolves configured versions through a CPU core object and stores them;
        /// every method in the class depends on it.
        /// </summary>
        private readonly ILibraryVersionServiceInternal m_LibraryVersionService;
        /// <summary>
        /// Its only use is the installed-package check that decides the makeup of the unsupported
        /// list.
        /// </summary>
        private readonly IFailsafeReleaseManagementService m_ReleaseManagementService;

        #endregion

        #region private methods
        /// <summary>
        ///  Get the display version which is supported independent from the display version configured.
        /// </summary>
        /// <param name="libraryTypeElementVersion"></param>
        /// <returns></returns>
        private Guid GetSupportedDisplayVersionFor(LibraryTypeDefinition libraryTypeElementVersion)
        {
            // s_SupportedVersionGuidMapForConvert has 51 keys, which are exactly the 46 safety
            // entries and the 5 mobile-panel entries of the unsupported sets. Each value is a
            // per-version guid, not a definition.
            Guid supportedVersionGuid;
            // The lookup uses the definition as the dictionary key. An entry added to an
            // unsupported set without a matching key here makes the lookup fail.
            if (!s_SupportedVersionGuidMapForConvert.TryGetValue(libraryTypeElementVersion, out supportedVersionGuid))
            {
                // The message names the version and display name of the unconvertible definition.
                // ConfigureSupportedVersions lets the exception pass to its caller.
                throw new InvalidOperationException("No supported version found for unsupported version " + libraryTypeElementVersion.TypeVersionDefinition.VersionDefinition.Version + " of " + libraryTypeElementVersion.DisplayName);
            }
            // The guid returned is the VersionDefinition.Guid of the target, for example the V1.4
            // definition for RCVDP V1.2 and the V1.5 definition for RCVDP V1.3.
            return supportedVersionGuid;
        }
        #endregion


        #region Permissable Visualization Versions
        /// <summary>
        /// These constants become the DisplayName of the type definitions below.
        /// s_DisplayNameToTypeGuidMap and TryGetConfiguredVersionGuidIfValid match them ignoring
        /// case. Being const, they are compiled into their uses and are available to the static
        /// initializers wherever they are declared.
        /// </summary>
        private const string SendDp_DisplayName = "SENDDP";
        /// <summary>
        /// RCVDP and SENDDP share one library but have separate names and type entries, so each is
        /// converted and looked up on its own.
        /// </summary>
        internal const string RcvDp_DisplayName = "RCVDP";

        /// <summary>
        /// The S7 pair appears only as its own permitted version, so these names are found by
        /// TryGetConfiguredVersionGuidIfValid but are never converted.
        /// </summary>
        internal const string SENDS7_DisplayName = "SENDS7";
        internal const string RCVS7_DisplayName = "RCVS7";

        /// <summary>
        /// SCALE and SCALE_D are different names, so the case-insensitive dictionary keeps them
        /// apart even though both sit in the conversion library.
        /// </summary>
        internal const string Scale_DisplayName = "SCALE";
        internal const string Scale_D_DisplayName = "SCALE_D";

        /// <summary>
        /// The three counter names each get a key in the permitted map; a duplicate name there
        /// would break the dictionary built from its keys.
        /// </summary>
        internal const string Ctd_DisplayName = "CTD";
        internal const string Ctu_DisplayName = "CTU";
        internal const string Ctud_DisplayName = "CTUD";

        internal const string Ack_Op_DisplayName = "ACK_OP";
        internal const string Ack_Gl_DisplayName = "ACK_GL";

        /// <summary>
        /// The safety-function names share one library guid, and ESTOP1 is the only one of them
        /// with a version (V1.6) in the newer library V1.8.
        /// </summary>
        internal const string Estop1_DisplayName = "ESTOP1";
        internal const string Ev1oo2Di_DisplayName = "EV1oo2DI";
        internal const string Fdback_DisplayName = "FDBACK";
        internal const string Mut_P_DisplayName = "MUT_P";
        internal const string Sfdoor_DisplayName = "SFDOOR";
        internal const string Two_H_En_DisplayName = "TWO_H_EN";

        /// <summary>
        /// The timer types each have three unsupported versions that all lead to V1.4.
        /// </summary>
        internal const string Tof_DisplayName = "TOF";
        internal const string Ton_DisplayName = "TON";
        internal const string Tp_DisplayName = "TP";

        /// <summary>
        /// BO_W and W_BO together with SHL and SHR are the only types in the compatibility-check
        /// set.
        /// </summary>
        private const string Bo_W_DisplayName = "BO_W";
        internal const string W_Bo_DisplayName = "W_BO";

        internal const string Shl_DisplayName = "SHL";
        internal const string Shr_DisplayName = "SHR";

        /// <summary>
        /// The five mobile-panel names belong to types whose V1.3 is unsupported, and they are
        /// considered only when the HMI option package is installed.
        /// </summary>
        private const string Ktp_Mobile_DisplayName = "F_FB_KTP_Mobile";
        private const string Ktp_Rng_DisplayName = "F_FB_KTP_RNG";
        private const string Mp_DisplayName = "F_FB_MP";
        private const string Rng_4_DisplayName = "F_FB_RNG_4";
        private const string Rng_16_DisplayName = "F_FB_RNG_16";
        /// <summary>
        /// The RD_ARRAY types have no unsupported version and no conversion target; they appear
        /// only in the map of permitted versions.
        /// </summary>
        internal const string RdArrayI_DisplayName = "RD_ARRAY_I";
        internal const string RdArrayDI_DisplayName = "RD_ARRAY_DI";

        /// <summary>
        /// Each definition pairs a LibGuids value with a library display version. Several fields
        /// share a guid, for example the three ProfibusProfinet versions, so lookups keyed by
        /// library guid cannot tell them apart. Static readonly fields initialize in textual order,
        /// so these must stay above the type definitions that reference them, or those would
        /// capture null.
        /// </summary>
        private static readonly LibraryVersionDefinition s_Send_Rcv_Library_V1_7 = new LibraryVersionDefinition(LibGuids.ProfibusProfinet, "V1.7");
        /// <summary>
        /// Used only by the RCVDP and SENDDP V2.0 definitions, which are permitted versions and
        /// never conversion targets.
        /// </summary>
        private static readonly LibraryVersionDefinition s_Send_Rcv_Library_V2_0 = new LibraryVersionDefinition(LibGuids.ProfibusProfinet, "V2.0");
        /// <summary>
        /// V3.0 of this library carries both the V3.0 and the V3.1 definitions of RCVDP and SENDDP.
        /// </summary>
        private static readonly LibraryVersionDefinition s_Send_Rcv_Library_V3_0 = new LibraryVersionDefinition(LibGuids.ProfibusProfinet, "V3.0");
        /// <summary>
        /// Only SENDS7 and RCVS7 use this library, and it is not in s_SafetyLibraryVersions, so
        /// IsInSafetyLibraryVersions returns false for its guid.
        /// </summary>
        private static readonly LibraryVersionDefinition s_S7_Communication_Library_V1_6 = new LibraryVersionDefinition(LibGuids.S7Communication, "V1.6");
        /// <summary>
        /// Move V1.0 holds the RD_ARRAY V1.0 definitions; only Move V2.0 is listed in
        /// s_SafetyLibraryVersions, and since both share a guid that makes no difference to the
        /// guid check.
        /// </summary>
        private static readonly LibraryVersionDefinition s_F_Move_Library_V1_0 = new LibraryVersionDefinition(LibGuids.Move, "V1.0");
        private static readonly LibraryVersionDefinition s_F_Move_Library_V2_0 = new LibraryVersionDefinition(LibGuids.Move, "V2.0");
        /// <summary>
        /// Conversion V1.7 holds SCALE, BO_W and W_BO up to V1.4, so all their unsupported versions
        /// and conversion targets resolve against this library.
        /// </summary>
        private static readonly LibraryVersionDefinition s_F_Conversion_Library_V1_7 = new LibraryVersionDefinition(LibGuids.SafetyConversion, "V1.7");
        /// <summary>
        /// Conversion V2.0 holds only the BO_W and W_BO V2.0 definitions, which are permitted and
        /// part of the compatibility check.
        /// </summary>
        private static readonly LibraryVersionDefinition s_F_Conversion_Library_V2_0 = new LibraryVersionDefinition(LibGuids.SafetyConversion, "V2.0");
        /// <summary>
        /// Conversion V2.1 is used only by SCALE_D V2.0.
        /// </summary>
        private static readonly LibraryVersionDefinition s_F_Conversion_Library_V2_1 = new LibraryVersionDefinition(LibGuids.SafetyConversion, "V2.1");
        private static readonly LibraryVersionDefinition s_F_Counter_Library_V1_7 = new LibraryVersionDefinition(LibGuids.SafetyCounter, "V1.7");
        private static readonly LibraryVersionDefinition s_F_Operate_Library_V1_7 = new LibraryVersionDefinition(LibGuids.SafetyOperate, "V1.7");
        /// <summary>
        /// Safety functions V1.7 holds every ESTOP1, EV1oo2DI, FDBACK, MUT_P, SFDOOR and TWO_H_EN
        /// definition except ESTOP1 V1.6.
        /// </summary>
        private static readonly LibraryVersionDefinition s_F_Safety_Library_V1_7 = new LibraryVersionDefinition(LibGuids.SafetyFunctions, "V1.7");
        /// <summary>
        /// This shares its guid with V1.7, so for the guid-based lookups the ESTOP1 V1.6 definition
        /// resolves like the others; only its stored version string differs.
        /// </summary>
        private static readonly LibraryVersionDefinition s_F_Safety_Library_V1_8 = new LibraryVersionDefinition(LibGuids.SafetyFunctions, "V1.8");
        /// <summary>
        /// Timer V1.7 holds every TOF, TON and TP definition, including the V1.4 targets.
        /// </summary>
        private static readonly LibraryVersionDefinition s_F_Timer_Library_V1_7 = new LibraryVersionDefinition(LibGuids.SafetyTimer, "V1.7");
        /// <summary>
        /// Shift-and-rotate V1.7 holds SHL and SHR up to V1.4; V2.0 below holds their V2.0
        /// definitions.
        /// </summary>
        internal static readonly LibraryVersionDefinition s_F_Shiftandrotate_Library_V1_7 = new LibraryVersionDefinition(LibGuids.SafetyShiftAndRotate, "V1.7");
        private static readonly LibraryVersionDefinition s_F_Shiftandrotate_Library_V2_0 = new LibraryVersionDefinition(LibGuids.SafetyShiftAndRotate, "V2.0");
        /// <summary>
        /// Mobile V1.5 holds the unsupported V1.3 and the target V1.4 of each mobile-panel type, so
        /// a conversion stays within this library.
        /// </summary>
        private static readonly LibraryVersionDefinition s_FailsafeMobile_Library_V1_5 = new LibraryVersionDefinition(LibGuids.Mobile, "V1.5");
        /// <summary>
        /// Mobile V2.0 and V3.0 hold permitted versions that are never conversion targets.
        /// </summary>
        private static readonly LibraryVersionDefinition s_FailsafeMobile_Library_V2_0 = new LibraryVersionDefinition(LibGuids.Mobile, "V2.0");
        private static readonly LibraryVersionDefinition s_FailsafeMobile_Library_V3_0 = new LibraryVersionDefinition(LibGuids.Mobile, "V3.0");

        /// <summary>
        /// The type definitions must stay above the sets and maps that list them, because a field
        /// declared later would still be null when those initializers run. In these rows the first
        /// guid repeats across every version of a type, while the second changes per version in
        /// most rows.
        /// </summary>
        private static readonly LibraryTypeDefinition s_RCVDP_V1_2 = new LibraryTypeDefinition(RcvDp_DisplayName, s_Send_Rcv_Library_V1_7, Guid.Parse("B9E6CAA9-F6FB-4C74-BCA3-1C0DCF05FBB8"), Guid.Parse("E265A7CE-C8F5-4BF0-8EE8-5E0404F42FB8"), "V1.2");
        /// <summary>
        /// RCVDP V1.3 converts to V1.5, while V1.2 converts to V1.4; they are the two unsupported
        /// RCVDP entries.
        /// </summary>
        private static readonly LibraryTypeDefinition s_RCVDP_V1_3 = new LibraryTypeDefinition(RcvDp_DisplayName, s_Send_Rcv_Library_V1_7, Guid.Parse("B9E6CAA9-F6FB-4C74-BCA3-1C0DCF05FBB8"), Guid.Parse("704839CB-92EF-4B48-AE6E-56099EDF481C"), "V1.3");
        /// <summary>
        /// V1.4 and V1.5 are in the same library V1.7 as the unsupported versions, and both are
        /// conversion targets.
        /// </summary>
        private static readonly LibraryTypeDefinition s_RCVDP_V1_4 = new LibraryTypeDefinition(RcvDp_DisplayName, s_Send_Rcv_Library_V1_7, Guid.Parse("B9E6CAA9-F6FB-4C74-BCA3-1C0DCF05FBB8"), Guid.Parse("A1453C50-D2BE-4596-A201-32E7605F1892"), "V1.4");
        private static readonly LibraryTypeDefinition s_RCVDP_V1_5 = new LibraryTypeDefinition(RcvDp_DisplayName, s_Send_Rcv_Library_V1_7, Guid.Parse("B9E6CAA9-F6FB-4C74-BCA3-1C0DCF05FBB8"), Guid.Parse("3C292E27-70B9-4D28-B8D1-F05EC80D263F"), "V1.5");
        /// <summary>
        /// V2.0, V3.0 and V3.1 are only permitted versions listed under the RCVDP V1.2 key.
        /// </summary>
        internal static readonly LibraryTypeDefinition s_RCVDP_V2_0 = new LibraryTypeDefinition(RcvDp_DisplayName, s_Send_Rcv_Library_V2_0, Guid.Parse("B9E6CAA9-F6FB-4C74-BCA3-1C0DCF05FBB8"), Guid.Parse("46423604-E242-4F3B-98EE-2E58C1B45C75"), "V2.0");
        internal static readonly LibraryTypeDefinition s_RCVDP_V3_0 = new LibraryTypeDefinition(RcvDp_DisplayName, s_Send_Rcv_Library_V3_0, Guid.Parse("B9E6CAA9-F6FB-4C74-BCA3-1C0DCF05FBB8"), Guid.Parse("40A367A7-F7A9-4E0D-BE08-E80571F39CFF"), "V3.0");
        internal static readonly LibraryTypeDefinition s_RCVDP_V3_1 = new LibraryTypeDefinition(RcvDp_DisplayName, s_Send_Rcv_Library_V3_0, Guid.Parse("B9E6CAA9-F6FB-4C74-BCA3-1C0DCF05FBB8"), Guid.Parse("32162178-9238-4A94-82A4-CB7E58DCA9BB"), "V3.1");

        /// <summary>
        /// SENDDP follows RCVDP: V1.2 goes to V1.4, V1.3 goes to V1.5, and V2.0 through V3.1 are
        /// permitted only.
        /// </summary>
        private static readonly LibraryTypeDefinition s_SENDDP_V1_2 = new LibraryTypeDefinition(SendDp_DisplayName, s_Send_Rcv_Library_V1_7, Guid.Parse("EB767695-0AE8-41BF-870C-20A90FC5C485"), Guid.Parse("296858FC-D999-444E-9DEE-5E6333EE75F2"), "V1.2");
        private static readonly LibraryTypeDefinition s_SENDDP_V1_3 = new LibraryTypeDefinition(SendDp_DisplayName, s_Send_Rcv_Library_V1_7, Guid.Parse("EB767695-0AE8-41BF-870C-20A90FC5C485"), Guid.Parse("427AE90E-602D-4EEF-A768-8E1087E8C1A5"), "V1.3");
        private static readonly LibraryTypeDefinition s_SENDDP_V1_4 = new LibraryTypeDefinition(SendDp_DisplayName, s_Send_Rcv_Library_V1_7, Guid.Parse("EB767695-0AE8-41BF-870C-20A90FC5C485"), Guid.Parse("C17C3285-4ED8-42A2-AC40-416B93C29CE6"), "V1.4");
        private static readonly LibraryTypeDefinition s_SENDDP_V1_5 = new LibraryTypeDefinition(SendDp_DisplayName, s_Send_Rcv_Library_V1_7, Guid.Parse("EB767695-0AE8-41BF-870C-20A90FC5C485"), Guid.Parse("00138639-05EC-436C-9D4E-B53E93E2A705"), "V1.5");
        internal static readonly LibraryTypeDefinition s_SENDDP_V2_0 = new LibraryTypeDefinition(SendDp_DisplayName, s_Send_Rcv_Library_V2_0, Guid.Parse("EB767695-0AE8-41BF-870C-20A90FC5C485"), Guid.Parse("826B5071-D1F9-400C-A24F-7183DD288DCB"), "V2.0");
        internal static readonly LibraryTypeDefinition s_SENDDP_V3_0 = new LibraryTypeDefinition(SendDp_DisplayName, s_Send_Rcv_Library_V3_0, Guid.Parse("EB767695-0AE8-41BF-870C-20A90FC5C485"), Guid.Parse("95FCD9BE-A62B-4C1D-A181-AB268A1F4F12"), "V3.0");
        internal static readonly LibraryTypeDefinition s_SENDDP_V3_1 = new LibraryTypeDefinition(SendDp_DisplayName, s_Send_Rcv_Library_V3_0, Guid.Parse("EB767695-0AE8-41BF-870C-20A90FC5C485"), Guid.Parse("51AC9EDB-4A0D-4F4B-921C-2327072FB02D"), "V3.1");

        /// <summary>
        /// SENDS7 has a single version, listed as its own permitted version and in no unsupported
        /// set, so ConfigureSupportedVersions never touches it.
        /// </summary>
        internal static readonly LibraryTypeDefinition s_SENDS7_V1_2 = new LibraryTypeDefinition(SENDS7_DisplayName, s_S7_Communication_Library_V1_6, Guid.Parse("FDE5A1F7-D46F-4853-BE8A-E3D4A2A89640"), Guid.Parse("13DB0FA7-FCB1-448C-AABE-A847B36DE211"), "V1.2");
        /// <summary>
        /// RCVS7 is handled like SENDS7: one version, permitted under itself, never converted.
        /// </summary>
        internal static readonly LibraryTypeDefinition s_RCVS7_V1_2 = new LibraryTypeDefinition(RCVS7_DisplayName, s_S7_Communication_Library_V1_6, Guid.Parse("D3A42928-AD1D-4708-99B9-1880E1EC7FDA"), Guid.Parse("45A992C9-FA2F-4489-B46D-39BADDC3C31F"), "V1.2");

        /// <summary>
        /// SCALE V1.1 is the only unsupported conversion entry and converts to V1.2.
        /// </summary>
        private static readonly LibraryTypeDefinition s_SCALE_V1_1 = new LibraryTypeDefinition(Scale_DisplayName, s_F_Conversion_Library_V1_7, Guid.Parse("930AADA1-CEBC-4E00-AECF-5B60BD1904E7"), Guid.Parse("65861384-3EB4-44A1-BAA1-ABB5FE090362"), "V1.1");
        private static readonly LibraryTypeDefinition s_SCALE_V1_2 = new LibraryTypeDefinition(Scale_DisplayName, s_F_Conversion_Library_V1_7, Guid.Parse("930AADA1-CEBC-4E00-AECF-5B60BD1904E7"), Guid.Parse("BBFA2CE5-754B-4F77-B322-3B0A8F188593"), "V1.2");
        /// <summary>
        /// SCALE_D has a single definition that is both key and only permitted version, so
        /// configured "V2.0" is the only string TryGetConfiguredVersionGuidIfValid accepts for it.
        /// </summary>
        private static readonly LibraryTypeDefinition s_SCALE_D_V2_0 = new LibraryTypeDefinition(Scale_D_DisplayName, s_F_Conversion_Library_V2_1, Guid.Parse("A3A9009B-7BDD-4B9F-92BB-29FBBD8CDD14"), Guid.Parse("12F54FF5-3612-426B-97DA-F074545D1F5B"), "V2.0");

        /// <summary>
        /// CTD V1.1 and V1.2 both convert to V1.3; the conversion map allows many sources to share
        /// one target.
        /// </summary>
        private static readonly LibraryTypeDefinition s_CTD_V1_1 = new LibraryTypeDefinition(Ctd_DisplayName, s_F_Counter_Library_V1_7, Guid.Parse("B2AF5D36-4373-41A3-BB16-0F6B50D47584"), Guid.Parse("596442B9-FA40-4A54-B752-8D464A78F9DB"), "V1.1");
        private static readonly LibraryTypeDefinition s_CTD_V1_2 = new LibraryTypeDefinition(Ctd_DisplayName, s_F_Counter_Library_V1_7, Guid.Parse("B2AF5D36-4373-41A3-BB16-0F6B50D47584"), Guid.Parse("5F82B4CE-D970-4A13-B907-D54C84BCF901"), "V1.2");
        private static readonly LibraryTypeDefinition s_CTD_V1_3 = new LibraryTypeDefinition(Ctd_DisplayName, s_F_Counter_Library_V1_7, Guid.Parse("B2AF5D36-4373-41A3-BB16-0F6B50D47584"), Guid.Parse("52C92DDB-9350-4386-A0B1-7889CE5638EB"), "V1.3");

        /// <summary>
        /// CTU follows CTD: V1.1 and V1.2 are unsupported, and V1.3 is the target and only
        /// permitted version.
        /// </summary>
        private static readonly LibraryTypeDefinition s_CTU_V1_1 = new LibraryTypeDefinition(Ctu_DisplayName, s_F_Counter_Library_V1_7, Guid.Parse("EA338037-9881-4EA2-8B6D-06D0306D4B93"), Guid.Parse("14F231B4-FD49-4AC2-B8F4-B5944B404032"), "V1.1");
        private static readonly LibraryTypeDefinition s_CTU_V1_2 = new LibraryTypeDefinition(Ctu_DisplayName, s_F_Counter_Library_V1_7, Guid.Parse("EA338037-9881-4EA2-8B6D-06D0306D4B93"), Guid.Parse("0F3C6FB0-35DD-4DF7-9636-5543D7769325"), "V1.2");
        private static readonly LibraryTypeDefinition s_CTU_V1_3 = new LibraryTypeDefinition(Ctu_DisplayName, s_F_Counter_Library_V1_7, Guid.Parse("EA338037-9881-4EA2-8B6D-06D0306D4B93"), Guid.Parse("30DAC3C5-89A6-4099-A667-898972033047"), "V1.3");

        /// <summary>
        /// CTUD follows CTD, with V1.1 as its key in the permitted map.
        /// </summary>
        private static readonly LibraryTypeDefinition s_CTUD_V1_1 = new LibraryTypeDefinition(Ctud_DisplayName, s_F_Counter_Library_V1_7, Guid.Parse("5A7FCF3A-F6AA-40E2-86ED-B8FEBA6177EC"), Guid.Parse("F42E842C-0F88-469E-83BD-0D3276133FC0"), "V1.1");
        private static readonly LibraryTypeDefinition s_CTUD_V1_2 = new LibraryTypeDefinition(Ctud_DisplayName, s_F_Counter_Library_V1_7, Guid.Parse("5A7FCF3A-F6AA-40E2-86ED-B8FEBA6177EC"), Guid.Parse("15D5CB6E-519A-44DD-AE0E-813449DACCE1"), "V1.2");
        private static readonly LibraryTypeDefinition s_CTUD_V1_3 = new LibraryTypeDefinition(Ctud_DisplayName, s_F_Counter_Library_V1_7, Guid.Parse("5A7FCF3A-F6AA-40E2-86ED-B8FEBA6177EC"), Guid.Parse("36E401B6-279F-40E4-92E9-D6B050A9E12E"), "V1.3");

        /// <summary>
        /// ACK_OP V1.1 and V1.2 convert to V1.3.
        /// </summary>
        private static readonly LibraryTypeDefinition s_ACK_OP_V1_1 = new LibraryTypeDefinition(Ack_Op_DisplayName, s_F_Operate_Library_V1_7, Guid.Parse("10C4E900-A1C9-46F5-A595-6A18FD55D3A9"), Guid.Parse("7B068CD9-E8CF-4BB5-B9A8-012AFCBB5329"), "V1.1");
        private static readonly LibraryTypeDefinition s_ACK_OP_V1_2 = new LibraryTypeDefinition(Ack_Op_DisplayName, s_F_Operate_Library_V1_7, Guid.Parse("10C4E900-A1C9-46F5-A595-6A18FD55D3A9"), Guid.Parse("BD5325D9-C40B-4CC4-8D28-7594FE800A98"), "V1.2");
        private static readonly LibraryTypeDefinition s_ACK_OP_V1_3 = new LibraryTypeDefinition(Ack_Op_DisplayName, s_F_Operate_Library_V1_7, Guid.Parse("10C4E900-A1C9-46F5-A595-6A18FD55D3A9"), Guid.Parse("504CD75A-E389-4346-A23C-BD7DA6475F89"), "V1.3");

        /// <summary>
        /// ACK_GL V1.1 is internal, unlike its siblings, but it takes part in the tables like any
        /// other unsupported entry and converts to V1.3.
        /// </summary>
        internal static readonly LibraryTypeDefinition s_ACK_GL_V1_1 = new LibraryTypeDefinition(Ack_Gl_DisplayName, s_F_Operate_Library_V1_7, Guid.Parse("2BFE01C7-E842-4CC1-8B78-D50007683E2A"), Guid.Parse("189BACD3-C3CB-4BBD-A92A-92EF11450A05"), "V1.1");
        private static readonly LibraryTypeDefinition s_ACK_GL_V1_2 = new LibraryTypeDefinition(Ack_Gl_DisplayName, s_F_Operate_Library_V1_7, Guid.Parse("2BFE01C7-E842-4CC1-8B78-D50007683E2A"), Guid.Parse("2B65C4C1-3F9D-4E62-8849-F1D1EC05E8FA"), "V1.2");
        private static readonly LibraryTypeDefinition s_ACK_GL_V1_3 = new LibraryTypeDefinition(Ack_Gl_DisplayName, s_F_Operate_Library_V1_7, Guid.Parse("2BFE01C7-E842-4CC1-8B78-D50007683E2A"), Guid.Parse("670A766B-D8F5-41FC-ACF6-E6E078AD92E7"), "V1.3");

        /// <summary>
        /// ESTOP1 is keyed by V1.2 in the permitted map, with V1.5 and V1.6 as permitted versions,
        /// so TryGetConfiguredVersionGuidIfValid accepts either string.
        /// </summary>
        private static readonly LibraryTypeDefinition s_ESTOP1_V1_2 = new LibraryTypeDefinition(Estop1_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("FC358FFA-6910-4185-BC77-A65012B825FB"), Guid.Parse("1EA80237-F61D-4D08-80A0-1F60277B1D5A"), "V1.2");
        private static readonly LibraryTypeDefinition s_ESTOP1_V1_3 = new LibraryTypeDefinition(Estop1_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("FC358FFA-6910-4185-BC77-A65012B825FB"), Guid.Parse("CB40A9F4-6764-4559-9B06-4E9C1C11019D"), "V1.3");
        private static readonly LibraryTypeDefinition s_ESTOP1_V1_4 = new LibraryTypeDefinition(Estop1_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("FC358FFA-6910-4185-BC77-A65012B825FB"), Guid.Parse("65103EBD-4016-4373-BAB0-C6861B11418F"), "V1.4");
        internal static readonly LibraryTypeDefinition s_ESTOP1_V1_5 = new LibraryTypeDefinition(Estop1_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("FC358FFA-6910-4185-BC77-A65012B825FB"), Guid.Parse("B462D525-15D4-4611-92C9-E378AAE8E44E"), "V1.5");
        /// <summary>
        /// ESTOP1 V1.6 moves to library V1.8, while V1.2 to V1.5 are in library V1.7. Unsupported
        /// ESTOP1 versions are converted to V1.5, which stays in library V1.7.
        /// </summary>
        internal static readonly LibraryTypeDefinition s_ESTOP1_V1_6 = new LibraryTypeDefinition(Estop1_DisplayName, s_F_Safety_Library_V1_8, Guid.Parse("FC358FFA-6910-4185-BC77-A65012B825FB"), Guid.Parse("A2942BE1-1DCE-4FEC-B04C-51B324A91EFF"), "V1.6");

        /// <summary>
        /// EV1oo2DI V1.1 and V1.2 convert to V1.3, and V1.1 is its key in the permitted map.
        /// </summary>
        private static readonly LibraryTypeDefinition s_EV1oo2DI_V1_1 = new LibraryTypeDefinition(Ev1oo2Di_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("932FFFA8-E9FA-488D-809C-094F884771AF"), Guid.Parse("C1EDA6E7-9C0A-48DF-AB87-2E994D9AF9DD"), "V1.1");
        private static readonly LibraryTypeDefinition s_EV1oo2DI_V1_2 = new LibraryTypeDefinition(Ev1oo2Di_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("932FFFA8-E9FA-488D-809C-094F884771AF"), Guid.Parse("FDEB9A27-2256-4D9A-802D-C7C383E9F372"), "V1.2");
        private static readonly LibraryTypeDefinition s_EV1oo2DI_V1_3 = new LibraryTypeDefinition(Ev1oo2Di_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("932FFFA8-E9FA-488D-809C-094F884771AF"), Guid.Parse("7D8FF0F2-CF36-452D-B96B-E3B3A582BA6F"), "V1.3");

        /// <summary>
        /// FDBACK V1.2 to V1.4 are unsupported and all convert to V1.5, its only permitted version.
        /// </summary>
        private static readonly LibraryTypeDefinition s_FDBACK_V1_2 = new LibraryTypeDefinition(Fdback_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("5D4CD3E7-763B-4421-BFC9-8E3E29475853"), Guid.Parse("1837C6C8-F065-4F1C-B556-B8C4DC320E0A"), "V1.2");
        private static readonly LibraryTypeDefinition s_FDBACK_V1_3 = new LibraryTypeDefinition(Fdback_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("5D4CD3E7-763B-4421-BFC9-8E3E29475853"), Guid.Parse("4EEB262D-B9F9-43CC-B1AA-31BB023BF86C"), "V1.3");
        private static readonly LibraryTypeDefinition s_FDBACK_V1_4 = new LibraryTypeDefinition(Fdback_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("5D4CD3E7-763B-4421-BFC9-8E3E29475853"), Guid.Parse("FF7448AB-9BDD-476F-A3C9-B2B0E088A533"), "V1.4");
        private static readonly LibraryTypeDefinition s_FDBACK_V1_5 = new LibraryTypeDefinition(Fdback_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("5D4CD3E7-763B-4421-BFC9-8E3E29475853"), Guid.Parse("3BE61F26-059D-4C53-836B-EC7E5E25945F"), "V1.5");

        /// <summary>
        /// MUT_P is keyed by V1.3 in the permitted map rather than by its oldest version V1.2; the
        /// key only supplies guids, which both share.
        /// </summary>
        private static readonly LibraryTypeDefinition s_MUT_P_V1_2 = new LibraryTypeDefinition(Mut_P_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("1F2B48A8-0B95-4964-A342-137B286A8525"), Guid.Parse("CB1A9CBF-8C28-44B6-A66E-3954E6E9BBDF"), "V1.2");
        private static readonly LibraryTypeDefinition s_MUT_P_V1_3 = new LibraryTypeDefinition(Mut_P_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("1F2B48A8-0B95-4964-A342-137B286A8525"), Guid.Parse("9CB58483-9B4E-428A-A1E3-8DA9356DB734"), "V1.3");
        private static readonly LibraryTypeDefinition s_MUT_P_V1_4 = new LibraryTypeDefinition(Mut_P_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("1F2B48A8-0B95-4964-A342-137B286A8525"), Guid.Parse("809AF308-8506-4570-AEEF-CF2B9DC5BDAD"), "V1.4");

        /// <summary>
        /// SFDOOR V1.1 and V1.2 convert to V1.3, and the permitted map is keyed by V1.2.
        /// </summary>
        private static readonly LibraryTypeDefinition s_SFDOOR_V1_1 = new LibraryTypeDefinition(Sfdoor_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("1441C9CC-09D4-42ED-81B8-2AEC4AA7F147"), Guid.Parse("5623E37A-3C14-4010-90A5-4669ADBF50B1"), "V1.1");
        private static readonly LibraryTypeDefinition s_SFDOOR_V1_2 = new LibraryTypeDefinition(Sfdoor_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("1441C9CC-09D4-42ED-81B8-2AEC4AA7F147"), Guid.Parse("BE760760-332D-4091-B7C2-20C602DC6D0B"), "V1.2");
        private static readonly LibraryTypeDefinition s_SFDOOR_V1_3 = new LibraryTypeDefinition(Sfdoor_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("1441C9CC-09D4-42ED-81B8-2AEC4AA7F147"), Guid.Parse("ECA09A26-AEC1-4711-9DCF-7EDC1C43CCF7"), "V1.3");

        /// <summary>
        /// TWO_H_EN mirrors SFDOOR: V1.1 and V1.2 convert to V1.3, and the key is V1.2.
        /// </summary>
        private static readonly LibraryTypeDefinition s_TWO_H_EN_V1_1 = new LibraryTypeDefinition(Two_H_En_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("AFA77A11-E2A6-4B74-8F39-F5B7278756D4"), Guid.Parse("962B1FF8-1549-4D84-A1FC-E947911C636F"), "V1.1");
        private static readonly LibraryTypeDefinition s_TWO_H_EN_V1_2 = new LibraryTypeDefinition(Two_H_En_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("AFA77A11-E2A6-4B74-8F39-F5B7278756D4"), Guid.Parse("6B2B2C91-4BC7-47FF-AB34-D4DEF2014066"), "V1.2");
        private static readonly LibraryTypeDefinition s_TWO_H_EN_V1_3 = new LibraryTypeDefinition(Two_H_En_DisplayName, s_F_Safety_Library_V1_7, Guid.Parse("AFA77A11-E2A6-4B74-8F39-F5B7278756D4"), Guid.Parse("DC471F2C-977F-4D00-A0A9-85BCF672E735"), "V1.3");

        /// <summary>
        /// TOF V1.1 to V1.3 convert to V1.4.
        /// </summary>
        private static readonly LibraryTypeDefinition s_TOF_V1_1 = new LibraryTypeDefinition(Tof_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("0FAF21CB-FCFB-4407-9B6B-15264949B183"), Guid.Parse("AE8AA8EA-972C-4732-AEBD-AA8F73C5A68D"), "V1.1");
        private static readonly LibraryTypeDefinition s_TOF_V1_2 = new LibraryTypeDefinition(Tof_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("0FAF21CB-FCFB-4407-9B6B-15264949B183"), Guid.Parse("A5C04BBE-FF58-42A6-92CE-08EE17899809"), "V1.2");
        private static readonly LibraryTypeDefinition s_TOF_V1_3 = new LibraryTypeDefinition(Tof_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("0FAF21CB-FCFB-4407-9B6B-15264949B183"), Guid.Parse("BBB74488-582B-4F65-8C9E-1BD3042DE40D"), "V1.3");
        private static readonly LibraryTypeDefinition s_TOF_V1_4 = new LibraryTypeDefinition(Tof_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("0FAF21CB-FCFB-4407-9B6B-15264949B183"), Guid.Parse("5C3050C2-14FF-4DE8-9752-51D1B883CAA3"), "V1.4");

        /// <summary>
        /// TON V1.1 to V1.3 convert to V1.4, with V1.1 as its key.
        /// </summary>
        private static readonly LibraryTypeDefinition s_TON_V1_1 = new LibraryTypeDefinition(Ton_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("F67F846C-A066-45DC-8F2E-C23D47BE7647"), Guid.Parse("5357BF69-6AC1-4C2A-96A1-D0CE5281DC0C"), "V1.1");
        private static readonly LibraryTypeDefinition s_TON_V1_2 = new LibraryTypeDefinition(Ton_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("F67F846C-A066-45DC-8F2E-C23D47BE7647"), Guid.Parse("4DB7907F-DE26-493D-A9F5-458DCEDE786D"), "V1.2");
        private static readonly LibraryTypeDefinition s_TON_V1_3 = new LibraryTypeDefinition(Ton_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("F67F846C-A066-45DC-8F2E-C23D47BE7647"), Guid.Parse("ABFAFDF6-B501-4E9D-AAB7-69BAEAB301DA"), "V1.3");
        private static readonly LibraryTypeDefinition s_TON_V1_4 = new LibraryTypeDefinition(Ton_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("F67F846C-A066-45DC-8F2E-C23D47BE7647"), Guid.Parse("1D32E307-4579-489C-95B1-D0E4893BA0F2"), "V1.4");

        /// <summary>
        /// TP follows TOF and TON: three unsupported versions and the V1.4 target.
        /// </summary>
        private static readonly LibraryTypeDefinition s_TP_V1_1 = new LibraryTypeDefinition(Tp_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("20FEC4D1-3CAD-41A7-8AAB-B84F2F36E8F5"), Guid.Parse("F25C9BCC-7CFB-4DEC-941D-BD017731495A"), "V1.1");
        private static readonly LibraryTypeDefinition s_TP_V1_2 = new LibraryTypeDefinition(Tp_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("20FEC4D1-3CAD-41A7-8AAB-B84F2F36E8F5"), Guid.Parse("8A49E138-30E6-4FE1-B649-8453ED6C51B9"), "V1.2");
        private static readonly LibraryTypeDefinition s_TP_V1_3 = new LibraryTypeDefinition(Tp_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("20FEC4D1-3CAD-41A7-8AAB-B84F2F36E8F5"), Guid.Parse("CD4558C3-84B8-48DA-A278-1149A0B58E6C"), "V1.3");
        private static readonly LibraryTypeDefinition s_TP_V1_4 = new LibraryTypeDefinition(Tp_DisplayName, s_F_Timer_Library_V1_7, Guid.Parse("20FEC4D1-3CAD-41A7-8AAB-B84F2F36E8F5"), Guid.Parse("4B8D3345-B06C-4670-9284-2E3DA5C7EB45"), "V1.4");

        /// <summary>
        /// BO_W V1.2 and V1.3 convert to V1.4 in library V1.7. V2.0 lives in library V2.0 and is
        /// permitted, but it is never a conversion target.
        /// </summary>
        private static readonly LibraryTypeDefinition s_BO_W_V1_2 = new LibraryTypeDefinition(Bo_W_DisplayName, s_F_Conversion_Library_V1_7, Guid.Parse("CF89FE97-FCF4-49AC-9E6F-8CE4A47DD155"), Guid.Parse("21A27F2C-F690-4483-BF17-05D258A3A27C"), "V1.2");
        /// <summary>
        /// V1.3 is internal but still listed as unsupported and converted to V1.4.
        /// </summary>
        internal static readonly LibraryTypeDefinition s_BO_W_V1_3 = new LibraryTypeDefinition(Bo_W_DisplayName, s_F_Conversion_Library_V1_7, Guid.Parse("CF89FE97-FCF4-49AC-9E6F-8CE4A47DD155"), Guid.Parse("F4FA969C-19CE-4465-8ADC-2DFB8FD983EC"), "V1.3");
        /// <summary>
        /// V1.4 is both the conversion target and a member of the compatibility-check set, together
        /// with V2.0.
        /// </summary>
        internal static readonly LibraryTypeDefinition s_BO_W_V1_4 = new LibraryTypeDefinition(Bo_W_DisplayName, s_F_Conversion_Library_V1_7, Guid.Parse("CF89FE97-FCF4-49AC-9E6F-8CE4A47DD155"), Guid.Parse("C99403FB-43A7-4366-8711-1259060830C7"), "V1.4");
        private static readonly LibraryTypeDefinition s_BO_W_V2_0 = new LibraryTypeDefinition(Bo_W_DisplayName, s_F_Conversion_Library_V2_0, Guid.Parse("CF89FE97-FCF4-49AC-9E6F-8CE4A47DD155"), Guid.Parse("68E54EC9-8E6D-41D9-B6E8-0D1E3A7ACB7C"), "V2.0");

        /// <summary>
        /// W_BO follows BO_W: V1.2 and V1.3 go to V1.4, and V1.4 and V2.0 are checked for
        /// compatibility.
        /// </summary>
        private static readonly LibraryTypeDefinition s_W_BO_V1_2 = new LibraryTypeDefinition(W_Bo_DisplayName, s_F_Conversion_Library_V1_7, Guid.Parse("0ADE1F98-6DAB-4561-A8D3-ED42668D5027"), Guid.Parse("A86A0AB4-2D4C-416E-9DCC-17AC3B8A1A75"), "V1.2");
        private static readonly LibraryTypeDefinition s_W_BO_V1_3 = new LibraryTypeDefinition(W_Bo_DisplayName, s_F_Conversion_Library_V1_7, Guid.Parse("0ADE1F98-6DAB-4561-A8D3-ED42668D5027"), Guid.Parse("91F0D325-6DE7-403C-AE50-EC840ACC80D8"), "V1.3");
        private static readonly LibraryTypeDefinition s_W_BO_V1_4 = new LibraryTypeDefinition(W_Bo_DisplayName, s_F_Conversion_Library_V1_7, Guid.Parse("0ADE1F98-6DAB-4561-A8D3-ED42668D5027"), Guid.Parse("204CBD22-B1CD-4874-A525-F0DC3E39D5E0"), "V1.4");
        private static readonly LibraryTypeDefinition s_W_BO_V2_0 = new LibraryTypeDefinition(W_Bo_DisplayName, s_F_Conversion_Library_V2_0, Guid.Parse("0ADE1F98-6DAB-4561-A8D3-ED42668D5027"), Guid.Parse("7D434F6B-F06F-43BF-A66C-21B4F507BDA3"), "V2.0");

        /// <summary>
        /// SHL V1.2 and V1.3 convert to V1.4; V1.4 and V2.0 are in the compatibility-check set.
        /// </summary>
        private static readonly LibraryTypeDefinition s_SHL_V1_2 = new LibraryTypeDefinition(Shl_DisplayName, s_F_Shiftandrotate_Library_V1_7, Guid.Parse("2500AA48-789E-4FD1-8E28-FB8F4CE0D52D"), Guid.Parse("E8A8D475-DE1A-4BE3-B6F5-E5F1C320BB8B"), "V1.2");
        private static readonly LibraryTypeDefinition s_SHL_V1_3 = new LibraryTypeDefinition(Shl_DisplayName, s_F_Shiftandrotate_Library_V1_7, Guid.Parse("2500AA48-789E-4FD1-8E28-FB8F4CE0D52D"), Guid.Parse("CB4AEA2F-AC68-4C6D-A426-76BB703AEDC4"), "V1.3");
        internal static readonly LibraryTypeDefinition s_SHL_V1_4 = new LibraryTypeDefinition(Shl_DisplayName, s_F_Shiftandrotate_Library_V1_7, Guid.Parse("2500AA48-789E-4FD1-8E28-FB8F4CE0D52D"), Guid.Parse("E97CA831-A6DD-4933-A137-CF08343094C2"), "V1.4");
        private static readonly LibraryTypeDefinition s_SHL_V2_0 = new LibraryTypeDefinition(Shl_DisplayName, s_F_Shiftandrotate_Library_V2_0, Guid.Parse("2500AA48-789E-4FD1-8E28-FB8F4CE0D52D"), Guid.Parse("88767E88-2988-4FEC-9F46-D48946654BC7"), "V2.0");

        /// <summary>
        /// SHR follows SHL, with V1.4 as the target and V2.0 permitted.
        /// </summary>
        private static readonly LibraryTypeDefinition s_SHR_V1_2 = new LibraryTypeDefinition(Shr_DisplayName, s_F_Shiftandrotate_Library_V1_7, Guid.Parse("ACDA0114-5B14-437C-A84B-CB88DABFB349"), Guid.Parse("BC928A8E-A1A0-488A-B91B-6DDE56B46A7D"), "V1.2");
        private static readonly LibraryTypeDefinition s_SHR_V1_3 = new LibraryTypeDefinition(Shr_DisplayName, s_F_Shiftandrotate_Library_V1_7, Guid.Parse("ACDA0114-5B14-437C-A84B-CB88DABFB349"), Guid.Parse("8E46804F-373A-4D85-B1B0-07AEB0E12D5D"), "V1.3");
        private static readonly LibraryTypeDefinition s_SHR_V1_4 = new LibraryTypeDefinition(Shr_DisplayName, s_F_Shiftandrotate_Library_V1_7, Guid.Parse("ACDA0114-5B14-437C-A84B-CB88DABFB349"), Guid.Parse("4D794FE5-532C-4E15-8C5A-739CAD5939A2"), "V1.4");
        internal static readonly LibraryTypeDefinition s_SHR_V2_0 = new LibraryTypeDefinition(Shr_DisplayName, s_F_Shiftandrotate_Library_V2_0, Guid.Parse("ACDA0114-5B14-437C-A84B-CB88DABFB349"), Guid.Parse("75B675F1-97BB-404C-B48B-FD94F706BAA2"), "V2.0");

        /// <summary>
        /// The RD_ARRAY_I V1.0 key lists itself and V2.0, so both "V1.0" and "V2.0" are accepted as
        /// configured versions.
        /// </summary>
        internal static readonly LibraryTypeDefinition s_RD_ARRAY_I_V1_0 = new LibraryTypeDefinition(RdArrayI_DisplayName, s_F_Move_Library_V1_0, Guid.Parse("160A630E-6F6C-483C-AC23-55FF44B8E66D"), Guid.Parse("51BC6C0D-49A4-4500-8F0E-5EBE59959DF0"), "V1.0");
        internal static readonly LibraryTypeDefinition s_RD_ARRAY_I_V2_0 = new LibraryTypeDefinition(RdArrayI_DisplayName, s_F_Move_Library_V2_0, Guid.Parse("160A630E-6F6C-483C-AC23-55FF44B8E66D"), Guid.Parse("51BC6C0D-49A4-4500-8F0E-5EBE59959DF0"), "V2.0");
        /// <summary>
        /// RD_ARRAY_DI is handled like RD_ARRAY_I: its V1.0 key lists itself and V2.0.
        /// </summary>
        internal static readonly LibraryTypeDefinition s_RD_ARRAY_DI_V1_0 = new LibraryTypeDefinition(RdArrayDI_DisplayName, s_F_Move_Library_V1_0, Guid.Parse("16293B30-C228-4334-87B6-96F25239BE42"), Guid.Parse("9E127BD1-C260-4D0B-8267-3DB045D5573B"), "V1.0");
        internal static readonly LibraryTypeDefinition s_RD_ARRAY_DI_V2_0 = new LibraryTypeDefinition(RdArrayDI_DisplayName, s_F_Move_Library_V2_0, Guid.Parse("16293B30-C228-4334-87B6-96F25239BE42"), Guid.Parse("9E127BD1-C260-4D0B-8267-3DB045D5573B"), "V2.0");

        /// <summary>
        /// KTP_Mobile V1.3 is unsupported only when the HMI option package is installed, and it
        /// converts to V1.4 in the same library V1.5.
        /// </summary>
        private static readonly LibraryTypeDefinition s_F_FB_KTP_Mobile_V1_3 = new LibraryTypeDefinition(Ktp_Mobile_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("755EE464-1C0F-4B05-98E0-C53813E7E3CA"), Guid.Parse("1981072E-A214-4E43-9928-5E1BFE064601"), "V1.3");
        private static readonly LibraryTypeDefinition s_F_FB_KTP_Mobile_V1_4 = new LibraryTypeDefinition(Ktp_Mobile_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("755EE464-1C0F-4B05-98E0-C53813E7E3CA"), Guid.Parse("D02D7046-7CE0-459E-9669-0C62D09AF77C"), "V1.4");
        /// <summary>
        /// V2.0 and V3.0 are permitted versions under the V1.3 key and are never conversion
        /// targets.
        /// </summary>
        private static readonly LibraryTypeDefinition s_F_FB_KTP_Mobile_V2_0 = new LibraryTypeDefinition(Ktp_Mobile_DisplayName, s_FailsafeMobile_Library_V2_0, Guid.Parse("755EE464-1C0F-4B05-98E0-C53813E7E3CA"), Guid.Parse("CDCA7FFF-DBF4-4588-9ECB-FEBDB5CA46F0"), "V2.0");
        private static readonly LibraryTypeDefinition s_F_FB_KTP_Mobile_V3_0 = new LibraryTypeDefinition(Ktp_Mobile_DisplayName, s_FailsafeMobile_Library_V3_0, Guid.Parse("755EE464-1C0F-4B05-98E0-C53813E7E3CA"), Guid.Parse("4ECC9E15-1AD3-424A-91AC-3E82CDC933B0"), "V3.0");

        /// <summary>
        /// KTP_RNG follows KTP_Mobile: V1.3 goes to V1.4, and V2.0 and V3.0 are permitted.
        /// </summary>
        private static readonly LibraryTypeDefinition s_F_FB_KTP_RNG_V1_3 = new LibraryTypeDefinition(Ktp_Rng_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("5BAA20B6-5163-4EA4-99C6-FADB657BB40A"), Guid.Parse("687C3646-D7F2-4D9E-B1B1-60BCBD1890FF"), "V1.3");
        private static readonly LibraryTypeDefinition s_F_FB_KTP_RNG_V1_4 = new LibraryTypeDefinition(Ktp_Rng_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("5BAA20B6-5163-4EA4-99C6-FADB657BB40A"), Guid.Parse("ED8BF183-EDC9-4EF5-8EBD-EECE35AD84CE"), "V1.4");
        private static readonly LibraryTypeDefinition s_F_FB_KTP_RNG_V2_0 = new LibraryTypeDefinition(Ktp_Rng_DisplayName, s_FailsafeMobile_Library_V2_0, Guid.Parse("5BAA20B6-5163-4EA4-99C6-FADB657BB40A"), Guid.Parse("9C438AF6-D817-46A1-9E0C-26B51B820CEA"), "V2.0");
        private static readonly LibraryTypeDefinition s_F_FB_KTP_RNG_V3_0 = new LibraryTypeDefinition(Ktp_Rng_DisplayName, s_FailsafeMobile_Library_V3_0, Guid.Parse("5BAA20B6-5163-4EA4-99C6-FADB657BB40A"), Guid.Parse("2A931813-FBBC-4B92-A07E-77C08AA86455"), "V3.0");

        /// <summary>
        /// MP follows the same mobile pattern, with V1.3 unsupported and V1.4 as its target.
        /// </summary>
        private static readonly LibraryTypeDefinition s_F_FB_MP_V1_3 = new LibraryTypeDefinition(Mp_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("4285E89D-8A9B-4B1D-8E85-93F4D126B635"), Guid.Parse("31F5FCBB-9532-447F-A4BB-A3B5AA127545"), "V1.3");
        private static readonly LibraryTypeDefinition s_F_FB_MP_V1_4 = new LibraryTypeDefinition(Mp_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("4285E89D-8A9B-4B1D-8E85-93F4D126B635"), Guid.Parse("A47904DA-1CB1-4C47-A8F3-3D4A5F1D7150"), "V1.4");
        private static readonly LibraryTypeDefinition s_F_FB_MP_V2_0 = new LibraryTypeDefinition(Mp_DisplayName, s_FailsafeMobile_Library_V2_0, Guid.Parse("4285E89D-8A9B-4B1D-8E85-93F4D126B635"), Guid.Parse("16B65594-ABA6-4BD0-9909-C529EEB9D71A"), "V2.0");
        private static readonly LibraryTypeDefinition s_F_FB_MP_V3_0 = new LibraryTypeDefinition(Mp_DisplayName, s_FailsafeMobile_Library_V3_0, Guid.Parse("4285E89D-8A9B-4B1D-8E85-93F4D126B635"), Guid.Parse("EB193BE7-B630-4D06-BCA8-82929B8BE913"), "V3.0");

        /// <summary>
        /// RNG_4 follows the same pattern; its V1.3 key in the permitted map also supplies the
        /// guids for TryGetConfiguredVersionGuidIfValid.
        /// </summary>
        private static readonly LibraryTypeDefinition s_F_FB_RNG_4_V1_3 = new LibraryTypeDefinition(Rng_4_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("BD10C556-8BB6-4173-AB7D-336BECDA5243"), Guid.Parse("931150ED-28F1-40F7-AED0-B4858DE74639"), "V1.3");
        private static readonly LibraryTypeDefinition s_F_FB_RNG_4_V1_4 = new LibraryTypeDefinition(Rng_4_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("BD10C556-8BB6-4173-AB7D-336BECDA5243"), Guid.Parse("A5DB3058-3CC3-47BF-981A-F07CCC0C79F5"), "V1.4");
        private static readonly LibraryTypeDefinition s_F_FB_RNG_4_V2_0 = new LibraryTypeDefinition(Rng_4_DisplayName, s_FailsafeMobile_Library_V2_0, Guid.Parse("BD10C556-8BB6-4173-AB7D-336BECDA5243"), Guid.Parse("0BD8E436-8373-4913-88E7-C0048BBDA739"), "V2.0");
        private static readonly LibraryTypeDefinition s_F_FB_RNG_4_V3_0 = new LibraryTypeDefinition(Rng_4_DisplayName, s_FailsafeMobile_Library_V3_0, Guid.Parse("BD10C556-8BB6-4173-AB7D-336BECDA5243"), Guid.Parse("6D9A8B27-3655-4710-92CE-B7EEB7706A76"), "V3.0");

        /// <summary>
        /// A new mobile-panel type needs a display name, its definitions, an entry in
        /// s_UnsupportedMobilePanelLibraryVersions, a key in the conversion map and a key in the
        /// permitted map, or conversion throws or lookups miss it.
        /// </summary>
        private static readonly LibraryTypeDefinition s_F_FB_RNG_16_V1_3 = new LibraryTypeDefinition(Rng_16_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("A6836C36-B1C4-490F-A2AA-BDC8FA0F6E31"), Guid.Parse("61EF5B92-F70F-40C5-B6C4-1858FA7205EE"), "V1.3");
        private static readonly LibraryTypeDefinition s_F_FB_RNG_16_V1_4 = new LibraryTypeDefinition(Rng_16_DisplayName, s_FailsafeMobile_Library_V1_5, Guid.Parse("A6836C36-B1C4-490F-A2AA-BDC8FA0F6E31"), Guid.Parse("0F779E94-1266-4040-937B-2DE637D86356"), "V1.4");
        private static readonly LibraryTypeDefinition s_F_FB_RNG_16_V2_0 = new LibraryTypeDefinition(Rng_16_DisplayName, s_FailsafeMobile_Library_V2_0, Guid.Parse("A6836C36-B1C4-490F-A2AA-BDC8FA0F6E31"), Guid.Parse("64D838D0-6F5D-40BB-9AFB-90F2D1E9D4A6"), "V2.0");
        /// <summary>
        /// s_DisplayNameToTypeGuidMap is built with ToDictionary over the keys of the permitted
        /// map, which throws during type initialization if two keys share a display name ignoring
        /// case. It is declared after that map, so the two declarations must keep their order.
        /// </summary>
        private static readonly LibraryTypeDefinition s_F_FB_RNG_16_V3_0 = new LibraryTypeDefinition(Rng_16_DisplayName, s_FailsafeMobile_Library_V3_0, Guid.Parse("A6836C36-B1C4-490F-A2AA-BDC8FA0F6E31"), Guid.Parse("70A81207-8C9C-4712-AFE9-B20EC813F94C"), "V3.0");
        #endregion

        /// <summary>
        /// The the list of failsafe libraries which are no longer supported. A FB or TO of such a library must be replaced with a supported version.
        /// </summary>
        internal static readonly HashSet<LibraryTypeDefinition> s_UnsupportedSafetyLibraryVersions = new HashSet<LibraryTypeDefinition>()
        {
            // CAUTION
            // PRESERVE THE LIBRARY ORDER! INSERT NEW VERSION AT END OF REGION!
            #region ProfibusProfinetLibrary
            s_RCVDP_V1_2,
            s_RCVDP_V1_3,
            s_SENDDP_V1_2,
            s_SENDDP_V1_3,
            #endregion
            #region FSConversionLibrary
            s_SCALE_V1_1,
            #endregion
            #region FSCounterLibrary
            s_CTD_V1_1,
            s_CTD_V1_2,
            s_CTU_V1_1,
            s_CTU_V1_2,
            s_CTUD_V1_1,
            s_CTUD_V1_2,
            #endregion
            #region FSOperateLibrary
            s_ACK_OP_V1_1,
            s_ACK_OP_V1_2,
            s_ACK_GL_V1_1,
            s_ACK_GL_V1_2,
            #endregion
            #region FSSafetyLibrary
            s_ESTOP1_V1_2,
            s_ESTOP1_V1_3,
            s_ESTOP1_V1_4,
            s_EV1oo2DI_V1_1,
            s_EV1oo2DI_V1_2,
            s_FDBACK_V1_2,
            s_FDBACK_V1_3,
            s_FDBACK_V1_4,
            s_MUT_P_V1_2,
            s_MUT_P_V1_3,
            s_SFDOOR_V1_1,
            s_SFDOOR_V1_2,
            s_TWO_H_EN_V1_1,
            s_TWO_H_EN_V1_2,
            #endregion
            #region FSTimerLibrary
            s_TOF_V1_1,
            s_TOF_V1_2,
            s_TOF_V1_3,
            s_TON_V1_1,
            s_TON_V1_2,
            s_TON_V1_3,
            s_TP_V1_1,
            s_TP_V1_2,
            s_TP_V1_3,
            #endregion
            #region FSConversionLibrary
            s_BO_W_V1_2,
            s_BO_W_V1_3,
            s_W_BO_V1_2,
            s_W_BO_V1_3,
            #endregion
            #region FSShiftAndRotateLibrary
            s_SHL_V1_2,
            s_SHL_V1_3,
            s_SHR_V1_2,
            s_SHR_V1_3,
            #endregion
        };

        /// <summary>
        /// The the list of failsafe libraries which are no longer supported. A FB or TO of such a library must be replaced with a supported version.
        /// </summary>
        internal static readonly HashSet<LibraryTypeDefinition> s_UnsupportedMobilePanelLibraryVersions = new HashSet<LibraryTypeDefinition>()
        {
            // CAUTION
            // PRESERVE THE LIBRARY ORDER! INSERT NEW VERSION AT END OF REGION!
            #region Mobile
            s_F_FB_KTP_Mobile_V1_3,
            s_F_FB_KTP_RNG_V1_3,
            s_F_FB_MP_V1_3,
            s_F_FB_RNG_4_V1_3,
            s_F_FB_RNG_16_V1_3,
            #endregion
        };

        /// <summary>
        /// This is the mainte map of the supported library type version. 
        /// Keys are the unsupported version.
        /// Values are the first supported version which is the origin version with which this version was introduced.
        /// </summary>
        internal static readonly Dictionary<LibraryTypeDefinition, List<LibraryTypeDefinition>> s_AllAvailableSupportedVersionGuidMap = new Dictionary<LibraryTypeDefinition, List<LibraryTypeDefinition>>()
        {
            {s_RCVDP_V1_2, new List<LibraryTypeDefinition>() {s_RCVDP_V1_4,s_RCVDP_V1_5, s_RCVDP_V2_0, s_RCVDP_V3_0, s_RCVDP_V3_1}},
            {s_SENDDP_V1_2, new List<LibraryTypeDefinition>(){s_SENDDP_V1_4,s_SENDDP_V1_5, s_SENDDP_V2_0, s_SENDDP_V3_0, s_SENDDP_V3_1}},
            {s_SENDS7_V1_2,new List<LibraryTypeDefinition>(){ s_SENDS7_V1_2}},
            {s_RCVS7_V1_2, new List<LibraryTypeDefinition>(){ s_RCVS7_V1_2}},
            {s_SCALE_V1_1, new List<LibraryTypeDefinition>(){s_SCALE_V1_2}},
            {s_SCALE_D_V2_0, new List<LibraryTypeDefinition>(){s_SCALE_D_V2_0}},
            {s_CTD_V1_1, new List<LibraryTypeDefinition>(){s_CTD_V1_3}},
            {s_CTUD_V1_1, new List<LibraryTypeDefinition>(){s_CTUD_V1_3}},
            {s_CTU_V1_1, new List<LibraryTypeDefinition>(){s_CTU_V1_3}},
            {s_ACK_OP_V1_1, new List<LibraryTypeDefinition>(){s_ACK_OP_V1_3}},
            {s_ACK_GL_V1_1, new List<LibraryTypeDefinition>(){s_ACK_GL_V1_3}},
            {s_ESTOP1_V1_2, new List<LibraryTypeDefinition>(){s_ESTOP1_V1_5,s_ESTOP1_V1_6}},
            {s_EV1oo2DI_V1_1, new List<LibraryTypeDefinition>(){s_EV1oo2DI_V1_3}},
            {s_FDBACK_V1_2, new List<LibraryTypeDefinition>(){s_FDBACK_V1_5}},
            {s_MUT_P_V1_3, new List<LibraryTypeDefinition>(){s_MUT_P_V1_4}},
            {s_SFDOOR_V1_2, new List<LibraryTypeDefinition>(){s_SFDOOR_V1_3}},
            {s_TWO_H_EN_V1_2, new List<LibraryTypeDefinition>(){ s_TWO_H_EN_V1_3}},
            {s_TOF_V1_1, new List<LibraryTypeDefinition>(){s_TOF_V1_4}},
            {s_TON_V1_1, new List<LibraryTypeDefinition>(){s_TON_V1_4}},
            {s_TP_V1_1, new List<LibraryTypeDefinition>(){s_TP_V1_4}},
            {s_BO_W_V1_2, new List<LibraryTypeDefinition>(){s_BO_W_V1_4, s_BO_W_V2_0}},
            {s_W_BO_V1_2, new List<LibraryTypeDefinition>(){s_W_BO_V1_4, s_W_BO_V2_0}},
            {s_SHL_V1_2, new List<LibraryTypeDefinition>(){s_SHL_V1_4, s_SHL_V2_0}},
            {s_SHR_V1_2, new List<LibraryTypeDefinition>(){s_SHR_V1_4, s_SHR_V2_0}},
            {s_F_FB_KTP_Mobile_V1_3, new List<LibraryTypeDefinition>(){s_F_FB_KTP_Mobile_V1_4, s_F_FB_KTP_Mobile_V2_0, s_F_FB_KTP_Mobile_V3_0 }},
            {s_F_FB_KTP_RNG_V1_3, new List<LibraryTypeDefinition>(){s_F_FB_KTP_RNG_V1_4, s_F_FB_KTP_RNG_V2_0, s_F_FB_KTP_RNG_V3_0}},
            {s_F_FB_MP_V1_3, new List<LibraryTypeDefinition>(){s_F_FB_MP_V1_4, s_F_FB_MP_V2_0, s_F_FB_MP_V3_0}},
            {s_F_FB_RNG_4_V1_3, new List<LibraryTypeDefinition>(){s_F_FB_RNG_4_V1_4, s_F_FB_RNG_4_V2_0, s_F_FB_RNG_4_V3_0}},
            {s_F_FB_RNG_16_V1_3, new List<LibraryTypeDefinition>(){s_F_FB_RNG_16_V1_4, s_F_FB_RNG_16_V2_0, s_F_FB_RNG_16_V3_0}},
            {s_RD_ARRAY_I_V1_0, new List<LibraryTypeDefinition>() {s_RD_ARRAY_I_V1_0, s_RD_ARRAY_I_V2_0} },
            {s_RD_ARRAY_DI_V1_0, new List<LibraryTypeDefinition>() {s_RD_ARRAY_DI_V1_0, s_RD_ARRAY_DI_V2_0} }
        };

        /// <summary>
        /// The type display version maps where the key is the type name and the value is the corresponding import version.
        /// </summary>
        private static readonly Dictionary<string, LibraryTypeDefinition> s_DisplayNameToTypeGuidMap = s_AllAvailableSupportedVersionGuidMap.Select(pair => pair.Key).ToDictionary(k => k.DisplayName, k => k, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// This is a maping of unsupported versions vs the supported versions. 
        /// The map is used in the display version incompatible check to mark a fblock in in the S7P file as incompatible version.
        /// The incompatibility indication is done if the version of the library must be changed. This means a plc resource of this library should be changed immediatly.
        /// </summary>
        /// <remarks>This map is filled only once at class initialization.</remarks>
        internal static readonly Dictionary<LibraryTypeDefinition, Guid> s_SupportedVersionGuidMapForConvert = new Dictionary<LibraryTypeDefinition, Guid>()
        {
            {s_RCVDP_V1_2, s_RCVDP_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_RCVDP_V1_3, s_RCVDP_V1_5.TypeVersionDefinition.VersionDefinition.Guid},
            {s_SENDDP_V1_2, s_SENDDP_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_SENDDP_V1_3, s_SENDDP_V1_5.TypeVersionDefinition.VersionDefinition.Guid},
            {s_SCALE_V1_1, s_SCALE_V1_2.TypeVersionDefinition.VersionDefinition.Guid},
            {s_CTD_V1_1, s_CTD_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_CTD_V1_2, s_CTD_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_CTUD_V1_1, s_CTUD_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_CTUD_V1_2, s_CTUD_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_CTU_V1_1, s_CTU_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_CTU_V1_2, s_CTU_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_ACK_OP_V1_1, s_ACK_OP_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_ACK_OP_V1_2, s_ACK_OP_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_ACK_GL_V1_1, s_ACK_GL_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_ACK_GL_V1_2, s_ACK_GL_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_ESTOP1_V1_2, s_ESTOP1_V1_5.TypeVersionDefinition.VersionDefinition.Guid},
            {s_ESTOP1_V1_3, s_ESTOP1_V1_5.TypeVersionDefinition.VersionDefinition.Guid},
            {s_ESTOP1_V1_4, s_ESTOP1_V1_5.TypeVersionDefinition.VersionDefinition.Guid},
            {s_EV1oo2DI_V1_1, s_EV1oo2DI_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_EV1oo2DI_V1_2, s_EV1oo2DI_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_FDBACK_V1_2, s_FDBACK_V1_5.TypeVersionDefinition.VersionDefinition.Guid},
            {s_FDBACK_V1_3, s_FDBACK_V1_5.TypeVersionDefinition.VersionDefinition.Guid},
            {s_FDBACK_V1_4, s_FDBACK_V1_5.TypeVersionDefinition.VersionDefinition.Guid},
            {s_MUT_P_V1_2, s_MUT_P_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_MUT_P_V1_3, s_MUT_P_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_SFDOOR_V1_1, s_SFDOOR_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_SFDOOR_V1_2, s_SFDOOR_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TWO_H_EN_V1_1, s_TWO_H_EN_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TWO_H_EN_V1_2, s_TWO_H_EN_V1_3.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TOF_V1_1, s_TOF_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TOF_V1_2, s_TOF_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TOF_V1_3, s_TOF_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TON_V1_1, s_TON_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TON_V1_2, s_TON_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TON_V1_3, s_TON_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TP_V1_1, s_TP_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TP_V1_2, s_TP_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_TP_V1_3, s_TP_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_BO_W_V1_2, s_BO_W_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_BO_W_V1_3, s_BO_W_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_W_BO_V1_2, s_W_BO_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_W_BO_V1_3, s_W_BO_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_SHL_V1_2, s_SHL_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_SHL_V1_3, s_SHL_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_SHR_V1_2, s_SHR_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_SHR_V1_3, s_SHR_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_F_FB_KTP_Mobile_V1_3, s_F_FB_KTP_Mobile_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_F_FB_KTP_RNG_V1_3, s_F_FB_KTP_RNG_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_F_FB_MP_V1_3, s_F_FB_MP_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_F_FB_RNG_4_V1_3, s_F_FB_RNG_4_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
            {s_F_FB_RNG_16_V1_3, s_F_FB_RNG_16_V1_4.TypeVersionDefinition.VersionDefinition.Guid},
        };

        /// <summary>
        /// This list contains the version which should be included in compatilibity check.
        /// </summary>
        internal static readonly HashSet<LibraryTypeDefinition> s_VersionGuidsForCompatibilityCheck = new HashSet<LibraryTypeDefinition>()
        {
            s_W_BO_V1_4, s_BO_W_V1_4, s_SHL_V1_4, s_SHR_V1_4,
            s_W_BO_V2_0, s_BO_W_V2_0, s_SHL_V2_0, s_SHR_V2_0,
        };

        /// <summary>
        /// A lis of failsafe libaries.
        /// </summary>
        internal static readonly IList<LibraryVersionDefinition> s_SafetyLibraryVersions = new List<LibraryVersionDefinition>()
        {
            // CAUTION
            // PRESERVE THE LIBRARY ORDER! INSERT NEW VERSION AT END OF LIST!
            s_Send_Rcv_Library_V1_7,
            s_F_Conversion_Library_V1_7,
            s_F_Counter_Library_V1_7,
            s_F_Operate_Library_V1_7,
            s_F_Safety_Library_V1_7,
            s_F_Timer_Library_V1_7,
            s_F_Shiftandrotate_Library_V1_7,
            s_FailsafeMobile_Library_V1_5,
            s_F_Move_Library_V2_0
        };
    }
}
