namespace Siemens.Welrator.Lang
{
    /// <summary>
    /// Feature switch names. These are const, so the compiler copies each string into every calling
    /// assembly. A changed value only takes effect in callers after they are rebuilt.
    /// </summary>
    public static class FeatureToggleIds
    {
        /// <summary>
        /// Switch name for the object-oriented programming features.
        /// </summary>
        public const string Oop = "Simatic-Lang-OOP";
        /// <summary>
        /// Switch name for persistent references.
        /// </summary>
        public const string PersistentReferenceFeatureToggleId = "Simatic-Lang-PersistentReferences";

        /// <summary>
        /// Switch names for semantic tree validation. The fallback switch is a separate name, so
        /// either can be set without the other.
        /// </summary>
        public const string SemanticTreeConsistencyValidation = "Simatic-Lang-SemanticTree-ConsistencyValidation";
        /// <summary>
        /// Name of the switch for the synchronous validation fallback.
        /// </summary>
        public const string SemanticTreeSynchronousValidationFallback = "Simatic-Lang-SemanticTree-SynchronousValidationFallback";

        /// <summary>
        /// Base name that the two sub-switches below extend.
        /// </summary>
        public const string BuildParallelCompile = "Simatic-Lang-Build-ParallelCompile";
        /// <summary>
        /// The value is composed at compile time, giving
        /// "Simatic-Lang-Build-ParallelCompile-CodeBlockParallelCompile". Renaming
        /// BuildParallelCompile renames this switch too.
        /// </summary>
        public const string BuildParallelCompileCodeBlockParallelCompile = BuildParallelCompile + "-CodeBlockParallelCompile";
        /// <summary>
        /// Also derived from the base name, giving
        /// "Simatic-Lang-Build-ParallelCompile-ForegroundCompile".
        /// </summary>
        public const string BuildParallelCompileForegroundCompile = BuildParallelCompile + "-ForegroundCompile";

        /// <summary>
        /// Toggle to decide if the usage of the new Tag service notifions shall be used in IM change mode.
        /// </summary>
        public const string IdentManagerUseTagServiceNotifications = "Simatic-Lang-IdentManager-Use-TagService-Notifications";

        /// <summary>
        /// Toggle to decide if the usage of the new Tag service notifions shall be used in PRoDiag change mode.
        /// </summary>
        public const string ProDiagUseTagServiceNotifications = "Simatic-Lang-ProDiag-Use-TagService-Notifications";

        /// <summary>
        /// Is the Supervision automatically recalculated if a connection has changed
        /// </summary>
        public const string ProDiagNameOfSupervision = "Simatic-Lang-ProDiag-NameOfSupervision";

        /// <summary>
        /// Toggle to decide if the user defined labels are supported.
        /// </summary>
        public const string ProDiagUserLabels = "Simatic-Lang-ProDiag-UserLabels";

        /// <summary>
        /// Toggle to decide if the user defined labels are supported.
        /// </summary>
        public const string ProDiagInstSupervisionRecreation = "Simatic-Lang-ProDiag-UserLabels-InstSupervisionRecreation";

        /// <summary>
        /// Toggle to enable online NVT through PLCLibrary.
        /// </summary>
        public const string NamedValueTypesPlcLibraryOnline = "Simatic-Lang-NamedValueTypes-PlcLibrary-Online";

        /// <summary>
        /// Switch name for opening named value types in online-only mode. It sits next to the
        /// online PLC library switch.
        /// </summary>
        public const string NamedValueTypesOpenOnlineOnly = "Simatic-Lang-NamedValueTypes-OpenOnlineOnly";

        /// <summary>
        /// Toggle to enable multi core compile
        /// </summary>
        public const string MultiCore = "Simatic-Lang-MultiCore";

        /// <summary>
        /// Toggle to use compile process for source file import instead of source file compile
        /// </summary>
        public const string ContinuousIntegration = "Simatic-Lang-CI-V21";

        /// <summary>
        /// Toggle to enforce the compile of source files for generation of TextLAD
        /// </summary>
        public const string ContinuousIntegrationTextLad = "Simatic-Lang-CI-V21-TextLAD";

        /// <summary>
        /// Toggle to enforce the compile of source files for generation of TextBRIVOBEX
        /// </summary>
        public const string ContinuousIntegrationTextBrivobex = "Simatic-Lang-CI-V21-TextBRIVOBEX";

        /// <summary>
        /// Toggle to use importcontext to enforce culture activation for Continuous Integration
        /// </summary>
        public const string CultureActivation = "Simatic-Lang-CI-V21-CultureActivation";

        /// <summary>
        /// Toggle to decide if NVTs should be renamed
        /// </summary>
        public const string RenameNamedValueTypes = "Simatic-Lang-Rename-NamedValueTypes";

        /// <summary>
        /// Toggle to enforce the compile of source files for generation of TextFbd
        /// </summary>
        public const string ContinuousIntegrationTextFbd = "Simatic-Lang-CI-V21-TextFBD";

        /// <summary>
        /// Switch name for derived HMI flags and accessibility of configured types in the block
        /// interface.
        /// </summary>
        public const string ConfiguredTypesDerivedHmiFlagsAndAccessibility = "Simatic-Lang-BlockInterface-ConfiguredTypes-Derived-HmiFlags-and-Accessibility";

        /// <summary>
        /// This extends the TextFBD continuous integration name with "-Mlc", but it is written out
        /// in full rather than composed. Renaming the TextFBD switch does not change it.
        /// </summary>
        public const string ContinuousIntegrationTextFbdMlc = "Simatic-Lang-CI-V21-TextFBD-Mlc";

        /// <summary>
        /// Toggle to enable S7-1200 EUC-RA support
        /// </summary>
        public const string SyslibEUCRA = "Simatic-Lang-SyslibEUCRA";

        /// <summary>
        /// Toggle for Download KeepValues.
        /// </summary>
        public const string SupportKeepValues = "Simatic-Lang-Download-KeepValues";

        /// <summary>
        /// Toggle to enable S7-1200 S7-Templates support
        /// </summary>
        public const string SupportS7Templates = "Simatic-Lang-CI-V21-S7-Templates";

        /// <summary>
        /// Toggle to disable the usage of InstanceKey (TIA-500385)
        /// </summary>
        public const string CardinalityRemoval = "Simatic-Lang-CI-V21-RemoveCardinality";

        /// <summary>
        /// Toggle to support parameter names.
        /// </summary>
        public const string SupportInstructionParamterName = "Simatic-Lang-CI-V21-ParameterNames";

        /// <summary>
        /// Toggle to disable detailed compare against offline data.
        /// </summary>
        public const string NamedValueTypesOfflineDetailedCompare = "Simatic-Lang-NamedValueTypes-OfflineDetailedCompare";

    }

}
