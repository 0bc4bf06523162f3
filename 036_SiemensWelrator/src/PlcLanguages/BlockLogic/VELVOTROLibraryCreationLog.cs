namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Log for library deployment
    /// </summary>
    public interface VELVOTROLibraryCreationLog
    {
        /// <summary>
        /// Log Deployment state.
        /// </summary>
        /// <param name="entry">Message to log</param>
        /// <param name="forceConsoleWrite">flag for console writes mainly for certain pages where ConsoleWriteLine() wont display</param>
        void Log(string entry, bool forceConsoleWrite = true);
    }
}
