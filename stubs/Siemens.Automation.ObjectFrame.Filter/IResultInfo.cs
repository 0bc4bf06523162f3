// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter interface IResultInfo: describes one value
// (column) of a row that an object-frame query returns.
namespace Siemens.Automation.ObjectFrame.Filter
{
    public interface IResultInfo
    {
        string Name { get; }
    }
}
