// Stands in for the host framework's Siemens.Automation.CommonServices.PropertyDescription.CommonServicesPropertyDescriptionTypes.
namespace Siemens.Automation.CommonServices.PropertyDescription
{
    /// <summary>Names of the properties the common services describe for every object.</summary>
    public static class CommonServicesPropertyDescriptionTypes
    {
        public const string NAMESPACE = "Namespace";
        public const string PROPERTY_CREATIONTIME = "CreationTime";
        public const string PROPERTY_DISPLAY_READ_ONLY = "DisplayReadOnly";
        public const string PROPERTY_EXTRAICON = "ExtraIcon";
        public const string PROPERTY_FULLNAME = "FullName";
        public const string PROPERTY_IS_BLOCK_UNSUPPORTED = "IsBlockUnsupported";
        public const string PROPERTY_ISBLOCK_UNSUPPORTED_REASON = "IsBlockUnsupportedReason";
    }
}
