/*
 * Declares a factory that returns two objects in one call for a given ISymbolicTypeInfo and
 * TextBox: a solution provider and a handler for the selected solution.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;

namespace Siemens.Welrator.Lang.VAT.UI
{
    public interface IModifyValueDialogAutoCompletionFactory
    {
        (IAutoCompletionSolutionProvider AutoCompletionSolutionProvider, IAutoCompletionSelectedSolution AutoCompletionFinishProvider) Create(
            ISymbolicTypeInfo symbolicTypeInfo,
            TextBox textBox);
    }
}
