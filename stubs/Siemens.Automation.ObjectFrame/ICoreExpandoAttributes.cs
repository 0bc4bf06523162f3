// Stands in for the host framework's object frame: the expando attributes every object offers, set and
// read by name through IGenericAttributeSet.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreExpandoAttributes : IAttributeSet
    {
    }
}
