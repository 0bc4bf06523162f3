namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// The target clipboard object list of the PLC languages (implemented by ClipboardObjectListPasteHandler).
    /// </summary>
    public interface ITargetClipboardObjectList
    {
        int Count { get; }
        Siemens.Welrator.PlcLanguages.Utilities.Clipboard.ITargetClipboardObject this[int index] { get; }
    }
}
