// Stand-in for the host framework: Siemens.Automation.CommonServices.Library.Model interface IVersionInfo, as the parts name it:
// the attribute set of a version of a library type: its guid and its version number.
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library.Model
{
    public interface IVersionInfo : IAttributeSet
    {
        Guid VersionGuid { get; set; }

        VersionData Version { get; }

        /// <summary>When the version was finalized.</summary>
        DateTime FinalizationTime { get; set; }
    }
}
