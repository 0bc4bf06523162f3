// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel class EngineeringVersion, as the PLC languages name it:
// the version of the running engineering system (here the version the host's framework assembly carries).
using System;

namespace Siemens.Automation.Openness.ObjectModel
{
    public class EngineeringVersion
    {
        private EngineeringVersion(Version version)
        {
            Version = version;
        }

        public Version Version { get; }

        /// <summary>The version of the running engineering system.</summary>
        public static EngineeringVersion GetCurrentVersion()
        {
            return new EngineeringVersion(typeof(EngineeringVersion).Assembly.GetName().Version);
        }

        /// <summary>The version of the engineering system a working context runs in (the one running here).</summary>
        public static EngineeringVersion GetCurrentVersion(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            return GetCurrentVersion();
        }

        public int CompareTo(Version other)
        {
            return Version.CompareTo(other);
        }
    }
}
