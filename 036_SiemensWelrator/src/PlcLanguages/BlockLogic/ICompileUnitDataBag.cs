namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The compile unit data bag of the PLC languages (implemented or extended by CompileUnitDataBagBusinessLogic, CompileUnitDataBagHostBusinessLogic, IECPLCompileUnitDataBagManager).
    /// </summary>
    public interface ICompileUnitDataBag : Siemens.Welrator.PlcLanguages.DataModelExtension.IExtensionDataBag
    {
    }
}
