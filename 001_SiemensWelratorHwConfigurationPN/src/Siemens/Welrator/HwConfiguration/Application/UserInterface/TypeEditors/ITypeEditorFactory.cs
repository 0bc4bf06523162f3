namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.TypeEditors
{
    using System.ComponentModel;

    /// <summary>Creates the type editor an editor attribute names, for the property grids of the hardware configuration.</summary>
    public interface ITypeEditorFactory
    {
        object CreateTypeEditor(EditorAttribute editorAttribute);

        /// <summary>Creates the editor with the given number of columns shown in its drop-down.</summary>
        object CreateTypeEditor(EditorAttribute editorAttribute, int columnCount);
    }
}
