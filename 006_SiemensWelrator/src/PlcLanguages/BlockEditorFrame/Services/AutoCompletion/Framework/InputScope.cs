namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Whether input is a local symbol, an absolute address, or neither.
    /// </summary>
    internal enum InputScope
    {
        None,
        Local,
        Absolute,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Complete = 3,
    }
}
