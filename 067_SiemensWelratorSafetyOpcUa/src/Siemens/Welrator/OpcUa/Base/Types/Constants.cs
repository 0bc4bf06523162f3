using OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// Values the OPC UA node model names: a variable whose value is not set (the provider generates such values, as the
    /// server's auto-value checks test for NotSet).
    /// </summary>
    public static class Constants
    {
        public const OpcUaVariableValueStatus ValueStatusVariableValueNotSet = OpcUaVariableValueStatus.NotSet;
    }
}
