namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The extension data bag host services of the PLC languages (implemented by ExtensionDataBagHostServices).
    /// </summary>
    public interface IExtensionDataBagHostServices : System.IServiceProvider
    {
    }
}
