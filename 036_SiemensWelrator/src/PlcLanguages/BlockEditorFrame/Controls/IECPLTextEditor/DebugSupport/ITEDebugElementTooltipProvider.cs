namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>Gives the tooltip of a debug element of the text editor for a column.</summary>
    public interface ITEDebugElementTooltipProvider
    {
        void GetTooltipText(ITEDebugElement debugElement, string column, out string tooltipText, out string cascadeText);
    }
}
