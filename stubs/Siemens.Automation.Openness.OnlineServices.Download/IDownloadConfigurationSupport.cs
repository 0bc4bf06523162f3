// Stands in for the host framework's Siemens.Automation.Openness.OnlineServices.Download interface IDownloadConfigurationSupport.
namespace Siemens.Automation.Openness.OnlineServices.Download
{
    public interface IDownloadConfigurationSupport
    {
    }
}
