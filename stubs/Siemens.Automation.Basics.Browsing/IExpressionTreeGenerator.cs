// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IExpressionTreeGenerator: builds the
// query a browsing filter can be turned into (a filter that has none gives null).
namespace Siemens.Automation.Basics.Browsing
{
    public interface IExpressionTreeGenerator
    {
    }
}
