namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The compile unit data bag host of the PLC languages (implemented by CompileUnitDataBagHostBusinessLogic, IECPLCompileUnitDataBagManager).
    /// </summary>
    public interface ICompileUnitDataBagHost
    {

    }
}
