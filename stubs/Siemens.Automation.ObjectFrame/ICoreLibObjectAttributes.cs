// Stands in for the host framework's Siemens.Automation.ObjectFrame attribute set ICoreLibObjectAttributes: the
// library state of a core object (in work, released, not linked ...).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreLibObjectAttributes : IAttributeSet
    {
        CoreLibObjectState State { get; set; }
    }
}
