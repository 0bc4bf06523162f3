// Stands in for the host framework's Siemens.Automation.ObjectFrame.LoadParams.
namespace Siemens.Automation.ObjectFrame
{
    public class LoadParams
    {
        public bool ReturnDeletedObjects { get; set; }
    }
}
