using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// Property adapters of the attributes the object's type description (its XDD) declares: the value is the
    /// object's attribute, read only where the description makes it so.
    /// </summary>
    internal static class MDDUtility
    {
        /// <summary>An adapter of the attribute; null when the object has no such attribute.</summary>
        public static IPropertyAdapter GetXddPropertyAdapter(this IConfigBase configObject, string attributeName)
        {
            IAttributeProperties properties = configObject?.AttributeAccess.GetAttributeProperties(attributeName);
            if (properties == null)
            {
                return null;
            }
            return new ThinPropertyAdapter(configObject, configObject.CoreObject)
            {
                PropertyOwner = configObject,
                PropertyName = attributeName,
                PropertyType = properties.Type,
                TypeConverter = properties.Type == null ? null : TypeDescriptor.GetConverter(properties.Type),
                Browsable = true,
                ReadOnly = properties.IsReadOnly,
                GetHandler = info => configObject.AttributeAccess.GetGenericAttribute(attributeName, new AttributeAccessCode()),
                SetHandler = properties.IsReadOnly ? (SetPropertyCallback)null : (info, value) => configObject.AttributeAccess.SetGenericAttribute(attributeName, value)
            };
        }
    }
}
