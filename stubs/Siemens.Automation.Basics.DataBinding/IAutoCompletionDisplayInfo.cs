// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IAutoCompletionDisplayInfo.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IAutoCompletionDisplayInfo
    {
        AutoCompleteSolutionColumn GetColumn(string virtualColumnName);
        string GetRealAttributeName(string virtualColumnName);
        System.Collections.Specialized.StringCollection GetVirtualDisplayColumnNames();
    }
}
