using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Compiler settings for a graph block; each flag is read and written independently, and the
    /// interface itself enforces no dependency between them.
    /// </summary>
    public interface IGraphCompilerOptions
    {
        /// <summary>
        /// Step Skipping enabled
        /// </summary>
        bool StepSkipping { get; set; }
        /// <summary>
        /// Acknowledgement required
        /// </summary>
        bool AckErrors { get; set; }
        /// <summary>
        /// Permanent IL Processing enabled
        /// </summary>
        bool PermILProcessingMANMode { get; set; }
        /// <summary>
        /// Lock the operating modes selection
        /// </summary>
        bool LockOperatingModeSelection { get; set; }
        /// <summary>
        /// Generate optimized DB
        /// </summary>
        bool CreateMinimizedDB { get; set; }
        /// <summary>
        /// Programming Language of the network output of Sup/Il
        /// </summary>
        ProgrammingLanguage ConditionalNetworkLanguage { get; set; }
        /// <summary>
        /// Paralyze condition functionality determination on Supervision and Interlock
        /// </summary>
        bool WithAlarmHandling { get; set; }
        /// <summary>
        /// set the eno as ok flag automatically
        /// </summary>
        bool SetEnoOkFlagAutomatically { get; set; }
        /// <summary>
        /// Graph version
        /// </summary>
        string GraphVersion { get; set; }
        /// <summary>
        /// step initial values acquisition
        /// </summary>
        bool InitialValuesAcquisition { get; set; }
    }
}
