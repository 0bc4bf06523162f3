/*
 * Turns a trend view's list of curve handles into display text, and passes lists through unchanged
 * in the other direction. ConvertTo joins each handle's text from the base converter with ", " and
 * adds, in parentheses, whatever the curve manager reports as changed for that curve.
 * SetUtahContext runs before the loop because GetHmiCurve and the lazily found CurveManager both
 * read UtahContext.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Interfaces;
using Siemens.Welrator.Hmi.Utah.Curve;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
  public class TrendViewCurvesTypeConverter : HmiObjectHandleTypeConverter
  {
    /// <summary>
    /// Holds the manager found on first use of CurveManager.
    /// </summary>
    [NoCompareAttribute()]
    private ICurveManager curveManager;

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        return true;
      }
      else
      {
        if (destinationType == typeof(IList))
        {
          return true;
        }
      }
      return base.CanConvertTo(context, destinationType);
    }

    public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
    {
      // An incoming list is returned as it is, and its items are not checked.
      if (value is IList)
      {
        return (IList)value;
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(IList))
      {
        return true;
      }
      if (sourceType == typeof(HmiObjectHandleList))
      {
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
    }

    public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value,
                                     Type destinationType)
    {
      // Only a non-null HmiObjectHandleList is joined into text; any other value, including a
      // plain list, goes to the base converter.
      if ((destinationType == typeof(string)) && (value != null) && (value is HmiObjectHandleList))
      {
        IList curveList = (IList)value;
        string curveString = String.Empty;
        // An empty list returns an empty string without setting the context.
        if (curveList.Count > 0)
        {
          SetUtahContext(context);

          int i;
          for (i = 0; i < curveList.Count; i++)
          {
            IHmiCurve curve = GetHmiCurve(curveList[i]);

            if (i > 0)
            {
              curveString += ", ";
            }

            // With two handles where only the second has changes, the result reads "first, second
            // (changes)".
            curveString += base.ConvertTo(context, culture, curveList[i], destinationType);
            string changedPropertyString = CurveManager.GetChangedPropertyString(curve);
            if (changedPropertyString != String.Empty)
            {
              curveString += " (" + changedPropertyString + ")";
            }
          }
        }
        return curveString;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    private IHmiCurve GetHmiCurve(Object newValue)
    {
      // Stays null when the item is not a handle, its object can't be resolved, or its base object
      // is not a curve.
      IHmiCurve curve = null;
      if (newValue is HmiObjectHandle)
      {
        IHmiObject hmiObject = ((HmiObjectHandle)newValue).GetHmiObject(UtahContext);
        if (hmiObject != null)
        {
          curve = hmiObject.BaseHmiObject as IHmiCurve;
        }
      }
      return curve;
    }

    [NotScanAttribute()]
    private ICurveManager CurveManager
    {
      get
      {
        // If no IManagerHost is found, the field stays null and the lookup is tried again on the
        // next read.
        if (curveManager == null)
        {
          IManagerHost manager = UtahContext.GetService(typeof (IManagerHost)) as IManagerHost;
          if (manager != null)
          {
            curveManager = manager[TypeResolver.Curve] as ICurveManager;
          }
        }
        return curveManager;
      }
    }
  }

  public enum AxisStyle
  {
    None = 0x0,
    /// <summary>
    /// Left has the same value as None, so a value cannot record Left apart from None.
    /// </summary>
    Left = AxisStyle.None,
    Right = 0x4,
    Axis = 0x1,
    Label = 0x2,
    Time = 0x40,
    Samples = 0x10,
    Tags = 0x80,
  }
}
