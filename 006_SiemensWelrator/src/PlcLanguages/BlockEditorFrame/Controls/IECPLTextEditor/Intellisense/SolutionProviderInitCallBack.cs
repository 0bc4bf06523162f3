using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    /// <summary>
    /// What the intellisense wrapper runs when a filter is set (Init on the first filter of an opening, NoInit after it).
    /// </summary>
    public delegate void SolutionProviderInitCallBack(AutoCompletionFilterInfo filterInfo);
}
