// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.QueryParameter.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public class QueryParameter
    {
    }
}
