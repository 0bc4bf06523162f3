// Stands in for the host framework's object frame: the type of an object created in memory, known by its id.
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class ObjectTypeInfo : IObjectTypeInfo
    {
        internal ObjectTypeInfo(TypeId id)
        {
            Id = id;
        }

        public TypeId Id { get; }

        /// <summary>Whether the type is the model class or one derived from it.</summary>
        public bool IsTypeOf(System.Type modelClass)
        {
            return MetaInfo.ModelTypeId(modelClass) == Id || modelClass != null && MetaInfo.FindModelType(Id) is System.Type type && modelClass.IsAssignableFrom(type);
        }

        public bool IsTypeOf(string modelClassName)
        {
            // The model class or one it derives from, by name. The name the model gives the class (its static FullName, e.g. a
            // model class's name as its model states it) counts too, and so do the further base types of the meta model it
            // names (its static BaseTypeNames: a model class has one base class).
            var modelType = MetaInfo.FindModelType(Id);
            for (var type = modelType; type != null; type = type.BaseType)
            {
                if (type.FullName == modelClassName || type.Name == modelClassName
                    || type.GetField("FullName", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly)?.GetValue(null) as string == modelClassName
                    || (type.GetField("BaseTypeNames", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly)?.GetValue(null) as string[])?.Contains(modelClassName) == true)
                {
                    return true;
                }
            }
            if (modelType == null)
            {
                return false;
            }
            // A base type of the meta model: the generated class of a type repeats every relation of its base types and adds its own.
            var named = MetaInfo.Instance.GetObjectType(modelClassName) as ObjectTypeInfo;
            var baseRelations = named == null ? new IRelationInfo[0] : MetaInfo.RelationsOf(MetaInfo.FindModelType(named.Id)).Skip(1).ToArray();
            var relations = MetaInfo.RelationsOf(modelType).Select(r => r.Id).ToList();
            return baseRelations.Length > 0 && baseRelations.Length + 1 < relations.Count && baseRelations.All(r => relations.Contains(r.Id));
        }

        /// <summary>Whether the type is the one given or one derived from it.</summary>
        public bool IsTypeOf(IObjectTypeInfo typeInfo)
        {
            return typeInfo != null && (typeInfo.Id == Id || MetaInfo.FindModelType(typeInfo.Id) is System.Type model && IsTypeOf(model));
        }

        public string FullName => MetaInfo.FindModelType(Id)?.FullName;

        public string Name => MetaInfo.FindModelType(Id)?.Name;

        public IAttributeSetInfoCollection AttributeSets => AttributeSetInfoCollection.Instance;

        IMetaInfo IObjectTypeInfo.MetaInfo => MetaInfo.Instance;

        public IPackageInfo Package => new PackageInfo(MetaInfo.FindModelType(Id)?.Assembly.GetName().Name);

        /// <summary>The loaded model types of this type and of the types derived from it.</summary>
        public IObjectTypeInfoCollection AllDerivedTypes => new ObjectTypeInfoCollection(MetaInfo.DerivedModelTypeIds(MetaInfo.FindModelType(Id)).Select(id => (IObjectTypeInfo)new ObjectTypeInfo(id)));

        /// <summary>The objects in memory link to objects of any known type.</summary>
        public bool CanLinkTo(IObjectTypeInfo targetType) => targetType != null;

        /// <summary>As <see cref="CanLinkTo(IObjectTypeInfo)"/>, through a relation the type has.</summary>
        public bool CanLinkTo(IObjectTypeInfo targetType, IRelationInfo relation) => CanLinkTo(targetType) && relation != null && Relations.Any(r => r.Id == relation.Id);

        /// <summary>A model class that is abstract (a static one, as the generated ones are, is not).</summary>
        public bool IsAbstract => MetaInfo.FindModelType(Id) is System.Type type && type.IsAbstract && !type.IsSealed;

        public System.Version Version => MetaInfo.FindModelType(Id)?.Assembly.GetName().Version;

        public IRelationInfoCollection GetRelations() => Relations;

        public IRelationInfoCollection GetRelations(IObjectTypeInfo targetType) => CanLinkTo(targetType) ? Relations : new RelationInfoCollection(new IRelationInfo[0]);

        public IRelationInfoCollection Relations => new RelationInfoCollection(MetaInfo.RelationsOf(MetaInfo.FindModelType(Id)));
    }
}
