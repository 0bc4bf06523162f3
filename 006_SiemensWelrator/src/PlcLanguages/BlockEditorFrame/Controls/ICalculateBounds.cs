namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    #region Using Directives

    using System.Drawing;
    using Siemens.Automation.UI.Controls.WindowlessFramework;

    #endregion

    /// <summary>
    /// This interface enables windowless UI-elements to implement dynamic size higher than the default defined in the StructuredText UI-element 
    /// </summary>
    public interface ICalculateBounds
    {
        /// <summary>
        /// Calculates the bounds rectangle.
        /// </summary>
        /// <param name="ownerElement">The owner element.</param>
        /// <returns>Rectangle</returns>
        Rectangle CalculateBoundsRectangle(UIElement ownerElement);
    }
}
