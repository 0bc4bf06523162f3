namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A system data type (SDT) block, the system's counterpart of the user data type (IUserDataType).
    /// </summary>
    public interface ISystemDataType : IIECPLObject
    {
    }
}
