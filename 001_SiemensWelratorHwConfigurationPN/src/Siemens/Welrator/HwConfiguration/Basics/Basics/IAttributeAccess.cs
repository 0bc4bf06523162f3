using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The attributes of a configuration object: the persistent ones of its core object and the ones its
    /// ACFs add at run time (with a stored value or with get and set callbacks).
    /// </summary>
    public interface IAttributeAccess : IConfigObject
    {
        /// <summary>The object the attributes belong to.</summary>
        IConfigObject ConfigObject { get; }

        /// <summary>The names of the attributes the object has.</summary>
        ICollection<string> Attributes { get; }

        /// <summary>The name service that keeps name-like attributes unique among an object's siblings.</summary>
        HwcnNameService NameService { get; }

        /// <summary>The attribute of the object's type, or null.</summary>
        ITypeAttributeInfo GetTypeAttribute(string name);

        /// <summary>The value of the type attribute as text; null where the type has no such attribute.</summary>
        string GetTypeAttributeString(string name);

        /// <summary>The attribute's value, or <paramref name="defaultValue"/> when it can't be read; the outcome goes to <paramref name="accessCode"/>.</summary>
        T GetAnyAttribute<T>(string name, AttributeAccessCode accessCode, T defaultValue);

        /// <summary>The attribute's value; the type's default where it can't be read.</summary>
        T GetAnyAttribute<T>(string name);

        T GetAnyAttribute<T>(string name, AttributeAccessCode accessCode);

        AttributeAccessCode SetAnyAttribute<T>(string name, T value);

        object GetGenericAttribute(string name, AttributeAccessCode accessCode);

        object GetGenericAttribute(string name, AttributeAccessCode accessCode, object defaultValue);

        AttributeAccessCode SetGenericAttribute(string name, object value);

        /// <summary>Adds an attribute that holds its own value.</summary>
        AddAttributeReturnCode AddAnyAttribute<T>(string name, string persistentName, T defaultValue, bool isPersistent, bool isWritable);

        /// <summary>Adds an attribute whose value comes from, and goes to, the given callbacks.</summary>
        AddAttributeReturnCode AddAnyAttribute<T>(string name, GetAnyAttributeCallback<T> getCallback, SetAnyAttributeCallback<T> setCallback);

        /// <summary>Adds an attribute kept with the core object under the persistent name.</summary>
        void AddAnyAttribute<T>(string name, string persistentName);

        /// <summary>Adds a writable attribute with its default value (kept with the core object where it is persistent).</summary>
        void AddAnyAttribute<T>(string name, string persistentName, T defaultValue, bool isPersistent);

        /// <summary>Adds an attribute with its default value, kept in the named attribute set (the core object's own where it is persistent).</summary>
        void AddAnyAttribute<T>(string name, string persistentName, T defaultValue, bool isPersistent, string attributeSet);

        /// <summary>
        /// Adds a persistent, writable attribute with its default value; <see cref="AddAttributeReturnCode.AlreadyExists"/>
        /// where the object already holds an attribute of the name (which then stays as it is).
        /// </summary>
        AddAttributeReturnCode AddAnyAttribute<T>(string name, string typeName, T defaultValue);

        void RegisterForGetAnyAttribute<T>(string name, GetAnyAttributeCallback<T> getCallback);

        void RegisterForSetAnyAttribute<T>(string name, SetAnyAttributeCallback<T> setCallback, bool checkOnly);

        /// <summary>The properties of the attribute, or null when the object has no such attribute.</summary>
        IAttributeProperties GetAttributeProperties(string name);

        void RemoveAttribute(string name);

        IArrayAccess<T> GetArrayAttribute<T>(string name, AttributeAccessCode accessCode, IArrayAccess<T> defaultValue);

        IArrayAccess<T> CreateEmptyArray<T>();

        /// <summary>An empty array for the number of entries (the array grows as entries are set).</summary>
        IArrayAccess<T> CreateEmptyArray<T>(int size);

        void AddArrayAttribute<T>(string name, GetArrayAttributeCallback<T> getCallback, SetArrayAttributeCallback<T> setCallback);

        void AddArrayAttribute<T>(string name, IArrayAccess<T> defaultValue, bool isPersistent, string attributeSet);

        /// <summary>Adds an array attribute of the ACF, writable or not.</summary>
        void AddArrayAttribute<T>(string name, IArrayAccess<T> defaultValue, bool isPersistent, bool isWritable);

        AttributeAccessCode SetArrayAttribute<T>(string name, IArrayAccess<T> value);
    }
}
