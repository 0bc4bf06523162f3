/*
 * A disposable GUI node that enumerates GuiNodeLine items and raises VersionChanged.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal interface IGuiNodeLine: IDisposable, IGuiNode, IEnumerable<GuiNodeLine>
    {
        event EventHandler VersionChanged;
    }
}
