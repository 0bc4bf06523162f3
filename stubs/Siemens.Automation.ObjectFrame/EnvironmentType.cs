// Stands in for the host framework's Siemens.Automation.ObjectFrame class EnvironmentType, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public class EnvironmentType
    {
        /// <summary>A project's context.</summary>
        public static readonly EnvironmentType Project = new EnvironmentType();

        /// <summary>The context of a portable project being migrated.</summary>
        public static readonly EnvironmentType PortableMigration = new EnvironmentType();

        /// <summary>A temporary context (objects made for a moment, e.g. a clipboard's).</summary>
        public static readonly EnvironmentType TemporaryContext = new EnvironmentType();
        // Members the PLC languages name that this copy lacked.
        public static readonly EnvironmentType AddInStart = new EnvironmentType();
        public static readonly EnvironmentType Compile = new EnvironmentType();
        public static readonly EnvironmentType Concurrent = new EnvironmentType();
        public static readonly EnvironmentType ConfigurationFile = new EnvironmentType();
        public static readonly EnvironmentType Display = new EnvironmentType();
        public static readonly EnvironmentType EmbeddedSystemLibrary = new EnvironmentType();
        public static readonly EnvironmentType ExclusiveAccess = new EnvironmentType();
        public static readonly EnvironmentType FolderControllerDataType = new EnvironmentType();
        public static readonly EnvironmentType FolderSystemDb = new EnvironmentType();
        public static readonly EnvironmentType GlobalLib = new EnvironmentType();
        public static readonly EnvironmentType IDE = new EnvironmentType();
        public static readonly EnvironmentType ImportExport = new EnvironmentType();
        public static readonly EnvironmentType LIB = new EnvironmentType();
        public static readonly EnvironmentType Library = new EnvironmentType();
        public static readonly EnvironmentType NonIXRORIO7SiControl = new EnvironmentType();
        public static readonly EnvironmentType Online = new EnvironmentType();
        public static readonly EnvironmentType OnlineCopy = new EnvironmentType();
        public static readonly EnvironmentType OpennessApi = new EnvironmentType();
        public static readonly EnvironmentType OpennessApiReadOnly = new EnvironmentType();
        public static readonly EnvironmentType Opns = new EnvironmentType();
        public static readonly EnvironmentType PLC = new EnvironmentType();
        public static readonly EnvironmentType Plc = new EnvironmentType();
        public static readonly EnvironmentType PlcS5Compatible = new EnvironmentType();
        public static readonly EnvironmentType PlcUA = new EnvironmentType();
        public static readonly EnvironmentType Plus = new EnvironmentType();
        public static readonly EnvironmentType PredefinedLibrary = new EnvironmentType();
        public static readonly EnvironmentType ProjectLibrary = new EnvironmentType();
        public static readonly EnvironmentType S7400 = new EnvironmentType();
        public static readonly EnvironmentType S7Library = new EnvironmentType();
        public static readonly EnvironmentType SERVER = new EnvironmentType();
        public static readonly EnvironmentType SafetyLibrary = new EnvironmentType();
        public static readonly EnvironmentType SicLe = new EnvironmentType();
        public static readonly EnvironmentType SiemensLibrary = new EnvironmentType();
        public static readonly EnvironmentType Source = new EnvironmentType();
        public static readonly EnvironmentType Standard = new EnvironmentType();
        public static readonly EnvironmentType Storage = new EnvironmentType();
        public static readonly EnvironmentType SystemLibrary = new EnvironmentType();
        public static readonly EnvironmentType TIA = new EnvironmentType();
        public static readonly EnvironmentType TargetEnvironmentBuildSystemState = new EnvironmentType();
        public static readonly EnvironmentType TypeLibrary = new EnvironmentType();
        public static readonly EnvironmentType UnitEnvironment = new EnvironmentType();
        public static readonly EnvironmentType UserLibraryDocument = new EnvironmentType();
        public static readonly EnvironmentType Version = new EnvironmentType();
        public static readonly EnvironmentType Welrator = new EnvironmentType();
        public static readonly EnvironmentType WorkingContext = new EnvironmentType();
        public static readonly EnvironmentType XrefLibrary = new EnvironmentType();
        public static readonly EnvironmentType toolProgramEditorProject = new EnvironmentType();
        public static readonly EnvironmentType toolTaskCenterProject = new EnvironmentType();
        // Members the safety integration (073) names.
        public static readonly EnvironmentType SystemManager = new EnvironmentType();
        public static readonly EnvironmentType Testing = new EnvironmentType();
        public static readonly EnvironmentType Language = new EnvironmentType();
        public static readonly EnvironmentType ConfigPLD = new EnvironmentType();
        public static readonly EnvironmentType MasterCopy = new EnvironmentType();
        public static readonly EnvironmentType Synchronisation = new EnvironmentType();
        // The contexts 053's safety convert tells apart: an add-on's, and an add-on's under unit test.
        public static readonly EnvironmentType AddOn = new EnvironmentType();
        public static readonly EnvironmentType AddOnUnitTesting = new EnvironmentType();
    }
}
