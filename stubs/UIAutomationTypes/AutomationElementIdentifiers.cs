// Stand-in for the .NET Framework's UI automation types (UIAutomationTypes): Mono lacks it.
namespace System.Windows.Automation
{
    /// <summary>The element properties the group's providers answer, by their UI Automation ids.</summary>
    public static class AutomationElementIdentifiers
    {
        /// <summary>
        /// This stub holds only these ten properties, while the public UIAutomationTypes class
        /// defines many more, such as BoundingRectangleProperty.
        /// </summary>
        public static readonly AutomationProperty ControlTypeProperty = new AutomationProperty(30003);

        public static readonly AutomationProperty LocalizedControlTypeProperty = new AutomationProperty(30004);

        public static readonly AutomationProperty NameProperty = new AutomationProperty(30005);

        public static readonly AutomationProperty HasKeyboardFocusProperty = new AutomationProperty(30008);

        public static readonly AutomationProperty IsKeyboardFocusableProperty = new AutomationProperty(30009);

        public static readonly AutomationProperty IsEnabledProperty = new AutomationProperty(30010);

        public static readonly AutomationProperty AutomationIdProperty = new AutomationProperty(30011);

        public static readonly AutomationProperty ClassNameProperty = new AutomationProperty(30012);

        public static readonly AutomationProperty IsControlElementProperty = new AutomationProperty(30016);

        public static readonly AutomationProperty IsContentElementProperty = new AutomationProperty(30017);
    }
}
