namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// The gui node line of the PLC languages (named by BrowserLine, BrowserLineCollection, GuiElementNodeLine).
    /// </summary>
    public static class GuiNodeLine
    {
    }
}
