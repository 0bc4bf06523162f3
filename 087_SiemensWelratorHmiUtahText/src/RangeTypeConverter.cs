/*
 * Converts between range values and their text in property grids. Writing a range out uses the
 * range's own ToString. Reading text with a property context parses and checks it through the
 * edited object's IListRangeParent, and returns the property's current value when that fails.
 * Without a context, only the two default type names are recognized.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
  using Siemens.Welrator.Hmi.Utah.Common.Base;

  public class RangeTypeConverter : System.ComponentModel.TypeConverter
  {
    public RangeTypeConverter()
    {
    }


    public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
    {
      if (sourceType == typeof(string))
        return true;

      return base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
    {
      if ((destinationType == typeof(string)))
        return true;

      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      string stringValue = value as string;
      if (stringValue != null)
      {
        if (context != null && context.PropertyDescriptor != null)
        {
          // This parameter is the string from the datagrid.
          string range = stringValue;

          // Find the Range object for this string, using the property descriptor.
          IHmiObject rangeObj = context.Instance as IHmiObject;
          if (rangeObj != null)
          {
            IListRangeParent rangeProvider = rangeObj.BaseHmiObject as IListRangeParent;
            if (rangeProvider != null)
            {
              // The parent both parses the text and decides whether the candidate is acceptable;
              // only then is a new range created through it.
              IRangeCandidate candidate = rangeProvider.CreatesRangeCandidateFromString(range, true);
              if (candidate != null)
              {
                if (rangeProvider.CheckRangeCandidate(candidate))
                {
                  return rangeProvider.CreateRange(candidate.RangeType, candidate.From, candidate.To);
                }
              }
            }
          }

          // Text that cannot be parsed or is rejected falls back to the current property value, so
          // a bad entry in the grid leaves the range as it was.
          return context.PropertyDescriptor.GetValue(context.Instance);
        }
        else
        {
          // Without a property context, only the exact enum names of the two default types
          // convert. Any other string goes to the base converter, which throws
          // NotSupportedException.
          if (stringValue == RangeTypeId.DefaultTypeRangeValues.ToString())
            return Siemens.Welrator.Hmi.Utah.Text.Range.DefaultTypeRangePattern;
          if (stringValue == RangeTypeId.DefaultTypeRangeValues2.ToString())
            return Siemens.Welrator.Hmi.Utah.Text.Range.Default2TypeRangePattern;		  
        }
      }

      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
    {
      if (destinationType == typeof(string) && value != null && value is IRange)
      {
        return ((IRange)value).ToString();
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }// class RangeTypeConverter
} // namespace
