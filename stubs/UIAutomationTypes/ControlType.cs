// Stand-in for the .NET Framework's UI automation types (UIAutomationTypes): Mono lacks it.
namespace System.Windows.Automation
{
    /// <summary>The control types the group's providers report, by their UI Automation ids.</summary>
    public class ControlType : AutomationIdentifier
    {
        internal ControlType(int id) : base(id)
        {
        }

        public static readonly ControlType Button = new ControlType(50000);

        public static readonly ControlType List = new ControlType(50008);

        public static readonly ControlType DataItem = new ControlType(50029);

        public static readonly ControlType Pane = new ControlType(50033);
    }
}
