// Stand-in for the .NET Framework's UI automation provider assembly (UIAutomationProvider): Mono lacks it.
namespace System.Windows.Automation.Provider
{
    /// <summary>The way from one element of a fragment to another.</summary>
    public enum NavigateDirection
    {
        Parent = 0,
        NextSibling = 1,
        PreviousSibling = 2,
        FirstChild = 3,
        LastChild = 4,
    }
}
