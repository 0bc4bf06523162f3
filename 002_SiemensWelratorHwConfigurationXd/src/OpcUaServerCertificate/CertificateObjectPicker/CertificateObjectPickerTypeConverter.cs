/*
 * Converts a certificate selection to display text for a property grid. The text is the string
 * value of one property, named at construction, read from the selected object's property
 * container. Only conversions involving string are advertised, and the standard values are
 * reported as exclusive.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateObjectPicker
{
    internal class CertificateObjectPickerTypeConverter : TypeConverter
    {
        #region Private Data
        private readonly string m_PropertyName;
        #endregion

        internal CertificateObjectPickerTypeConverter(string propertyName)
        {
            m_PropertyName = propertyName;
        }

        #region Public Methods
        /// <summary>
        /// Returning true marks the standard values as an exclusive list rather than suggestions
        /// alongside free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string && context is IPETypeDescriptorContext && (context as IPETypeDescriptorContext).PropertyAdapter != null) {
                (context as IPETypeDescriptorContext).PropertyAdapter.PropertyType.Equals(typeof(IBrowsable));
                return null;
            }
            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (typeof(string) != destinationType) {
                return false;
            }
            // Two kinds of context qualify: a PETypeDescriptorContext with an adapter attached, or
            // any context whose property descriptor's type has the full name of IBrowsable. The
            // names are compared as strings, so the Type objects need not be identical.
            var petypedescriptor = context as PETypeDescriptorContext;
            if (petypedescriptor != null && petypedescriptor.PropertyAdapter != null) {
                return true;
            }
            if (context != null && context.PropertyDescriptor != null && context.PropertyDescriptor.PropertyType.FullName == typeof(IBrowsable).FullName) {
                return true;
            }
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var lastbrowsableselection = value as IBrowsable;

            // Only a non-null IBrowsable converted to string gets past this point; every other
            // case yields null.
            if (typeof(string) != destinationType || lastbrowsableselection == null) {
                return null;
            }


            // The same context rules as in CanConvertTo apply here. A context that fails them
            // clears the selection, so the method ends by returning null.
            var petypedescriptor = context as PETypeDescriptorContext;
            if (petypedescriptor != null) {
                if (petypedescriptor.PropertyAdapter == null)
                    lastbrowsableselection = null;
            }
            else if (context == null || context.PropertyDescriptor == null ||
                     context.PropertyDescriptor.PropertyType.FullName != typeof(IBrowsable).FullName) {
                lastbrowsableselection = null;
            }

            var serviceProvider = lastbrowsableselection as IServiceProvider;
            if (serviceProvider != null) {
                var propertyContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                // For example, if the converter was built with "OpcCertificateApplicant" and the
                // selection's container holds that property with the value "CN=A", the text is
                // "CN=A". A value that is not a string gives null through the as cast. So does a
                // selection that is not an IServiceProvider or that has no container.
                if (propertyContainer != null && propertyContainer[m_PropertyName] != null) {
                    return propertyContainer[m_PropertyName].PropertyValue as string;
                }
            }
            return null;
        }
        #endregion
    }
}
