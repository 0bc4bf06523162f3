// Stands in for the host framework's object frame: the typed copy of an element that is copied before it
// is changed.
namespace Siemens.Automation.ObjectFrame.Private
{
    public interface ICopyOnModifySupport<T>
    {
        T Clone();
    }
}
