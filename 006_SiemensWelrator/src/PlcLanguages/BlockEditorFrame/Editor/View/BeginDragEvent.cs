using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// A drag starts at an element: the element and the client point where the left button went
    /// down (DragDropHelperElement.BeginDrag).
    /// </summary>
    public delegate void BeginDragEvent(object sender, Point position);
}
