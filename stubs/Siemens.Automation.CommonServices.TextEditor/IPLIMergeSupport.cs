// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLIMergeSupport: the
// support a text editor gets for merging the texts of a compare.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLIMergeSupport
    {
    }
}
