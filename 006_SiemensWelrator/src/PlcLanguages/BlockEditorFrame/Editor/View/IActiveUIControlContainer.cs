using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The active uicontrol container of the PLC languages (implemented or extended by BlockEditorControlBase, CollapsableTextBoxElement, IControlContainerVertical).
    /// </summary>
    public interface IActiveUIControlContainer
    {
        IUIControl LastActiveChildUIControl { get; set; }

        List<IUIControl> GetChildUIControls();

        IUIControl LastActiveUIControlDeep { get; }
    }
}
