using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic.ParcableCode.Interface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Numbers are not contiguous, with a gap between 3 and 10; the values are persisted, so
    /// existing ones must not be renumbered or reused.
    /// </summary>
    public enum SystemfolderId
    {
        /// <summary>
        /// No mapping, required for serialization
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Folder to store program blocks
        /// </summary>
        ProgramBlocksFolder = 1,
        /// <summary>
        /// Folder for technological parametric (Maps to Folder for technology objects - S7T FolderIds.UserTOFolder)
        /// Not used for IEC Application but should be reserved in IDms.
        /// </summary>
        TechnologicalParamFolder = 2,
        /// <summary>
        /// Folder for data types used by the block interface
        /// Required for Mapping to Openness
        /// </summary>
        ControllerDataTypeFolder = 3,
        /// <summary>
        /// Folder for resources
        /// </summary>
        ProgramResourcesFolder = 10,
        /// <summary>
        /// Folder for safety resources
        /// </summary>
        SafetyResourcesFolder = 11,
        /// <summary>
        /// Folder for all SystemError objects to report errors that might occur during program
        /// </summary>
        ReportSystemErrorFolder = 12,
        /// <summary>
        /// Function Chart Folder
        /// ! Do not use this reserved value - it is mapped to IECApplicationFolder- new FolderIds (IApplicationFolder)
        /// </summary>
        FunctionChartFolder = 13,
        /// <summary>
        /// Folder for all web server objects
        /// </summary>
        WebServerFolder = 14,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Global = 15,
        ProgramBlocks = 16,
        TechnologyObjects = 17,
        UserDataTypes = 18,
    }   
}
