// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IChangeNodeRC: a
// position in a text editor by row (line number) and column (position in the line); -1 where there is none.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IChangeNodeRC
    {
        int LineNo { get; }

        int LinePos { get; }
    }
}
