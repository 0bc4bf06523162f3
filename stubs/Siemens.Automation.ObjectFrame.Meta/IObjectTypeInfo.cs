// Stands in for the host framework's object frame: the type of an object, as the meta model knows it.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IObjectTypeInfo
    {
        TypeId Id { get; }
    }
}
