// Stands in for the host framework's Siemens.Automation.CommonServices.CommandRoutingLevel: the level a
// command target is registered at; a command goes to the target of the lowest level first.
namespace Siemens.Automation.CommonServices
{
    public enum CommandRoutingLevel
    {
        Control = 100,
        ContainerLevel = 200,
        Dialog = 300,
        Level4 = 400,
        ConfigurationLevel = 500,
        Parameter = 600,
        AcfEditor = 601,
        AreaLogic = 602,
        BackgroundContainer = 603,
        DomainSpecific = 604,
        View = 605,
        Viewlet = 606
    }
}
