using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Lang.Toolbox.Tia.DataBinding
{
  /// <summary/>
  public static class PropertyAdapterExtensions
  {
    /// <summary>
    /// Gets the string representation of the value. Conversions are possible if there is an appropriate TypeConverter for the property.
    /// </summary>
    /// <remarks>
    /// Returns null, if the value is null. Return empty string if the type converter produced an empty string.
    /// </remarks>
    public static string GetStringPropertyValue(this IPropertyAdapter propertyAdapter)
    {
      if (propertyAdapter == null)
      {
        throw new ArgumentNullException(nameof(propertyAdapter));
      }

      // String properties are returned unchanged, without going through the converter.
      if (propertyAdapter.PropertyType == typeof(string))
      {
        return (string)propertyAdapter.PropertyValue;
      }

      TypeConverter typeConverter = propertyAdapter.TypeConverter;

      // A converter is used only when it can convert to string; otherwise ToString is used, and a
      // null value gives null.
      if (typeConverter?.CanConvertTo(typeof(string)) == true)
      {
        return typeConverter.ConvertToString(propertyAdapter.PropertyValue);
      }

      return propertyAdapter.PropertyValue?.ToString();
    }
  }
}
