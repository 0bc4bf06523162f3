// Stands in for the host framework's object frame: the type of an object, as the meta model knows it.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IObjectTypeInfo
    {
        TypeId Id { get; }

        /// <summary>Whether the type is the one of the model class given.</summary>
        bool IsTypeOf(System.Type modelClass);

        /// <summary>Whether the type is the one of the model class of that name.</summary>
        bool IsTypeOf(string modelClassName);

        /// <summary>Whether the type is the one given.</summary>
        bool IsTypeOf(IObjectTypeInfo typeInfo);

        /// <summary>The full name of the type's model class; null for a type no model class is known of.</summary>
        string FullName { get; }

        /// <summary>The model class's name without its namespace.</summary>
        string Name { get; }

        /// <summary>The attribute sets objects of the type hold, by the sets' full names.</summary>
        IAttributeSetInfoCollection AttributeSets { get; }

        /// <summary>The relations objects of the type have (those of its model class, and the parent relation every object has).</summary>
        IRelationInfoCollection Relations { get; }

        /// <summary>This type and the types derived from it.</summary>
        IObjectTypeInfoCollection AllDerivedTypes { get; }

        /// <summary>The meta model the type belongs to.</summary>
        IMetaInfo MetaInfo { get; }

        /// <summary>The package the type comes from (its texts' assembly).</summary>
        IPackageInfo Package { get; }

        /// <summary>Whether the type is abstract (only types derived from it have objects).</summary>
        bool IsAbstract { get; }

        /// <summary>The version of the type's model (its package's).</summary>
        System.Version Version { get; }

        /// <summary>The relations objects of the type have, as <see cref="Relations"/>.</summary>
        IRelationInfoCollection GetRelations();

        /// <summary>The relations by which objects of the type may link to objects of the target type.</summary>
        IRelationInfoCollection GetRelations(IObjectTypeInfo targetType);

        /// <summary>Whether objects of this type may link to objects of the type given.</summary>
        bool CanLinkTo(IObjectTypeInfo targetType);

        /// <summary>Whether objects of this type may link to objects of the target type through the relation.</summary>
        bool CanLinkTo(IObjectTypeInfo targetType, IRelationInfo relation);
    }
}
