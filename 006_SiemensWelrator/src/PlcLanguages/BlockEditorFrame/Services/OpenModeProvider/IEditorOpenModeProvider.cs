namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.OpenModeProvider
{
    /// <summary>
    /// The editor open mode provider of the PLC languages (implemented by EditorOpenModeProvider, NullEditorOpenModeProvider).
    /// </summary>
    public interface IEditorOpenModeProvider
    {
        void Dispose();
    }
}
