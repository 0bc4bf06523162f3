namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The compile unit data bag host of the PLC languages (implemented or extended by CompileUnitDataBagHostBusinessLogic, IECPLCompileUnitDataBagManager).
    /// </summary>
    public interface ICompileUnitDataBagHost : IDataBags<Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnitDataBag>
    {
    }
}
