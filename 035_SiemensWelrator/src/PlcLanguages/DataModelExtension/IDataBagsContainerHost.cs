namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The data bags container host of the PLC languages (implemented by DataBagCommonHost): its bags of
    /// any client, which it lists and creates.
    /// </summary>
    public interface IDataBagsContainerHost : IDataBags<IExtensionDataBag>
    {
    }
}
