// Stand-in for the .NET Framework's UI automation types (UIAutomationTypes): Mono lacks it.
namespace System.Windows.Automation
{
    /// <summary>The control types the group's providers report, by their UI Automation ids.</summary>
    public class ControlType : AutomationIdentifier
    {
        internal ControlType(int id) : base(id)
        {
        }

        internal ControlType(int id, string localizedControlType) : base(id)
        {
            LocalizedControlType = localizedControlType;
        }

        /// <summary>The control type's name as a client shows it (the English names).</summary>
        public string LocalizedControlType { get; }

        public static readonly ControlType Button = new ControlType(50000, "button");

        public static readonly ControlType List = new ControlType(50008, "list");

        public static readonly ControlType DataItem = new ControlType(50029, "data item");

        public static readonly ControlType Pane = new ControlType(50033, "pane");
    }
}
