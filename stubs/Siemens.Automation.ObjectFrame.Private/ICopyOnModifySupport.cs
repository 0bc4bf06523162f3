// Stands in for the host framework's object frame: an element of an array that is copied before it is changed.
namespace Siemens.Automation.ObjectFrame.Private
{
    public interface ICopyOnModifySupport
    {
        object Clone();

        void RemoveFromMemory();
    }
}
