/*
 * Converts a core object to the name stored in its core attributes, as a MultiLanguageString. It
 * returns the shared "None" string when the value is not a core object or has no attributes.
 */
using System;
using System.ComponentModel;
using System.Globalization;using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
  public class RtgComConverter : TypeConverter
  {
    private readonly MultiLanguageString m_NoneMls = new MultiLanguageString("None", typeof(PlusRuntimegroupLeaf));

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
      // the attributes may be missing if the tag is deleted
      ICoreAttributes extendedAttributes = co.GetCoreAttributes(true);
      if (extendedAttributes == null)
      {
          return m_NoneMls;
      }
      // The name comes from the passed object itself, so each core object shows its own text.
      return extendedAttributes.Name;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
    {
      return (true);
    }
  }
}
