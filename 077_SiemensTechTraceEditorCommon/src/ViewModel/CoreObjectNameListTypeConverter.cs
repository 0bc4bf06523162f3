/*
 * Shows core objects by name in a property grid, with the pick list coming from a supplied
 * provider through the StandardValuesTypeConverter base. ConvertTo turns an ICoreObject into the
 * Name from its ICoreAttributes attribute set, and hands every other value or target type to the
 * base string converter.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common.ViewModel;

namespace Siemens.TechTrace.Editor.Common.ViewModel {
    internal class CoreObjectNameListTypeConverter : StandardValuesTypeConverter {
        private readonly IAttributeSetHelper m_AttributeSetHelper;

        public CoreObjectNameListTypeConverter(Func<TypeConverter.StandardValuesCollection> standardValueCollectionProvider)
            : base(standardValueCollectionProvider) {
            // The helper instance is taken once at construction and reused by every ConvertTo
            // call.
            m_AttributeSetHelper = AttributeSetHelper.Instance;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(string)) {
                ICoreObject element = value as ICoreObject;
                if (element != null) {
                    // A null value or one that is not an ICoreObject fails the cast here and falls
                    // through to the base conversion below.
                    return (String)m_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(element).Name;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
