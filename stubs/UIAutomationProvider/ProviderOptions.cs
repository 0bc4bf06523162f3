// Stand-in for the .NET Framework's UI automation provider assembly (UIAutomationProvider): Mono lacks it.
namespace System.Windows.Automation.Provider
{
    /// <summary>How a provider runs, by UI Automation's flag values.</summary>
    [Flags]
    public enum ProviderOptions
    {
        ServerSideProvider = 2,
        UseComThreading = 32,
    }
}
