/*
 * Lists export and import modes as consecutive byte values from 0 to 23. They are separate
 * choices, not bits to combine, and IXmlExportImport.CanBeExported takes one of them.
 */
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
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
        ClassicMigration = 8,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AldeDor = 9,
        All4Compile = 10,
        Compiler = 11,
        Detailed = 12,
        Full = 13,
        HmiCrossRef = 14,
        KeepTypes = 15,
        Legacy = 16,
        Legacy13 = 17,
        LibraryCreation = 18,
        /// <summary>
        /// None is 19, not 0, so default(XmlExportImportMode) and an unset field read as
        /// LegacyProject. A comparison with None does not catch an uninitialised value.
        /// </summary>
        None = 19,
        OfficialXML = 20,
        SimpleExport = 21,
        Template = 22,
        WelratorIPI = 23,
    }
}
