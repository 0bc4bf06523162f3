using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Handles events on a host element like
    /// - events which need to be passed from e.g. Form or parent to WindowlessElements,
    /// - events in cooperation with WindowlessElements
    /// </summary>
    public interface IHostElementEventHelper: IDisposable
    {
        /// <summary>
        /// Events forwarded from the host element to its windowless elements.
        /// </summary>
        event EventHandler<AutoScrollEventArgs> AutoScrollPositionChanged;
        event EventHandler         SizeChanged;
        event EventHandler<UIElementToolTipInfoEventArgs> ToolTipInfoRequest;
    }
}
