namespace Siemens.Welrator.PlcLanguages.Utilities.Clipboard
{
    /// <summary>
    /// The target clipboard object of the PLC languages (named by ClipboardExtensions).
    /// </summary>
    public interface ITargetClipboardObject
    {
        /// <summary>The object the clipboard entry was read back into.</summary>
        object RealObject { get; }
    }
}
