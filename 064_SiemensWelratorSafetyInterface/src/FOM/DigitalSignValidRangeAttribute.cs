using System;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Marks a member of the object model as part of the digital signature, in the versions (and on the platform)
    /// it names and under the know-how protection it names.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class DigitalSignValidRangeAttribute : Attribute
    {
        public int PlatformVersion { get; set; }

        public int MinimumVersion { get; set; }

        public int ExclusiveMinimumVersion { get; set; }

        public int InclusiveMaximumVersion { get; set; }

        public KnowHowProtectionTagType Protection { get; set; }
    }
}
