// Stand-in for the host framework: Siemens.Automation.DomainServices enum S7DownloadInstructionLoadBehaviorType, what a
// download does with one block (the classic download instructions and the failsafe block definitions name these).
namespace Siemens.Automation.DomainServices
{
    public enum S7DownloadInstructionLoadBehaviorType
    {
        None,
        DoNotLoad,
        DoNothing,
        Ignore,
        Delete,
        Overwrite,
        DeleteAndLoad,
        Load,
        LoadOnce,
        LoadAlways,
        Standard,
        AbsolutePreserveExistingDestination,
        ForceLoadTag,
        SoftwareLoadFlow,
        FileGeneration,
        // The name the safety program's software download (073) gives a block that is not loaded.
        NoDownload = DoNotLoad
    }
}
