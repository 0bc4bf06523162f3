namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter
{
    /// <summary>
    /// The official exporter base, as its users build and read it.
    /// </summary>
    public class OfficialExporterBase
    {
    }
}
