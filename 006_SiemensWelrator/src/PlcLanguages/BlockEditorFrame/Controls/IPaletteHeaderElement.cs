namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    /// <summary>
    /// The palette header element of the PLC languages (implemented by PaletteHeaderElement).
    /// </summary>
    public interface IPaletteHeaderElement
    {
        bool Focus();
    }
}
