namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The user data type data bag of the PLC languages (implemented or extended by IECPLUdtDatabagManager, UserDataTypeDataBagBusinessLogic, UserDataTypeDataBagHost).
    /// </summary>
    public interface IUserDataTypeDataBag : Siemens.Welrator.PlcLanguages.DataModelExtension.IExtensionDataBag
    {
    }
}
