namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// The base of the lines of the instruction task card tree (GuiElementNodeLine, GuiStructureNodeLine).
    /// </summary>
    internal abstract class GuiNodeLine
    {
    }
}
