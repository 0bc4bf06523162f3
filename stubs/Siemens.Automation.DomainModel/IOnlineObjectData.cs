// Stands in for the host framework's Siemens.Automation.DomainModel interface IOnlineObjectData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public interface IOnlineObjectData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
    }
}
