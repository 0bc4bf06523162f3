using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// The view undo support of the PLC languages (implemented by BlockEditorControlBase, CompareViewUndoSupport, ViewUndoSupport).
    /// </summary>
    public interface IViewUndoSupport
    {
        MultiLanguageString GetContextName();
    }
}
