namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The data bags container host of the PLC languages (implemented by DataBagCommonHost): the host's data
    /// bags, seen without their own type.
    /// </summary>
    public interface IDataBagsContainerHost : IDataBags<IExtensionDataBag>
    {
    }
}
