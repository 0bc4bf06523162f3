/*
 * Describes a configuration object type by its name, an optional model class name and a copy of
 * its type attributes, and takes the version from the last underscore-separated part of the name.
 * The typed getters look a name up in the ordinal dictionary and convert the raw value through its
 * invariant-culture text, mostly through the nested TypeAttributeInfo wrapper. Equality and
 * hashing go by name alone, and the child-component search relies on this when it tracks visited
 * types. Of builds a type from a core object's stored type name and leaves the model class unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The type of a configuration object: its name (e.g. <c>IDevice\MDD_Virtual_PnSubmodule_1.0</c>), the version
    /// the name ends with, the model class of its objects and its type attributes.
    /// </summary>
    public sealed class ConfigObjectTypeInfo : IConfigObjectTypeInfo
    {
        private readonly Dictionary<string, object> m_TypeAttributes;

        public ConfigObjectTypeInfo(string name, string objectType, IDictionary<string, object> typeAttributes)
        {
            Name = name ?? string.Empty;
            ObjectType = objectType;
            // The attributes are copied, so later changes to the caller's dictionary don't reach
            // the type; keys compare ordinally, so lookups are case-sensitive.
            m_TypeAttributes = new Dictionary<string, object>(typeAttributes ?? new Dictionary<string, object>(), StringComparer.Ordinal);
            // Name is normalized first so VersionOf never sees null; an empty name gives 0.0.
            Version = VersionOf(Name);
        }

        public string Name { get; }

        /// <summary>The version the name ends with (<c>_1.0</c>); 0.0 where it names none.</summary>
        public Version Version { get; }

        public string ObjectType { get; }

        public IEnumerable TypeAttributeInfos => m_TypeAttributes.Select(a => (ITypeAttributeInfo)new TypeAttributeInfo(a.Key, a.Value)).ToList();

        public bool GetTypeAttributeAsInt32(string name, out int value)
        {
            // A missing name wraps null, which returns false with 0; a value whose invariant text
            // isn't an integer, such as 3.5, also returns false.
            return new TypeAttributeInfo(name, m_TypeAttributes.TryGetValue(name, out object raw) ? raw : null).GetValueAsInt32(out value);
        }

        public bool GetTypeAttributeAsInt64(string name, out long value)
        {
            value = 0;
            // A null name throws from the dictionary lookup, here and in every getter except
            // GetTypeAttribute.
            return m_TypeAttributes.TryGetValue(name, out object raw) && long.TryParse(Convert.ToString(raw, System.Globalization.CultureInfo.InvariantCulture), out value);
        }

        public bool GetTypeAttributeAsString(string name, out string value)
        {
            return new TypeAttributeInfo(name, m_TypeAttributes.TryGetValue(name, out object raw) ? raw : null).GetValueAsString(out value);
        }

        /// <summary>The value of the flag (false where the type has none), given back and returned.</summary>
        public bool GetTypeAttributeAsBool(string name, out bool value)
        {
            // Convert.ToBoolean accepts numbers (nonzero is true) and the texts True and False;
            // any other text throws FormatException instead of returning false.
            value = m_TypeAttributes.TryGetValue(name, out object raw) && raw != null
                && Convert.ToBoolean(raw, System.Globalization.CultureInfo.InvariantCulture);
            // The result is the value itself, so the caller can't tell a missing flag from a false
            // one.
            return value;
        }

        public string Key => Name;

        public ITypeAttributeInfo GetTypeAttribute(string name)
        {
            return name != null && m_TypeAttributes.TryGetValue(name, out object raw) ? new TypeAttributeInfo(name, raw) : null;
        }

        /// <summary>The relations the catalog gives the type; the types of this program are built without any.</summary>
        public IEnumerable<IComponentRelationInfo> ComponentRelations { get; } = new List<IComponentRelationInfo>();

        public IEnumerable<IComponentRelationInfo> GetComponentRelationsOfType(ComponentRelationType relationType)
        {
            // ComponentRelations has no setter and starts empty, so every instance yields an empty
            // list here.
            return ComponentRelations.Where(r => r.RelationType == relationType).ToList();
        }

        public bool IsChildComponentRecursive(IConfigObjectTypeInfo type)
        {
            return IsChildComponentRecursive(type, new HashSet<IConfigObjectTypeInfo>());
        }

        private bool IsChildComponentRecursive(IConfigObjectTypeInfo type, HashSet<IConfigObjectTypeInfo> visited)
        {
            // Adding this type to the visited set fails on a second visit, which ends cycles;
            // because equality goes by name, two instances with one name count as one visit.
            if (type == null || !visited.Add(this))
            {
                return false;
            }
            foreach (IConfigObjectTypeInfo child in GetComponentRelationsOfType(ComponentRelationType.ChildComponent)
                .SelectMany(relation => relation.RelatedConfigObjectTypes).Select(related => related.RelatedConfigObjectType))
            {
                // Only children of this class are searched further; other implementations are
                // matched directly but not descended into.
                if (type.Equals(child) || (child is ConfigObjectTypeInfo childInfo && childInfo.IsChildComponentRecursive(type, visited)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, and any IConfigObjectTypeInfo with the
        /// same name is equal, whatever its model class or attributes.
        /// </summary>
        public override bool Equals(object obj) => obj is IConfigObjectTypeInfo other && other.Name == Name;

        public override int GetHashCode() => Name.GetHashCode();

        public override string ToString() => Name;

        /// <summary>The type of the core object: the configuration type name it keeps.</summary>
        internal static ConfigObjectTypeInfo Of(ICoreObject coreObject)
        {
            string objectType = null;
            // The base-data attribute set is tried first; an empty name falls back to the
            // ConfigObjectTypeName attribute of the expando set, which a null set name selects.
            string name = (coreObject.GetAttributeSet(typeof(IConfigBaseData), false) as IConfigBaseData)?.ConfigObjectTypeName;
            if (string.IsNullOrEmpty(name))
            {
                // The default passed is null, so when neither source has a name, Name ends up
                // empty and Version 0.0.
                CoreAttributeAccess.GetAttribute(coreObject, "ConfigObjectTypeName", null, out name, objectType, false);
            }
            // No model class is known here, so ObjectType stays null.
            return new ConfigObjectTypeInfo(name, objectType, null);
        }

        private static Version VersionOf(string name)
        {
            int separator = name.LastIndexOf('_');
            // For IDevice\MDD_Virtual_PnSubmodule_1.0 the text after the last underscore is 1.0,
            // which gives version 1.0. A suffix such as _1 fails because Version.TryParse needs at
            // least a major and a minor part, and a name without an underscore also gives 0.0.
            return separator >= 0 && Version.TryParse(name.Substring(separator + 1), out Version version) ? version : new Version(0, 0);
        }

        private sealed class TypeAttributeInfo : ITypeAttributeInfo
        {
            private readonly object m_Value;

            internal TypeAttributeInfo(string name, object value)
            {
                Name = name;
                m_Value = value;
            }

            public string Name { get; }

            public bool GetValueAsInt32(out int value)
            {
                value = 0;
                return m_Value != null && int.TryParse(Convert.ToString(m_Value, System.Globalization.CultureInfo.InvariantCulture), out value);
            }

            public bool GetValueAsInt64(out long value)
            {
                value = 0;
                return m_Value != null && long.TryParse(Convert.ToString(m_Value, System.Globalization.CultureInfo.InvariantCulture), out value);
            }

            public bool GetValueAsString(out string value)
            {
                value = m_Value == null ? null : Convert.ToString(m_Value, System.Globalization.CultureInfo.InvariantCulture);
                return value != null;
            }

            public bool GetValueAsBool(out bool value)
            {
                value = false;
                // Unlike the outer GetTypeAttributeAsBool, this parses only the texts True and
                // False, so a stored 1 returns false without throwing.
                return m_Value != null && bool.TryParse(Convert.ToString(m_Value, System.Globalization.CultureInfo.InvariantCulture), out value);
            }

            public string Value => m_Value == null ? null : Convert.ToString(m_Value, System.Globalization.CultureInfo.InvariantCulture);

            public TypeCode Type => Convert.GetTypeCode(m_Value);

            public bool IsCultureDependent => m_Value is Siemens.Automation.Basics.MultiLanguageString;
        }
    }
}
