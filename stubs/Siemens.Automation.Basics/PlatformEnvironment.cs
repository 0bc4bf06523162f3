// Stands in for the host framework's Siemens.Automation.Basics class PlatformEnvironment, as the PLC languages name it:
// where the program is installed.
namespace Siemens.Automation.Basics
{
    public class PlatformEnvironment
    {
        /// <summary>The folder the program runs from.</summary>
        public static string RootDirectory => System.AppDomain.CurrentDomain.BaseDirectory;
    }
}
