using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The factory interface for IProgramInformationData .
    /// Implementations of this Interface should be exported to register itself on the platform.
    /// </summary>
    public interface IProgramInformationDataFactory
    {
        /// <summary>
        /// Indicates if the program information data for the specified general target is available
        /// </summary>
        /// <param name="controllerTarget">The controller target for which the program information data should be provided</param>
        /// <returns>True if all required information is available via this factory; else false</returns>
        bool ProgramInformationDataIsAvailable(ICoreObject controllerTarget);
    }
}
