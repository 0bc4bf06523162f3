/*
 * Extends the texts tool-window text provider with an Init method that takes a code block and the
 * parameters for the selected browsables' texts.
 */
using Siemens.Automation.FrameApplication.Localization.TextsToolWindow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphEditor.InitiableTextsToolWindowTextProvider
{
    public interface IInitiableTextsToolWindowTextProvider : ITextsToolWindowTextProvider
    {
        void Init(ICodeBlock codeBlock, GetTextsForSelectedBrowsablesParams parameters);
    }
}
