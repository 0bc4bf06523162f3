namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.OpcUa
{
    /// <summary>Maps the elementary data types of the PLC languages to OPC UA.</summary>
    public interface IOpcUaElementaryDataTypeMappingService
    {
        /// <summary>The mapping of the data type of the name.</summary>
        IOpcUaDataTypeMappingInfo GetMappingInfo(string fenroViaypeName);
    }
}
