// Stands in for the DevExpress control library (no registry serves it): the tooltip of an object: the
// object and its text.
namespace DevExpress.Utils
{
    public class ToolTipControlInfo
    {
        public ToolTipControlInfo()
        {
        }

        public ToolTipControlInfo(object obj, string text)
        {
            Object = obj;
            Text = text;
        }

        public object Object { get; set; }

        public string Text { get; set; }

        public string Title { get; set; }

        // Whether the tip shows at once, without the usual delay.
        public bool ImmediateToolTip { get; set; }
    }
}
