namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// A user of the OPC UA server: name, password (as stored) and whether it comes from the user
    /// management of the project.
    /// </summary>
    internal interface IUser
    {
        string Name { get; set; }

        byte[] Password { get; set; }

        bool IsUmacUser { get; set; }
    }
}
