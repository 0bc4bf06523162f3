// Stands in for the host framework's Siemens.Automation.Openness.OnlineServices.Download interface IDownloadConfigurationSupport.
namespace Siemens.Automation.Openness.OnlineServices.Download
{
    public interface IDownloadConfigurationSupport
    {
        /// <summary>Whether this support handles the given load setting.</summary>
        bool IsResponsible(Siemens.Automation.Openness.OnlineServices.Properties.ILoadSetting loadSetting);

        /// <summary>The download configuration (a browsable) of the given load setting.</summary>
        Siemens.Automation.Basics.Browsing.IBrowsable ResolveDownloadConfiguration(Siemens.Automation.Openness.OnlineServices.Properties.ILoadSetting loadSetting);
    }
}
