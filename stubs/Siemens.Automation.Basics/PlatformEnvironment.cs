// Stands in for the host framework's Siemens.Automation.Basics class PlatformEnvironment, as the PLC languages name it:
// where the program is installed.
namespace Siemens.Automation.Basics
{
    public class PlatformEnvironment
    {
        /// <summary>The folder the platform runs from: here, the folder of the running program.</summary>
        public static string RootDirectory => System.AppDomain.CurrentDomain.BaseDirectory;

        public static string BinDirectory => RootDirectory;

        /// <summary>The folder of the platform's meta files, ending in its separator ("Meta\", as callers cut it off).</summary>
        public static string MetaDirectory => System.IO.Path.Combine(RootDirectory, "Meta") + System.IO.Path.DirectorySeparatorChar;

        public static string CurrentUserApplicationDataPath => System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
    }
}
