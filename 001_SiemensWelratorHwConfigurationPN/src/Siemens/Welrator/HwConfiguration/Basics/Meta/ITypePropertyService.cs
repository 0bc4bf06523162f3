namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>The values of the properties of the hardware configuration's object types (read as strings from the meta data).</summary>
    public interface ITypePropertyService
    {
        /// <summary>Converts the string value of a type property to T; false when it cannot.</summary>
        bool TryConvertPropertyStringValue<T>(string propertyValueString, out T propertyValue);
    }
}
