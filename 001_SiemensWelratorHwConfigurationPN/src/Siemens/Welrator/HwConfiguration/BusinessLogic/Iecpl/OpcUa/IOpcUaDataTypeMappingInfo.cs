namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.OpcUa
{
    /// <summary>How an elementary data type maps to OPC UA: its built-in type and, where there is one, the controller's own data type node.</summary>
    public interface IOpcUaDataTypeMappingInfo
    {
        bool HasMappedWelratorDataType { get; }

        uint BuiltInDataType { get; }

        string Description { get; }

        uint WelratorDataType { get; }
    }
}
