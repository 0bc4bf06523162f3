namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// The versions of the interface schema: the number ends the namespace (".../Interface/v3").
    /// </summary>
    public enum SchemaVersion : ushort
    {
        V1 = 1,
        V2 = 2,
        V3 = 3
    }
}
