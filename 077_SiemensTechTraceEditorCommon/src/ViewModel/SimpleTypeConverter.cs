using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.TechTrace.Editor.Common.ViewModel {
    /// <summary>
    /// Simple <see cref="TypeConverter"/>, allows to construct a type converter fromits components
    /// </summary>
    public class SimpleTypeConverter : TypeConverter {
        /// <summary>
        /// Every conversion decision is delegated to these callbacks and none of them is ever null.
        /// The base TypeConverter behavior is never used, so the callbacks must handle or reject
        /// every input themselves.
        /// </summary>
        private readonly Func<ITypeDescriptorContext, Type, Boolean> m_CanConvertFrom;
        private readonly Func<ITypeDescriptorContext, Type, Boolean> m_CanConvertTo;
        private readonly Func<ITypeDescriptorContext, CultureInfo, Object, Object> m_ConvertFrom;
        private readonly Func<ITypeDescriptorContext, CultureInfo, Object, Type, Object> m_ConvertTo;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleTypeConverter"/> class.
        /// </summary>
        /// <param name="canConvertFrom">returns whether this converter can convert an object of the given type to the type of this converter</param>
        /// <param name="canConvertTo">returns whether this converter can convert the object to the specified type</param> 
        /// <param name="convertFrom">converts from value to type</param>
        /// <param name="convertTo">converts the given value to the specified type</param>
        /// <exception cref="System.ArgumentNullException">Given Parameters</exception>
        public SimpleTypeConverter(Func<ITypeDescriptorContext, Type, Boolean> canConvertFrom, Func<ITypeDescriptorContext, Type, Boolean> canConvertTo,
                                Func<ITypeDescriptorContext, CultureInfo, Object, Object> convertFrom,
                                Func<ITypeDescriptorContext, CultureInfo, Object, Type, Object> convertTo)
        {
            // Checking all four callbacks up front means the overrides below can call them without
            // a null check.
            ExceptionHelper.ThrowIfNull(canConvertFrom, "canConvertFrom");
            ExceptionHelper.ThrowIfNull(canConvertTo, "canConvertTo");
            ExceptionHelper.ThrowIfNull(convertFrom, "convertFrom");
            ExceptionHelper.ThrowIfNull(convertTo, "convertTo");
            m_CanConvertFrom = canConvertFrom;
            m_CanConvertTo = canConvertTo;
            m_ConvertFrom = convertFrom;
            m_ConvertTo = convertTo;
        }

        /// <include file="../../../Doc/Common/DoccommentTefroCommon.xml" path="//ProgrammingElement[@name='MethodComment']/MethodListTypeConverter" />
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) { return m_CanConvertFrom(context, sourceType); }

        /// <include file="../../../Doc/Common/DoccommentTefroCommon.xml" path="//ProgrammingElement[@name='MethodComment']/MethodListTypeConverter" />
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) { return m_CanConvertTo(context, destinationType); }

        /// <include file="../../../Doc/Common/DoccommentTefroCommon.xml" path="//ProgrammingElement[@name='MethodComment']/MethodListTypeConverter" />
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value) { return m_ConvertFrom(context, culture, value); }

        /// <include file="../../../Doc/Common/DoccommentTefroCommon.xml" path="//ProgrammingElement[@name='MethodComment']/MethodListTypeConverter" />
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType) { return m_ConvertTo(context, culture, value, destinationType); }
    }
}
