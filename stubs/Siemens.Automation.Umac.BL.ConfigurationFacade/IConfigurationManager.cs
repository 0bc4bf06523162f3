// Stand-in for the host framework: the user and access configuration of a project (users, roles,
// password policies).
namespace Siemens.Automation.Umac.BL.ConfigurationFacade
{
    public interface IConfigurationManager
    {
    }
}
