using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Marks from which version of a platform on (or, with <see cref="InclusiveMaximumVersion"/>, up to which
    /// version) a reference of the object model is valid; a member can carry one range per platform.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ReferenceValidRangeAttribute : Attribute
    {
        public ReferenceValidRangeAttribute(int platformVersion, int version)
        {
            PlatformVersion = platformVersion;
            Version = version;
        }

        public ReferenceValidRangeAttribute(int platformVersion, int major, int minor, int build)
            : this(platformVersion, major, minor, build, false)
        {
        }

        public ReferenceValidRangeAttribute(int platformVersion, int major, int minor, int build, bool inclusiveMaximumVersion)
        {
            PlatformVersion = platformVersion;
            Major = major;
            Minor = minor;
            Build = build;
            InclusiveMaximumVersion = inclusiveMaximumVersion;
        }

        public int PlatformVersion { get; }

        public int Version { get; }

        public int Major { get; }

        public int Minor { get; }

        public int Build { get; }

        /// <summary>The version given is the last one the reference is valid in, not the first.</summary>
        public bool InclusiveMaximumVersion { get; set; }
    }
}
