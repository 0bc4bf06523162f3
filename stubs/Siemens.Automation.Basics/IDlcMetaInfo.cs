// Stands in for the host framework's Siemens.Automation.Basics interface IDlcMetaInfo, as the PLC languages name it.
namespace Siemens.Automation.Basics
{
    public interface IDlcMetaInfo
    {
        /// <summary>The id the DLC is loaded under.</summary>
        string ServiceId { get; }

        /// <summary>The version of the DLC (none where the DLC names none).</summary>
        string DlcVersion { get; }

        /// <summary>The keywords the DLC is registered with.</summary>
        System.Collections.Generic.IEnumerable<string> KeywordsEnumerable { get; }

        /// <summary>How the DLC is instantiated.</summary>
        DlcMode Mode { get; }

        /// <summary>The full name of the class the DLC is made of.</summary>
        string ClassName { get; }

        /// <summary>The working context environments the DLC may run in.</summary>
        DlcAllowedEnvironmentInfo AllowedEnvironmentInfo { get; }

        /// <summary>Whether the DLC is loaded of itself in the scope of the context.</summary>
        bool IsValidForAutoloadByScope(IWorkingContext context);
    }
}
