// Stand-in for the host framework: the object frame's transient expando attribute set, whose attributes
// are kept in memory only and not saved with the project (callers name the set by its type's full name).
namespace Siemens.Automation.ObjectFrame
{
    public interface ITransientExpandoData : IAttributeSet
    {
    }
}
