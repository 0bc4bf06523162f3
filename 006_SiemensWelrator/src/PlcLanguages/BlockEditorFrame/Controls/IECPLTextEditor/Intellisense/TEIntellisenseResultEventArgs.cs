/*
 * Carries the solution chosen in the intellisense popup to SolutionSelected handlers; the value is
 * fixed at construction because its setter is private.
 */
using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    /// <summary>
    /// Result sent for intellisense is the selected solution
    /// </summary>
    class TEIntellisenseResultEventArgs : EventArgs
    {
        public TEIntellisenseResultEventArgs(IAutoCompleteSolution solution)
        {
            Solution = solution;
        }

        public IAutoCompleteSolution Solution
        {
            get;
            private set;
        }
    }
}
