using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI
{
  /// <summary>
  /// Provides a custom <see cref="TypeConverter"/> for displaying a Runtimegroup in a comboBox.
  /// </summary>
  public class MsConverter : TypeConverter
  {
    private readonly IPropertyAdapter m_ExtendedName;
    /// <summary>
    /// One "None" instance per converter. It is returned for a null value, a missing adapter, or an
    /// adapter value that is not a MultiLanguageString.
    /// </summary>
    private readonly MultiLanguageString m_NoneMls = new MultiLanguageString("None", typeof(PlusRuntimegroupLeaf));

    /// <summary>
    /// Initializes a new instance of the <see cref="MsConverter"/> class.
    /// </summary>
    /// <param name="extendedName">The name.</param>
    public MsConverter(IPropertyAdapter extendedName)
    {
      m_ExtendedName = extendedName;
    }

    /// <summary>
    /// Gets a value indicating whether this converter can
    /// convert an object to the given destination type using the context.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
    /// <param name="destinationType">A <see cref="T:System.Type"></see> that represents the type you wish to convert to.</param>
    /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(MultiLanguageString))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Converts the given value object to the specified type, using the specified context and culture information.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
    /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"></see>. If null is passed, the current culture is assumed.</param>
    /// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
    /// <param name="destinationType">The <see cref="T:System.Type"></see> to convert the value parameter to.</param>
    /// <returns>An <see cref="T:System.Object"></see> that represents the converted value.</returns>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // This ignores destinationType. Any value that is not an ICoreObject, null included, becomes
      // "None" rather than an exception.
      ICoreObject co = value as ICoreObject;
      if (co == null)
      {
        return m_NoneMls;
      }

      return CoreObjectToString(co);
    }

    /// <summary>
    /// CoreObject To String
    /// </summary>
    /// <param name="co"></param>
    /// <returns></returns>
    private MultiLanguageString CoreObjectToString(ICoreObject co)
    {
      // This cannot be reached from ConvertTo, which already filters out null. It only matters if
      // another caller is added later.
      if (co == null)
        return m_NoneMls;

      // A converter built without an adapter shows "None" for every object.
      if (m_ExtendedName == null)
        return m_NoneMls;

      // Reads the adapter's current value on every conversion, so a renamed entry shows its new
      // name the next time the list redraws. Any other value type falls back to "None".
      MultiLanguageString mls = m_ExtendedName.PropertyValue as MultiLanguageString;
      if (mls == null)
        return m_NoneMls;

      // Converts the text to a plain string and back through the explicit conversion. The result
      // is built from the text, not the adapter's own instance.
      return (MultiLanguageString)mls.ToString();
    }

    /// <summary>
    /// Gets a value indicating whether this instance get standard values exclusive.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns></returns>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
    {
      // Limits the combo box to the listed standard values; the user cannot type a value.
      return (true);
    }
  }
}
