using System;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// 
    /// - Selection of the item is relevant, if the dragged item is a cell or a multicell
    /// - DrawingView supports Drag'n'Drop for cells and multicells
    /// - SingleCell Drag'n'Drop is the normal behaviour, when dragging an IOperand, IOperation or IBranchElement starts
    /// - MultiCell Drag'n'Drop is the normal behaviour, when dragging a NetworkLabel, a JumpElement or a BranchTitleElement starts
    /// - Single and MultiCell Drag'n'Drop can be enabled/disabled with the depending Flags.
    ///     eg. NetworkLabel is a MultiCellElement => use MultiCell flags
    ///         JumpElement is a MultiCellElement => use MultiCell flags
    ///         Operand is a SingleCellElement => use SingleCell flags
    ///         Operation is a SingleCellElement (LinkModBox)=> use SingleCell flags
    ///         Graph title is a MultiCellElement (BranchTitleElement) => use MultiCell flags
    /// - Multi+SingleCell Flags have to be enabled, if
    ///     Drag = AllowSingleCellDrag | AllowMultiCellDrag or Drop = AllowSingleCellDrop | AllowMultiCellDrop
    /// </summary>
    public interface IDragDropHandler
    {
        /// <summary>
        /// Each method wraps the given handler with common drag-and-drop handling. The setFocus
        /// flags decide whether the control gets the focus.
        /// </summary>
        void HandleDragDrop(
            Action<Object, DragEventArgs> handler,
            Object sender,
            DragEventArgs args,
            bool setFocus);
        /// <summary>
        /// setFocusAfter additionally decides whether the focus is set after the handler has run.
        /// </summary>
        void HandleDragDrop(Action<Object, DragEventArgs> handler, Object sender, DragEventArgs args, bool setFocus, bool setFocusAfter);
        void HandleDragEnter(
            Action<Object, DragEventArgs> handler,
            Object sender,
            DragEventArgs args);
        void HandleDragOver(
            Action<Object, DragEventArgs> handler,
            Object sender,
            DragEventArgs args);
        /// <summary>
        /// Leave passes plain EventArgs, because no drag data comes with it.
        /// </summary>
        void HandleDragLeave(
            Action<Object, EventArgs> handler,
            Object sender,
            EventArgs args);
    }
}
