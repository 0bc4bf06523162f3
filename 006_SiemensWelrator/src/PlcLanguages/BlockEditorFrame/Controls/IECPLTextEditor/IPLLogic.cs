namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor
{
    /// <summary>
    /// The pllogic of the PLC languages (named by IECPLBookmarkManager, IECPLFoldingManager, IECPLSuggestionManager):
    /// the text editor logic of a block (IECPLLogic), its tree and what it tells of changes.
    /// </summary>
    public interface IPLLogic
    {
        Siemens.Automation.CommonServices.TextEditor.IPLITree Tree { get; }

        event System.EventHandler<Siemens.Automation.CommonServices.TextEditor.PLIChangedEventArgs> PLITreeChanged;

        event System.EventHandler<Siemens.Automation.CommonServices.TextEditor.PLICommandSentEventArgs> PLIChangeActionCommandSent;
    }
}
