// Stand-in for the .NET Framework's UI automation types (UIAutomationTypes): Mono lacks it.
namespace System.Windows.Automation
{
    /// <summary>A control pattern.</summary>
    public class AutomationPattern : AutomationIdentifier
    {
        internal AutomationPattern(int id) : base(id)
        {
        }
    }
}
