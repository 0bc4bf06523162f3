namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The class blocks' data bag host (a class block hands it out as a service).
    /// </summary>
    public interface IClassBlockDataBagHost
    {
    }
}
