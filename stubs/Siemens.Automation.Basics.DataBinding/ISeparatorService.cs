// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface ISeparatorService, as the PLC languages name it.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface ISeparatorService
    {
        /// <summary>The indexes of the list entries after which a separator line is drawn.</summary>
        System.Collections.Generic.List<int> GetSeparatorList();
    }
}
