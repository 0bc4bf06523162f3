using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature {
    /// <summary>
    /// generic constants 
    /// </summary>
    internal static class Constants {
        /// <summary>
        /// name of the reference container
        /// </summary>
        public const string GlobalReferenceContainerName = "GlobalReferences";

        /// <summary>
        /// name of the f-program system blocks container
        /// </summary>
        public const string FProgramSystemBlocksContainerName = "FProg_SystemBlocks";

        /// <summary>
        /// name of the f-program io wirings container
        /// </summary>
        public const string FProgramIoWiringsContainerName = "FProg_IoWirings";

        /// <summary>
        /// name of the f-program fcommunications container
        /// </summary>
        public const string FProgramCommunicationsContainerName = "FProg_FCommunications";

        /// <summary>
        /// name of the runtimegroup fmodule initializations container
        /// </summary>
        public const string FRuntimegroupModuleInitializationsContainerName = "FRtg_FModules";

        /// <summary>
        /// name of the runtimegroup system blocks container
        /// </summary>
        public const string RuntimegroupSystemBlocksContainerName = "Rtg_SystemBlocks";

        /// <summary>
        /// name of the f-program element
        /// </summary>
        public const string FProgramElementName = "FProgram";

        /// <summary>
        /// name template for dedicated references
        /// </summary>
        public const string DedicatedReferenceNameTemplate = "Ref_{0}";

        /// <summary>
        /// name template for dedicated impact objects
        /// </summary>
        public const string ImpactObjectNameTemplate = "Imp_{0}";

        /// <summary>
        /// name template for fsignature parts
        /// </summary>
        public const string FSignaturePartIdentifierTemplate = "{0}_{1}_{2}";

        /// <summary>
        /// name template for fully qualified reference object identifier
        /// </summary>
        public const string FullyQualifiedReferenceObjectIdentifierTemplate = "{0}_{1}";

        /// <summary>
        /// name template for macro fe types
        /// </summary>
        public const string MacroFETypeNameTemplate = "{0}_{1}_{2}_{3}";

        /// <summary>
        /// pattern string for a plain end label
        /// </summary>
        public const string EndLabelName = "BlockEndAE4711BC0C414F09A05BE5FA909BEF9B";

        /// <summary>
        /// pattern string for a plain start label
        /// </summary>
        public const string StartLabelName = "BlockStartAE4711BC0C414F09A05BE5FA909BEF9B";

        /// <summary>
        /// negated value
        /// </summary>
        public const uint NegatedValue = 0xbe21;

        /// <summary>
        /// not negated value
        /// </summary>
        public const uint NotNegatedValue = 0x1;

        /// <summary>
        /// failsafe value
        /// </summary>
        public const uint FailsafeValue = 0xbe21;

        /// <summary>
        /// not failsafe value
        /// </summary>
        public const uint NotFailsafeValue = 0x1;

        /// <summary>
        /// value if a block supports disabling the external safety mode
        /// </summary>
        public const uint HasDisableSafetyModeSupportBlock = 0xd23b;

        /// <summary>
        /// the minimum version that the f module init data must have to be included in the signature
        /// </summary>
        public static Version MinimumVersionToIncludeFModuleInitDataOnSignature = new Version(2, 8);
    }
}
