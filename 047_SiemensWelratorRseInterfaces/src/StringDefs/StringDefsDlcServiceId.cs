namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    /// <summary>
    /// This class contains the names of all DLC services that are registered within RSE.
    /// </summary>
    public static class StringDefsDlcServiceId
    {
        /// <summary>
        /// Service identifiers used to fetch services from the provider; each must equal the name
        /// the service was registered under, or lookup fails.
        /// </summary>
        public const string RseBusinessLogic = "Siemens.Welrator.Rse.Logic.Services.RseBusinessLogic";
        public const string BlockService = "PlcLanguages.BlockLogic.BlockService";
        public const string CommandProcessor = "Siemens.Automation.CommonServices.CommandProcessor";
        public const string ProjectManager = "Siemens.Automation.CommonServices.ProjectManager";
        public const string SettingsService = "Siemens.Automation.CommonServices.SettingsService";
        public const string AlarmServices = "Siemens.Welrator.AlarmServices";
        public const string SDelSite = "Siemens.Welrator.SystemDiagnosis.Sdel.SdelSite";
        public const string CompileService = "Siemens.Automation.DomainServices.CompileService.CompileService";
        public const string OnlineService = "Siemens.Automation.DomainServices.OnlineService";
        public const string ReleaseManagementService = "Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService";
        public const string ProjectLanguages = "Siemens.Automation.FrameApplication.Localization.ProjectLanguages";

        /// <summary>
        /// The ID of the folder service
        /// </summary>
        public const string FolderService = "Siemens.Automation.DomainServices.FolderService";

        /// <summary>
        /// The ID of the RSE download clean checker.
        /// </summary>
        public const string RseDownloadCleanChecker = "Siemens.Welrator.Rse.Logic.BusinessLogic.RseDownloadCleanChecker";

        /// <summary>
        /// The ID of the HWCN change observer.
        /// </summary>
        public const string HwcnChangeObserver = "Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver.HwcnChangeObserver";

        /// <summary>
        /// The ID of the CoreContext.
        /// </summary>
        public const string CoreContext = "Siemens.Automation.ObjectFrame.CoreContext";

        /// <summary>
        /// Metadata services from the hardware configuration area, fetched by this exact name.
        /// </summary>
        public const string TypePropertyService = "Siemens.Welrator.HwConfiguration.Basics.Meta.TypePropertyService";

        public const string HwcnMetaService = "Siemens.Welrator.HwConfiguration.Basics.Meta.HwcnMetaService";
    }
}
