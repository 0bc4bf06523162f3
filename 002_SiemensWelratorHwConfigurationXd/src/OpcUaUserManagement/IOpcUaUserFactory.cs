namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces
{
    /// <summary>
    /// Creates the OPC UA users a user container holds.
    /// </summary>
    internal interface IOpcUaUserFactory
    {
        IOpcUaUser Create();
    }
}
