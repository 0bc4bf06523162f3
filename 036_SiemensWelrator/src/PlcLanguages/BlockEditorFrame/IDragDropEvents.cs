/*
 * Declares two plain events around a drag-and-drop, one before it and one after.
 */
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IDragDropEvents
    {
        event EventHandler BeforeDragDrop;
        event EventHandler AfterDragDrop;
    }
}
