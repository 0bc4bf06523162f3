namespace Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Tells the system redundancy level an interface submodule is configured for.</summary>
    public interface ISystemRedundancyLevelValidator
    {
        RedundancyLevel GetRedundancyLevel(ICoreObject interfaceSubmodule);
    }
}
