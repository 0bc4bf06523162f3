namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The subtypes of the system folders of a device's program (named by IECPLSystemfolderService); each is the
    /// name the folder's subtype has (as StringDefs.IECPLSystemfolderIdentifiers gives them).
    /// </summary>
    internal static class IECPLSystemfolderIdentifiers
    {
        public const string ProgramUnitsFolder = "ProgramUnitsFolder";
        public const string ProgramBlocksFolder = "ProgramBlocksFolder";
        public const string TechnologicalParamFolder = "TechnologicalParamFolder";
        public const string ControllerDataTypeFolder = "ControllerDataTypeFolder";
        public const string SystemDataTypeFolder = "SystemDataTypeFolder";
        public const string ProgramResourcesFolder = "ProgramResourcesFolder";
        public const string FunctionChartFolder = "FunctionChartFolder";
        public const string ReportSystemErrorFolder = "ReportSystemErrorFolder";
        public const string SafetyResourcesFolder = "SafetyResourcesFolder";
        public const string WebServerFolder = "WebServerFolder";
    }
}
