namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>
    /// The tooltip provider of a debug element that has none: no tooltip and no cascade text.
    /// </summary>
    internal sealed class EmptyDebugElementTooltipProvider : ITEDebugElementTooltipProvider
    {
        public void GetTooltipText(ITEDebugElement debugElement, string column, out string tooltipText, out string cascadeText)
        {
            tooltipText = string.Empty;
            cascadeText = string.Empty;
        }
    }
}
