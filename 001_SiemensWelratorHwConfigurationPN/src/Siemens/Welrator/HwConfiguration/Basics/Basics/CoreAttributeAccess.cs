using System;
using System.Collections.Concurrent;
using System.Globalization;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// Reads and writes attributes of core objects through their attribute sets, named by the set's interface
    /// (its full name, or the type itself for the fast access). A value of another type than asked for is
    /// converted where it can be.
    /// </summary>
    public static class CoreAttributeAccess
    {
        /// <summary>What an access came to. Several callers name success differently.</summary>
        public enum AccessCode
        {
            Okay,
            Ok = Okay,
            OK = Okay,
            Success = Okay,
            SUCCESS = Okay,
            Succeeded = Okay,
            Valid = Okay,
            Available = Okay,
            Read = Okay,
            None = Okay,
            NoError = Okay,
            AttributeNotFound,
            AttributeSetNotFound,
            AttributeSetUnknown = AttributeSetNotFound,
            ValueNotSet,
            TypeMismatch
        }

        private static readonly ConcurrentDictionary<string, Type> s_AttributeSetTypes = new ConcurrentDictionary<string, Type>();

        /// <summary>A new, empty comment text for the object (its "Comment" attribute takes it once the texts are set).</summary>
        public static CoreTextAttribute CreateComment(ICoreObject coreObject)
        {
            return CoreTextAttribute.CreateInstance();
        }

        public static AccessCode GetAttribute<T>(this ICoreObject coreObject, string attributeName, string attributeSet, out T value)
        {
            return GetAttribute(coreObject, attributeName, attributeSet, out value, default(T), false);
        }

        /// <summary>Reads the attribute, of whatever type it is, from the set with the full name.</summary>
        public static AccessCode GetAttribute(this ICoreObject coreObject, string attributeName, string attributeSet, out object value)
        {
            return GetAttribute<object>(coreObject, attributeName, attributeSet, out value);
        }

        /// <summary>Reads the attribute from the set with the full name (null: the object's expando attributes).</summary>
        public static AccessCode GetAttribute<T>(this ICoreObject coreObject, string attributeName, string attributeSet, out T value, T defaultValue, bool useMeta = false)
        {
            return GetAttributeFast(coreObject, attributeName, FindAttributeSetType(attributeSet), out value, defaultValue, useMeta);
        }

        /// <summary>Reads the attribute from the set of the given interface type; <paramref name="defaultValue"/> when it can't be read.</summary>
        public static AccessCode GetAttributeFast<T>(this ICoreObject coreObject, string attributeName, Type attributeSetType, out T value, T defaultValue = default(T), bool useMeta = false)
        {
            value = defaultValue;
            IGenericAttributeSet attributes = GetAttributeSet(coreObject, attributeSetType);
            if (attributes == null)
            {
                return AccessCode.AttributeSetNotFound;
            }
            object raw = attributes.GetAttribute(attributeName);
            if (raw == null)
            {
                return AccessCode.ValueNotSet;
            }
            return TryConvert(raw, out value) ? AccessCode.Okay : AccessCode.TypeMismatch;
        }

        /// <summary>Reads the attribute from the set of the given interface type (the type's default when it can't be read); the object holds each value itself, so there is no alternate attribute and nothing to update first.</summary>
        public static AccessCode GetAttributeFast<T>(this ICoreObject coreObject, string attributeName, Type attributeSetType, out T value, bool allowAlternateAttributes, bool forceUpdate)
        {
            return GetAttributeFast(coreObject, attributeName, attributeSetType, out value, default(T), false);
        }

        public static AccessCode SetAttribute<T>(this ICoreObject coreObject, string attributeName, string attributeSet, T value)
        {
            IGenericAttributeSet attributes = GetAttributeSet(coreObject, FindAttributeSetType(attributeSet));
            if (attributes == null)
            {
                return AccessCode.AttributeSetNotFound;
            }
            attributes.SetAttribute(attributeName, value);
            return AccessCode.Okay;
        }

        /// <summary>Adds the attribute to the set with its initial value; an attribute that is there keeps its value unless <paramref name="overwrite"/>.</summary>
        public static AccessCode AddAttribute<T>(ICoreObject coreObject, string attributeName, string attributeSet, T initialValue, bool overwrite = false)
        {
            IGenericAttributeSet attributes = GetAttributeSet(coreObject, FindAttributeSetType(attributeSet));
            if (attributes == null)
            {
                return AccessCode.AttributeSetNotFound;
            }
            if (overwrite || attributes.GetAttribute(attributeName) == null)
            {
                attributes.SetAttribute(attributeName, initialValue);
            }
            return AccessCode.Okay;
        }

        public static AccessCode RemoveAttribute(ICoreObject coreObject, string attributeName, string attributeSet)
        {
            IGenericAttributeSet attributes = GetAttributeSet(coreObject, FindAttributeSetType(attributeSet));
            if (attributes == null)
            {
                return AccessCode.AttributeSetNotFound;
            }
            if (attributes.GetAttribute(attributeName) == null)
            {
                return AccessCode.AttributeNotFound;
            }
            attributes.SetAttribute(attributeName, null);
            return AccessCode.Okay;
        }

        private static IGenericAttributeSet GetAttributeSet(ICoreObject coreObject, Type attributeSetType)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }
            return coreObject.GetAttributeSet(attributeSetType ?? typeof(ICoreExpandoAttributes), false) as IGenericAttributeSet;
        }

        /// <summary>The interface type of the attribute set with the full name, looked up in the loaded assemblies.</summary>
        private static Type FindAttributeSetType(string attributeSet)
        {
            if (string.IsNullOrEmpty(attributeSet))
            {
                return null;
            }
            return s_AttributeSetTypes.GetOrAdd(attributeSet, name =>
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(name, false);
                    if (type != null)
                    {
                        return type;
                    }
                }
                return null;
            });
        }

        private static bool TryConvert<T>(object raw, out T value)
        {
            if (raw is T typed)
            {
                value = typed;
                return true;
            }
            try
            {
                Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                value = (T)(target.IsEnum ? Enum.ToObject(target, raw) : Convert.ChangeType(raw, target, CultureInfo.InvariantCulture));
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                value = default(T);
                return false;
            }
        }
    }
}
