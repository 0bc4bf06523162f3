namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Dlc name constants.
    /// </summary>
    public static class Dlcs
    {

        /// <summary>
        /// These strings are service lookup names and must match exactly, character for character,
        /// the names the services are registered under.
        /// </summary>
        public const string OnlineGroupSignatureStorageName = "Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureCache";
        public const string OnlineGroupSignatureRepositoryRemover = "Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureRepositoryRemoverDlc";
        public const string FailsafeDebugJobService = "Siemens.Welrator.Safety.Core.DebugJobService.FailsafeDebugJobService";

        // Ids this part names that stand in another part's Dlcs (the same service).
        public static readonly string CodeBlockTemplateGenerator = global::Siemens.Welrator.Safety.Interface.Dlcs.CodeBlockTemplateGenerator;
        public static readonly string CodeGeneratorService = global::Siemens.Welrator.Safety.Interface.Dlcs.CodeGeneratorService;
        public static readonly string CoreUserActionService = global::Siemens.Welrator.Safety.Interface.Dlcs.CoreUserActionService;
        public static readonly string DevSettingDispatch = global::Siemens.Welrator.Safety.Interface.Dlcs.DevSettingDispatch;
        public static readonly string Failsafe = global::Siemens.Welrator.Safety.Interface.Dlcs.Failsafe;
        public static readonly string FailsafeBlockManager = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeBlockManager;
        public static readonly string FailsafeKnowHowProtectionService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeKnowHowProtectionService;
        public static readonly string FailsafeLibraryService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeLibraryService;
        public static readonly string FailsafeLicenseService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeLicenseService;
        public static readonly string FailsafeLogService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeLogService;
        public static readonly string FailsafeSignatureService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeSignatureService;
        public static readonly string FlexibleF_LinkService = global::Siemens.Welrator.Safety.Interface.Dlcs.FlexibleF_LinkService;
        public static readonly string SafetyCoreDllName = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyCoreDllName;
        public static readonly string SafetyTiaDllName = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyTiaDllName;
        public static readonly string TreeBuilderService = global::Siemens.Welrator.Safety.Interface.Dlcs.TreeBuilderService;
        public static readonly string UserKnowHowProtectionStorageService = global::Siemens.Welrator.Safety.Interface.Dlcs.UserKnowHowProtectionStorageService;
    }
}
