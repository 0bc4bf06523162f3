using System;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Processes common autoscrolling events for the IUIControl
    /// e.g. drag and drop of an itemlist
    /// </summary>
    public interface IAutoScroll
    {
        /// <summary>
        /// Raised before and after an autoscroll, so that listeners can wrap the scroll.
        /// </summary>
        event EventHandler PreScroll;
        event EventHandler PostScroll;

        /// <summary>
        /// Processes common autoscrolling events
        /// </summary>
        /// <param name="mousePosition">The mouse position</param>
        /// <param name="enable">enables the scoll even if the mouse is outside the clientarea</param>
        /// <param name="handleOutside">On true the scroll event will not be processed when the mouse position is outside the client area</param>
        /// <returns>true if the the scrollbars have been moved, else false</returns>
        bool Process(Point mousePosition, bool enable, bool handleOutside);

        /// <summary>
        /// Processes common autoscrolling events
        /// </summary>
        /// <param name="mousePosition">The mouse position</param>
        /// <param name="enable">enables the scoll even if the mouse is outside the clientarea</param>
        /// <param name="handleOutside">On true the scroll event will not be processed when the mouse position is outside the client area</param>
        /// <param name="visibleControl">A visible control which indicates the size of the scroll area. In general this is the <seealso cref="IUIControl"/> or Form itself.</param>
        /// <returns>true if the the scrollbars have been moved, else false</returns>
        bool Process(Point mousePosition, bool enable, bool handleOutside, IUIControl visibleControl);

        /// <summary>
        /// Processes common autoscrolling events
        /// </summary>
        /// <param name="mousePosition">The mouse position</param>
        /// <param name="enable">enables the scoll even if the mouse is outside the clientarea</param>
        /// <returns>true if the the scrollbars have been moved, else false</returns>
        bool Process(Point mousePosition, bool enable);

    }
}
