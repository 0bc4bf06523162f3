namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// A row of the OPC UA user management grid.
    /// </summary>
    internal class UserBrowsable
    {
    }
}
