/*
 * Declares a collector that builds a user data type data provider from one object.
 */
namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    public interface IUserDataTypeDataCollector
    {
        IUserDataTypeDataProvider Collect(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject UserDataType);
    }
}
