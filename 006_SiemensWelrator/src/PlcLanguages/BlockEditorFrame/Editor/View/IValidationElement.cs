namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// For every element that can validate its data.
    /// </summary>
    public interface IValidationElement
    {
        /// <summary>
        /// Lets the element check its own data; an element reports problems itself rather than
        /// returning a result.
        /// </summary>
        void ValidateData();
    }
}
