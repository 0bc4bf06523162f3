// Stands in for the host framework's Siemens.Automation.FrameApplication.ViewBlock: the view block
// of a view frame; updating its toolbar asks the frame to show its commands anew.
namespace Siemens.Automation.FrameApplication
{
    public class ViewBlock
    {
        readonly IViewFrame m_ViewFrame;

        public ViewBlock(IViewFrame viewFrame)
        {
            m_ViewFrame = viewFrame;
        }

        public void UpdateToolbar() => m_ViewFrame.UpdateToolbar();
    }
}
