// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IPreselectAutoCompletionSolution, as the PLC languages name it.
using System;
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPreselectAutoCompletionSolution
    {
        event EventHandler IndexChanged;
        int Index { get; }
    }
}
