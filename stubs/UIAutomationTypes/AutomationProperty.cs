// Stand-in for the .NET Framework's UI automation types (UIAutomationTypes): Mono lacks it.
namespace System.Windows.Automation
{
    /// <summary>An automation element's property.</summary>
    public class AutomationProperty : AutomationIdentifier
    {
        internal AutomationProperty(int id) : base(id)
        {
        }
    }
}
