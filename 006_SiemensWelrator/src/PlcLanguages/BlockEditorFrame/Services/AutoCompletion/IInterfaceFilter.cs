/*
 * Internal single-method filter that takes the input, an IInterfaceNavigator and
 * AutoCompletionOptions and returns an IEnumerable of ISolution, so a caller that needs a count or
 * indexed access must materialise it first.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface IInterfaceFilter
    {
        IEnumerable<ISolution> Filter(AutoCompletionInput input, IInterfaceNavigator navigator, AutoCompletionOptions context);
    }
}
