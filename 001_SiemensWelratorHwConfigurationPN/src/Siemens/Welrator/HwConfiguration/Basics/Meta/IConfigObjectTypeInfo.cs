using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>The type of a configuration object.</summary>
    public interface IConfigObjectTypeInfo
    {
        string Name { get; }

        Version Version { get; }

        /// <summary>The full name of the object's data interface (e.g. of the mastersystem data).</summary>
        string ObjectType { get; }

        /// <summary>The attributes of the type (<see cref="ITypeAttributeInfo"/>).</summary>
        IEnumerable TypeAttributeInfos { get; }

        bool GetTypeAttributeAsInt32(string name, out int value);

        bool GetTypeAttributeAsInt64(string name, out long value);

        bool GetTypeAttributeAsString(string name, out string value);

        /// <summary>The value of the flag (false where the type has none).</summary>
        bool GetTypeAttributeAsBool(string name, out bool value);

        /// <summary>The key the type is known by in the meta data (its name).</summary>
        string Key { get; }

        /// <summary>The type attribute of the name; null where the type has none.</summary>
        ITypeAttributeInfo GetTypeAttribute(string name);

        /// <summary>The type's relations to the types it may contain, be part of or be exchanged with.</summary>
        IEnumerable<IComponentRelationInfo> ComponentRelations { get; }

        /// <summary>The type's relations of the given kind.</summary>
        IEnumerable<IComponentRelationInfo> GetComponentRelationsOfType(ComponentRelationType relationType);

        /// <summary>Whether the type is a child component of this type, directly or below one of its child components.</summary>
        bool IsChildComponentRecursive(IConfigObjectTypeInfo type);
    }
}
