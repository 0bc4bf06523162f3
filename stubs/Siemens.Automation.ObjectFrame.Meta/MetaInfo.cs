// Stands in for the host framework's object frame: the meta model. Types and relations are the
// generated model classes' static TypeId and RelationId fields (a relation is named by its field; CoreObject's among them);
// an attribute set is the interface of that full name, its attributes are the interface's properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class MetaInfo : IMetaInfo
    {
        internal static readonly MetaInfo Instance = new MetaInfo();

        static IEnumerable<Type> LoadedTypes => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        });

        /// <summary>The model class whose static TypeId is the id, or null.</summary>
        internal static Type FindModelType(TypeId id) => LoadedTypes.FirstOrDefault(t => ModelTypeId(t) == id);

        /// <summary>The ids of the loaded model classes that are the class or derive from it; none for no class.</summary>
        internal static IEnumerable<TypeId> DerivedModelTypeIds(Type modelClass) => modelClass == null ? Enumerable.Empty<TypeId>() :
            LoadedTypes.Where(modelClass.IsAssignableFrom).Select(ModelTypeId).Where(id => id.HasValue).Select(id => id.Value).Distinct();

        /// <summary>The full name the model class declares (its static FullName, e.g. an older namespace's), else its own full name.</summary>
        internal static string ModelFullName(Type type) => type.GetField("FullName", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string ?? type.FullName;

        internal static TypeId? ModelTypeId(Type type)
        {
            var field = type.GetField("TypeId", BindingFlags.Public | BindingFlags.Static);
            return field != null && field.FieldType == typeof(TypeId) ? (TypeId?)field.GetValue(null) : null;
        }

        public IObjectTypeInfo GetObjectType(TypeId typeId) => new ObjectTypeInfo(typeId);

        public IObjectTypeInfo GetObjectType(string className)
        {
            string shortName = className.Substring(className.LastIndexOf('.') + 1);
            // The model class (one with a TypeId) of the name: other classes may share its short name.
            var type = LoadedTypes.FirstOrDefault(t => (t.FullName == className || t.Name == className || t.Name == shortName && ModelFullName(t) == className) && ModelTypeId(t).HasValue);
            var id = type == null ? null : ModelTypeId(type);
            return id.HasValue ? new ObjectTypeInfo(id.Value) : null;
        }

        public IRelationInfo GetRelation(RelationId relationId)
        {
            var field = RelationFields().FirstOrDefault(f => relationId.Equals(f.GetValue(null)));
            return new RelationInfo(relationId, field?.Name, SourceTypeOf(field));
        }

        public IRelationInfo GetRelation(string relationName)
        {
            var field = RelationFields().FirstOrDefault(f => f.Name == relationName || f.DeclaringType.FullName + "." + f.Name == relationName);
            return field == null ? null : new RelationInfo((RelationId)field.GetValue(null), field.Name, SourceTypeOf(field));
        }

        public IAttributeSetInfo GetAttributeSet(string attributeSetName)
        {
            var type = LoadedTypes.FirstOrDefault(t => t.IsInterface && t.FullName == attributeSetName);
            var names = type == null ? new string[0] : type.GetProperties().Select(p => p.Name);
            IAttributeSetInfo known = type == null ? null : AttributeSetInfo.Of(type);
            return new AttributeSetInfo(known?.Id ?? default(AttributeSetId), known?.IsExpando ?? true, attributeSetName, names);
        }

        /// <summary>The relations of the model class (its RelationId fields), and the parent relation every object has.</summary>
        internal static IEnumerable<IRelationInfo> RelationsOf(Type modelClass)
        {
            yield return new RelationInfo(CoreObject.Parent, "Parent");
            if (modelClass == null)
                yield break;
            foreach (var field in modelClass.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(RelationId)))
                yield return new RelationInfo((RelationId)field.GetValue(null), field.Name, SourceTypeOf(field));
        }

        /// <summary>The type of the model class that declares the relation field; null where that class has no type id.</summary>
        static IObjectTypeInfo SourceTypeOf(FieldInfo field)
        {
            TypeId? id = field == null ? null : ModelTypeId(field.DeclaringType);
            return id.HasValue ? new ObjectTypeInfo(id.Value) : null;
        }

        static IEnumerable<FieldInfo> RelationFields() => LoadedTypes.Where(t => t.IsAbstract && t.IsSealed || t == typeof(CoreObject))
            .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)).Where(f => f.FieldType == typeof(RelationId));
    }
}
