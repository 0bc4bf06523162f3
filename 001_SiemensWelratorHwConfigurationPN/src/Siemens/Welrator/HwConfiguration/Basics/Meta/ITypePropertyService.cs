namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>The values of the properties of the hardware configuration's object types (read as strings from the meta data).</summary>
    public interface ITypePropertyService
    {
        /// <summary>Converts the string value of a type property to T; false when it cannot.</summary>
        bool TryConvertPropertyStringValue<T>(string propertyValueString, out T propertyValue);

        /// <summary>The type property of the name of the config object type, converted to T; false where the type has none or it cannot be converted.</summary>
        bool TryGetProperty<T>(IConfigObjectTypeInfo typeInfo, string propertyName, out T propertyValue);
    }
}
