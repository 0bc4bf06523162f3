namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.OpenModeProvider
{
    /// <summary>
    /// The editor open mode provider of the PLC languages (implemented by EditorOpenModeProvider, NullEditorOpenModeProvider): the open mode of the block an editor shows.
    /// </summary>
    public interface IEditorOpenModeProvider : Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider.IOpenModeProvider, System.IDisposable
    {
    }
}
