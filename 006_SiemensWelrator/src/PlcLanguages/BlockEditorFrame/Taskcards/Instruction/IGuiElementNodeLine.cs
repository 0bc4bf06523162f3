namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// The gui element node line of the PLC languages (implemented by GuiElementNodeLine).
    /// </summary>
    public interface IGuiElementNodeLine : Siemens.Welrator.PlcLanguages.BlockLogic.IGuiElementNode
    {
        /// <summary>The online-help link of the element's cascaded tooltip; null where the element has no help.</summary>
        string GetCascadedToolTipURI();
    }
}
