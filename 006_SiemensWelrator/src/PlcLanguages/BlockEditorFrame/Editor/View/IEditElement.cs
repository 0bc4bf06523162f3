namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// provides access to the IsEditing flag of <see cref="UIControlElementTextBox"/>.
    /// </summary>
    public interface IEditElement
    {
        /// <summary>
        /// defines whether this element is being edited.
        /// </summary>
        bool IsEditing { get; }
    }
}
