// Stands in for the host framework's Siemens.Automation.Openness.OnlineServices.Properties interface ILoadSetting.
namespace Siemens.Automation.Openness.OnlineServices.Properties
{
    public interface ILoadSetting
    {
    }
}
