namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The data bags container host of the PLC languages (implemented by DataBagCommonHost).
    /// </summary>
    public interface IDataBagsContainerHost
    {
    }
}
