// Stand-in for the .NET Framework's UI automation provider assembly (UIAutomationProvider): Mono lacks it.
namespace System.Windows.Automation.Provider
{
    /// <summary>The provider of an element within a fragment (a tree of elements in one window).</summary>
    public interface IRawElementProviderFragment : IRawElementProviderSimple
    {
        IRawElementProviderFragment Navigate(NavigateDirection direction);

        int[] GetRuntimeId();

        System.Windows.Rect BoundingRectangle { get; }

        IRawElementProviderSimple[] GetEmbeddedFragmentRoots();

        void SetFocus();

        IRawElementProviderFragmentRoot FragmentRoot { get; }
    }
}
