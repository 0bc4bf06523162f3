using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Reads of an object's attributes in the forms callers ask for.</summary>
    public static class AttributeAccessExtensions
    {
        /// <summary>The object the link attribute refers to; <paramref name="defaultValue"/> where it refers to none.</summary>
        public static IConfigObject GetLinkAttributeAsConfigObject(this IAttributeAccess attributeAccess, string name, AttributeAccessCode accessCode, IConfigObject defaultValue)
        {
            object value = attributeAccess.GetGenericAttribute(name, accessCode, null);
            if (value is Siemens.Automation.ObjectFrame.ICoreObject coreObject)
            {
                return attributeAccess.HwcnBasicsFacade.GetConfigObject(coreObject) ?? defaultValue;
            }
            return (value as IConfigBase)?.ConfigObject ?? defaultValue;
        }

        /// <summary>The value of the attribute of the object's type as a string; null where the type has no such attribute.</summary>
        public static string GetTypeAttributeString(this IAttributeAccess attributeAccess, string name)
        {
            ITypeAttributeInfo typeAttribute = attributeAccess.GetTypeAttribute(name);
            string value;
            return typeAttribute != null && typeAttribute.GetValueAsString(out value) ? value : null;
        }
    }
}
