// Stand-in for the host framework: Siemens.Automation.UI.Controls class AreaToolTipInfoEventArgs, the request for a
// tooltip of an area of a control (e.g. an icon region); it carries the area the tooltip is for.
namespace Siemens.Automation.UI.Controls
{
    public class AreaToolTipInfoEventArgs : ToolTipInfoEventArgs
    {
        public AreaToolTipInfoEventArgs(object areaObject, ToolTipReason reason) : base(reason)
        {
            AreaObject = areaObject;
        }

        /// <summary>The area the tooltip is for; null for the control's default tooltip.</summary>
        public object AreaObject { get; set; }
    }
}
