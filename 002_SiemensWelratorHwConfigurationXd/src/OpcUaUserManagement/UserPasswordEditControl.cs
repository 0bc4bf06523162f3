namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// The control that edits an OPC UA user's password.
    /// </summary>
    internal class UserPasswordEditControl
    {
    }
}
