using System;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>Reads and writes a model object's attribute named by a <see cref="ModelObjectDataId"/>.</summary>
    public static class ModelObjectDataIdExtensions
    {
        /// <summary>The attribute's value as <typeparamref name="T"/> (a number of another type converted); the default of the type where the object has none.</summary>
        public static T GetAttribute<T>(this ICoreObject coreObject, ModelObjectDataId id)
        {
            object value = AttributeUtilities.GetAttribute(coreObject, id.AttributeSet, id.Name);
            if (value is T typed)
            {
                return typed;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            return default(T);
        }

        public static void SetAttribute<T>(this ICoreObject coreObject, ModelObjectDataId id, T value)
        {
            CoreAttributeAccess.SetAttribute(coreObject, id.Name, id.AttributeSet, value);
        }
    }
}
