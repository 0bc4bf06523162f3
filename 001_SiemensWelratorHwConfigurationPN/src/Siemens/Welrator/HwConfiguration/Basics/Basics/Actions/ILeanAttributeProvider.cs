namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// Gives attribute values of lean objects (objects of the model that are not loaded as a whole) that a
    /// component works out itself; false where it has no value for the attribute.
    /// </summary>
    public interface ILeanAttributeProvider
    {
        bool TryGetAttribute<T>(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, T defaultValue, out T value);

        bool TryGetArrayAttribute<T>(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, IArrayAccess<T> defaultValue, out IArrayAccess<T> arrayValue);

        bool TryGetGenericAttribute(ILeanProviderContext context, ILeanConfigObject leanConfigObject, string attributeName, AttributeAccessCode accessCode, object defaultValue, out object value);
    }
}
