// Stand-in for the .NET Framework's UI automation provider assembly (UIAutomationProvider): Mono lacks it.
namespace System.Windows.Automation.Provider
{
    /// <summary>The value pattern: an element's value as a string.</summary>
    public interface IValueProvider
    {
        void SetValue(string value);

        string Value { get; }

        bool IsReadOnly { get; }
    }
}
