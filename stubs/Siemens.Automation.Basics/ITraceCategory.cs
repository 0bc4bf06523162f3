// Stands in for the host framework's Siemens.Automation.Basics interface ITraceCategory.
namespace Siemens.Automation.Basics
{
    public interface ITraceCategory
    {
    }
}
