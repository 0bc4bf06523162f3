// Stands in for the host framework's Siemens.Automation.ObjectFrame.Meta.IRelationInfo.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IRelationInfo
    {
    }
}
