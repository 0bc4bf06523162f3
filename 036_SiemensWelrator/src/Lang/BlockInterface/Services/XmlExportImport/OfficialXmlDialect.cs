namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// Power-of-two values, so dialects can be tested as bits.
    /// </summary>
    public enum OfficialXmlDialect
    {
        None = 0,
        Default = 1,
        IPI = 2,
        Project = 4,
        ODK = 8,
        ClassicMigration = 16
    }
}
