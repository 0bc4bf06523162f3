// Stands in for the host framework's Siemens.Automation.Basics.IProvideCompareObjects.
namespace Siemens.Automation.Basics
{
    public interface IProvideCompareObjects
    {
        Siemens.Automation.Basics.Browsing.IBrowsable Left { get; }
    }
}
