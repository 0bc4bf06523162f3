// Stands in for the host framework's object frame: the type of an object created in memory, known by its id.
namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class ObjectTypeInfo : IObjectTypeInfo
    {
        internal ObjectTypeInfo(TypeId id)
        {
            Id = id;
        }

        public TypeId Id { get; }
    }
}
