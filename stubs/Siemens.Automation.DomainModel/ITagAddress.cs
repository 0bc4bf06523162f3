// Stands in for the host framework's Siemens.Automation.DomainModel interface ITagAddress, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public interface ITagAddress : Siemens.Automation.ObjectFrame.IAttributeSet
    {
    }
}
