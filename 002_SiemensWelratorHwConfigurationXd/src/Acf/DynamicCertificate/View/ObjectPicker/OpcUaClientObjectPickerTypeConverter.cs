/*
 * Turns a picked row into display text of the form "folder name [group id]", building on the
 * certificate picker converter with an empty base argument. Only conversion of an IBrowsable to
 * string is handled, and every other request returns null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateObjectPicker;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.ObjectPicker
{
    internal class OpcUaClientObjectPickerTypeConverter : CertificateObjectPickerTypeConverter
    {
        public OpcUaClientObjectPickerTypeConverter() : base(string.Empty)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            IBrowsable browsable;
            if (typeof(string) != destinationType || !(value is IBrowsable))
            {
                return null;
            }
            else
            {
                browsable = (IBrowsable)value;
            }

            // The row is dropped when a PE context has no property adapter. Outside a PE context
            // it is also dropped when the context is null, has no descriptor, or has a descriptor
            // whose type isn't IBrowsable.
            if (context is PETypeDescriptorContext
                ? ((PETypeDescriptorContext)context).PropertyAdapter == null
                : context == null || context.PropertyDescriptor == null || context.PropertyDescriptor.PropertyType.FullName != "Siemens.Automation.Basics.Browsing.IBrowsable")
            {
                browsable = null;
            }

            // Values come from the row's IPropertyContainer service. A row with folder name
            // "Line1" and group id 3 yields "Line1 [3]".
            IServiceProvider serviceProvider = browsable as IServiceProvider;
            if (serviceProvider != null)
            {
                IPropertyContainer container = serviceProvider.GetService(typeof (IPropertyContainer)) as IPropertyContainer;
                if (container != null && container["DynamicConfigurationGroupId"] != null)
                {
                    return container["DynamicConfigurationGroupFolderName"].PropertyValue + " [" + container["DynamicConfigurationGroupId"].PropertyValue + "]";
                }
            }

            return null;
        }
    }
}
