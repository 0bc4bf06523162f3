/*
 * Type converter for a table column's source property. Converting to string ignores the value and
 * asks the HmiTableColumn behind context.Instance for GetColumnSourceInfoText, which yields the
 * summary text shown for the property. Converting to TableColumnSource, or from a string,
 * TableColumnSource or bool, returns the value unchanged. No parsing takes place, so a string
 * converted from stays a string. Every other type is left to the base TypeConverter.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
    public class TableColumnSourceTypeConverter : TypeConverter
    {
        /// <summary>
        /// Reports only string and TableColumnSource as targets, matching the two cases ConvertTo
        /// handles itself.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            if (destinationType == typeof(TableColumnSource))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts bool in addition to string and TableColumnSource; ConvertFrom passes all three
        /// through unchanged.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            else if (sourceType == typeof(TableColumnSource))
            {
                return true;
            }
            else if (sourceType == typeof(bool))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Needs a context whose Instance is an IHmiObject wrapping an HmiTableColumn; the
                // value argument plays no part in the text.
                HmiTableColumn tableColumn = ((IHmiObject)(context.Instance)).BaseHmiObject as HmiTableColumn;
                return tableColumn.GetColumnSourceInfoText();
            }
            if (destinationType == typeof(TableColumnSource))
            {
                return value;
            }
          
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The runtime type of value, not a declared type, decides which pass-through branch
            // applies.
            Type type = value.GetType();

            if (type == typeof(string))
            {
                return value;
            }
            else if (type == typeof(TableColumnSource))
            {
                return value;
            }
            else if (value.GetType() == typeof(bool))
            {
                return value;
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
