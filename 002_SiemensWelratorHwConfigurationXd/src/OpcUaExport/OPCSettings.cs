namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// The settings of an OPC UA export: PLC and CP names, the local server URI, and whether only configured tags are exported.
    /// </summary>
    internal class OPCSettings
    {
    }
}
