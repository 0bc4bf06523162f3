using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// Stored as a byte; the order of the values must stay as numbered.
    /// </summary>
    public enum XmlExportImportMode : byte
    {
        LegacyProject = 0,
        Library = 1,
        LibraryDearchive = 2,
        LibraryDearchiveWithOffsetsV13 = 3,
        Official = 4,
        IPI = 5,
        Project = 6,
        UnOfficial = 7,
        ClassicMigration = 8
    }
}
