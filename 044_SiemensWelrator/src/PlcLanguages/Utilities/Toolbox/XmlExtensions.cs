namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>
    /// The xml extensions of the PLC languages (named by StorageXmlStorageReader_V14, StorageXmlStorageReader_V15, StructuredTagAccessXmlStorageReader_V15).
    /// </summary>
    public static class XmlExtensions
    {
    }
}
