// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.AutoCompletionFilterInfo.
namespace Siemens.Automation.Basics.DataBinding
{
    public class AutoCompletionFilterInfo
    {
        public AutoCompletionFilterReason FilterReason { get; set; }
        public string FilterText { get; set; }
    }
}
