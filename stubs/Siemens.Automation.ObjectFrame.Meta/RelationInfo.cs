// Stands in for the host framework's object frame: a relation as the objects in memory know it, by its
// id (and the name of the model's field that holds it, where the meta model looked it up).
namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class RelationInfo : IRelationInfo
    {
        internal RelationInfo(RelationId id, string name = null, IObjectTypeInfo sourceType = null)
        {
            Id = id;
            Name = name;
            SourceType = sourceType;
        }

        public RelationId Id { get; }

        public string Name { get; }

        /// <summary>Queries name the relation of the objects in memory by its name.</summary>
        public string FullName => Name;

        /// <summary>The relations of the model classes hold links themselves: none is abstract.</summary>
        public bool IsAbstract => false;

        public bool IsParent => Id == CoreObject.Parent;

        /// <summary>The model classes name public relations only.</summary>
        public bool IsPrivate => false;

        /// <summary>Every relation but the one to the parent leads to objects the object holds.</summary>
        public bool IsDeep => !IsParent;

        public IObjectTypeInfo SourceType { get; }
    }
}
