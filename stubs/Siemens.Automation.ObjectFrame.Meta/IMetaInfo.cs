// Stands in for the host framework's object frame: the meta model of the object frame.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IMetaInfo
    {
    }
}
