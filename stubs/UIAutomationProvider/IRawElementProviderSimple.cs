// Stand-in for the .NET Framework's UI automation provider assembly (UIAutomationProvider): Mono lacks it.
namespace System.Windows.Automation.Provider
{
    /// <summary>An element's provider: its patterns and properties, by their UI Automation ids.</summary>
    public interface IRawElementProviderSimple
    {
        ProviderOptions ProviderOptions { get; }

        object GetPatternProvider(int patternId);

        object GetPropertyValue(int propertyId);

        IRawElementProviderSimple HostRawElementProvider { get; }
    }
}
