using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// contains the functions used by the <see cref="DragDropManager"/>
    /// </summary>
    public interface IDragDropScrollable
    {
        /// <summary>
        /// gets the client rectangle of the control.
        /// </summary>
        Rectangle ClientRectangle { get; }

        /// <summary>
        /// gets or sets the AutoScrollPosition of the control.
        /// </summary>
        Point AutoScrollPosition { get; set; }

        /// <summary>
        /// returns if the object is disposed
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// started function is used for DragDrop scrolling
        /// <seealso cref="DragDropManager"/>
        /// </summary>
        /// <param name="method">method to invoke</param>
        /// <param name="args">argument list</param>
        /// <returns>The return value from the delegate being invoked or null if the delegate has no return value.</returns>
        object Invoke(System.Delegate method, params object[] args);

        /// <summary>
        /// gets the scrolling control.
        /// </summary>
        object ScrollingControl { get; }

        /// <summary>
        /// Convert the given clientRectangle into screen coordinates.
        /// </summary>
        /// <param name="clientRectangle">Rectangle to convert</param>
        /// <returns>A new rectangle in screen coordinates</returns>
        Rectangle RectangleToScreen(Rectangle clientRectangle);

        /// <summary>
        /// Returns the given screenP point converted to client coordinates (relative).
        /// </summary>
        /// <param name="p">A Point in screen coordinates</param>
        /// <returns></returns>
        Point PointToClient(Point p);

        /// <summary>
        /// causes control to redraw the invalidated regions
        /// </summary>
        void Update();
    }
}
