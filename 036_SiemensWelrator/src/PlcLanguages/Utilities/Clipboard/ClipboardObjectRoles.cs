namespace Siemens.Welrator.PlcLanguages.Utilities.Clipboard
{
    /// <summary>
    /// The clipboard object roles of the PLC languages (named by ClipboardExtensions).
    /// </summary>
    public class ClipboardObjectRoles
    {
    }
}
