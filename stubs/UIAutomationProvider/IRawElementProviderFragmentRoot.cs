// Stand-in for the .NET Framework's UI automation provider assembly (UIAutomationProvider): Mono lacks it.
namespace System.Windows.Automation.Provider
{
    /// <summary>The provider of a fragment's root element.</summary>
    public interface IRawElementProviderFragmentRoot : IRawElementProviderFragment
    {
        IRawElementProviderFragment ElementProviderFromPoint(double x, double y);

        IRawElementProviderFragment GetFocus();
    }
}
