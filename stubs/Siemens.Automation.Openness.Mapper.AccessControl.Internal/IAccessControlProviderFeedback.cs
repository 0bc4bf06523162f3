// Stands in for the host framework's Siemens.Automation.Openness.Mapper.AccessControl.Internal interface IAccessControlProviderFeedback.
namespace Siemens.Automation.Openness.Mapper.AccessControl.Internal
{
    public interface IAccessControlProviderFeedback
    {
    }
}
