// Stand-in for the host framework: the user and access configuration of a project (users, roles,
namespace Siemens.Automation.Umac.BL.ConfigurationFacade
{
    // password policies).
    public interface IConfigurationManager
    {
    }
}
