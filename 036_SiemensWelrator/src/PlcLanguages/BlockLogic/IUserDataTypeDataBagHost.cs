namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The user data type data bag host of the PLC languages (implemented or extended by IECPLUdtDatabagManager, UserDataTypeDataBagHost).
    /// </summary>
    public interface IUserDataTypeDataBagHost : Siemens.Welrator.PlcLanguages.DataModelExtension.IDataBags<IUserDataTypeDataBag>
    {
    }
}
