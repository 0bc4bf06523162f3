// Stands in for the host framework's object frame: a set of attributes of an object, as the model
// defines it (generated interfaces derive from this one).
namespace Siemens.Automation.ObjectFrame
{
    public interface IAttributeSet
    {
        /// <summary>The object the set belongs to.</summary>
        ICoreObject CoreObject { get; }
    }
}
