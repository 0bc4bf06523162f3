// Stands in for the host framework's Siemens.Automation.DomainModel interface IControllerTarget, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public interface IControllerTarget : Siemens.Automation.ObjectFrame.IAttributeSet
    {
    }
}
