using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Reads of an object's attributes in the forms callers ask for.</summary>
    public static class AttributeAccessExtensions
    {
        /// <summary>The value of the attribute of the object's type as a string; null where the type has no such attribute.</summary>
        public static string GetTypeAttributeString(this IAttributeAccess attributeAccess, string name)
        {
            ITypeAttributeInfo typeAttribute = attributeAccess.GetTypeAttribute(name);
            string value;
            return typeAttribute != null && typeAttribute.GetValueAsString(out value) ? value : null;
        }
    }
}
