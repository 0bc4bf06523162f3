// Stands in for the host framework's Siemens.Automation.Openness.OnlineServices.Properties interface IDownloadConfiguration.
namespace Siemens.Automation.Openness.OnlineServices.Properties
{
    public interface IDownloadConfiguration
    {
        /// <summary>Whether loading with this configuration is handicapped.</summary>
        bool IsLoadHandicap { get; }
    }
}
