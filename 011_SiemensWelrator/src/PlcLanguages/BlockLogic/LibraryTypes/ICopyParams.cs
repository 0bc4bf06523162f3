namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The copy params of the PLC languages (named by ByCopyInstanceLogicObject, UserDataTypeInstanceLogicObject).
    /// </summary>
    public interface ICopyParams
    {
    }
}
