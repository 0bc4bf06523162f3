// Stands in for the host framework's Siemens.Automation.Basics class PlatformEnvironment, as the PLC languages name it:
// the folders of the installation; here all lie where the program runs, the meta data in its "Meta" folder.
using System;
using System.IO;

namespace Siemens.Automation.Basics
{
    public class PlatformEnvironment
    {
        public static string RootDirectory => AppDomain.CurrentDomain.BaseDirectory;

        public static string BinDirectory => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>The meta data folder, ending in its separator ("Meta\").</summary>
        public static string MetaDirectory => Path.Combine(RootDirectory, "Meta") + Path.DirectorySeparatorChar;
    }
}
