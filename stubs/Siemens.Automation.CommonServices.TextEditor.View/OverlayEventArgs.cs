// Stand-in for the host framework: Siemens.Automation.CommonServices.TextEditor.View class OverlayEventArgs, the
// arguments of the overlay manager's events about an overlay's bounds (whether the mouse button is held meanwhile).
namespace Siemens.Automation.CommonServices.TextEditor.View
{
    public class OverlayEventArgs : System.EventArgs
    {
        public OverlayEventArgs(bool mouseIsPressed)
        {
            MouseIsPressed = mouseIsPressed;
        }

        public bool MouseIsPressed { get; }

        /// <summary>The overlay whose bounds change.</summary>
        public OverlayBase ChangedOverlay { get; set; }
    }
}
