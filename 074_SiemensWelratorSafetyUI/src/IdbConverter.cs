/*
 * Turns a core object into a MultiLanguageString for display. The text is taken from the property
 * adapter given to the constructor, not from the object itself. It falls back to the "None"
 * resource string, resolved against PlusRuntimegroupLeaf, in three cases: the value is not a core
 * object, the adapter is null, or the adapter's value is not a MultiLanguageString.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.UI
{
  public class IdbConverter : TypeConverter
  {
    private readonly IPropertyAdapter m_ExtendedName;
    private readonly MultiLanguageString m_NoneMls = new MultiLanguageString("None", typeof(PlusRuntimegroupLeaf));

    public IdbConverter(IPropertyAdapter extendedName)
    {
      m_ExtendedName = extendedName;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(MultiLanguageString))
      {
        return true;
      }
      return false;
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      ICoreObject co = value as ICoreObject;
      if (co == null)
      {
        return m_NoneMls;
      }

      return CoreObjectToString(co);
    }

    private MultiLanguageString CoreObjectToString(ICoreObject co)
    {
      if (co == null)
        return m_NoneMls;

      if (m_ExtendedName == null)
        return m_NoneMls;

      // The core object is not read here, so every non-null core object yields the same text: the
      // adapter's current PropertyValue.
      MultiLanguageString mls = m_ExtendedName.PropertyValue as MultiLanguageString;
      if (mls == null)
        return m_NoneMls;

      return mls;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
    {
      return (true);
    }
  }
}
