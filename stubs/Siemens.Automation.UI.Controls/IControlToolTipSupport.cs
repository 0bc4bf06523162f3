// Stands in for the host framework's Siemens.Automation.UI.Controls interface IControlToolTipSupport, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public interface IControlToolTipSupport
    {
        /// <summary>The tool tip support a control has of its own (null for none).</summary>
        ControlToolTipSupport ControlToolTipSupport { get; set; }
    }
}
