namespace Siemens.Welrator.Lang.Model.DataBags
{
    /// <summary>
    /// The class block data bag, as its users call it.
    /// </summary>
    public interface IClassBlockDataBag : Siemens.Welrator.PlcLanguages.DataModelExtension.IExtensionDataBag
    {
    }
}
