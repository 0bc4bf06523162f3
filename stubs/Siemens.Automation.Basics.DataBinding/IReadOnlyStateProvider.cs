// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IReadOnlyStateProvider: tells whether a
// row (the object given) is read only now, and when that may have changed.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IReadOnlyStateProvider
    {
        System.Func<object, bool> IsReadOnly { get; }

        event System.EventHandler ReadOnlyStateChanged;
    }
}
