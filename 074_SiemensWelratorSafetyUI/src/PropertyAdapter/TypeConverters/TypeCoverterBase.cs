/*
 * Adapts the object-based TypeConverter API to two typed hooks that derived converters implement,
 * one for each direction between the adapter's value type and the control's input type.
 * CanConvertTo and CanConvertFrom both accept only the control input type. The object overloads
 * reject null and wrongly typed input before casting, so the hooks never see either.
 */
namespace Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Base class for converters between adapter values and control input values.
    /// </summary>
    internal abstract class TypeCoverterBase<AdapterValueType, ControlInputType> : TypeConverter
    {
        protected abstract AdapterValueType ConvertFrom(ControlInputType value);

        protected abstract ControlInputType ConvertTo(AdapterValueType value);


        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return CanHandleType(destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return CanHandleType(sourceType);
        }

        /// <summary>
        /// Exact type match only; a subclass or interface of ControlInputType is rejected.
        /// </summary>
        private bool CanHandleType(Type type)
        {
            return type == typeof (ControlInputType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // A value of the wrong type raises InvalidOperationException rather than a cast
            // exception.
            if (value != null && !(value is ControlInputType))
            {
                throw new InvalidOperationException(string.Format("From object is not of desired type {0}", typeof (ControlInputType)));
            }

            return ConvertFrom((ControlInputType) value);
        }

        public override object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destinationType)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (!(value is AdapterValueType))
            {
                throw new InvalidOperationException(string.Format("To object is not equal desired type {0}", typeof (AdapterValueType)));
            }

            // destinationType is not consulted; the result is whatever ControlInputType the hook
            // produces.
            return ConvertTo((AdapterValueType) value);
        }
    }
}
