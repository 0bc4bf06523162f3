// Stands in for the host framework's object frame: a relation of the meta model.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IRelationInfo
    {
        RelationId Id { get; }

        string Name { get; }

        /// <summary>The name a query names the relation by.</summary>
        string FullName { get; }

        /// <summary>Whether the relation is abstract (only its specializations hold links).</summary>
        bool IsAbstract { get; }

        /// <summary>Whether the relation leads to the object an object was created under.</summary>
        bool IsParent { get; }

        /// <summary>Whether the relation is private to the object frame.</summary>
        bool IsPrivate { get; }

        /// <summary>Whether the relation owns the objects it leads to (a copy of the object copies them too).</summary>
        bool IsDeep { get; }

        /// <summary>The type of the objects the relation leads from (the model class that declares it); null where that is not known.</summary>
        IObjectTypeInfo SourceType { get; }
    }
}
