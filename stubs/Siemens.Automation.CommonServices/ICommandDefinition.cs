// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandDefinition.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandDefinition
    {
        Siemens.Automation.Basics.MultiLanguageString TooltipText { get; }
    }
}
