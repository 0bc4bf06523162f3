namespace Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI
{
    /// <summary>
    /// The user management of a CPU's OPC UA server, as the property view changes it.
    /// </summary>
    public interface IOpcUaUserManagementFacade
    {
    }
}
