using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
    /// <summary>An overlay that shows debug values: the tooltip for the point under the cursor and the cell it belongs to.</summary>
    internal interface IDebugTooltipProvider
    {
        /// <summary>The tooltip text and its cascaded text for the point; empty when no debug element is there.</summary>
        void GetTooltipText(Point cursorPosition, out string tooltipText, out string cascadeText);

        /// <summary>The rectangle of the cell that contains the point.</summary>
        Rectangle GetTooltipRectangle(Point cursorPosition);
    }
}
