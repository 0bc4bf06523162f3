using System;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Represents block target environments.
    /// </summary>
    [PublicUse]
    public enum TargetEnvironment : byte
    {
        /// <summary>
        /// Offline Project.
        /// </summary>
        OfflineProject,

        /// <summary>
        /// Type Library.
        /// </summary>
        TypeLibrary,

        /// <summary>
        /// Master Copy.
        /// </summary>
        MasterCopy,

        /// <summary>
        /// PlcLib Element in Offline Project.
        /// </summary>
        PlcLibraryOfflineProject,

        /// <summary>
        /// Plc Library.
        /// </summary>
        PlcLibrary,

        /// <summary>
        /// Online Project.
        /// </summary>
        OnlineProject,

        /// <summary>
        /// Life List.
        /// </summary>
        LifeList,

        /// <summary>
        /// Card Reader.
        /// </summary>
        CardReader,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ATS = 8,
        AllowedAfterAnalyze = 9,
        Base = 10,
        // The offline environments the target info container gives (it counts every value from OnlineProject on as
        // online): a project's development is the offline project, a library type version's the type library, a
        // library master copy's the master copy (the other copy of the instance DB time stamp repair names it Master).
        Development = OfflineProject,
        DevicePLCSim = 12,
        Extended = 13,
        File = 14,
        Folder = 15,
        LibType = 16,
        Library = 17,
        LibraryType = 18,
        LibraryUserType = 19,
        MC7plus = 20,
        Master = MasterCopy,
        Neptune = 22,
        Online = 23,
        OnlineProxy = 24,
        OrdinaryPLC = 25,
        PMC = 26,
        ProjectExport = 27,
        Rx = 28,
        S7 = 29,
        S7300 = 30,
        S7400 = 31,
        S7Library = 32,
        S7_1200 = 33,
        S7_1500 = 34,
        S7_1500D = 35,
        S7_1500H = 36,
        SIM_Opn = 37,
        SIM_Sim = 38,
        Simulation = 39,
        StandaloneLibraryEnvironment = 40,
        Symbolic = 41,
        SystemLibrary = 42,
        TIA12 = 43,
        TechLibrary = 44,
        Technology = 45,
        TechnologyPackage = 46,
        Unknown = 47,
        UserLibrary = 48,
        // The newest PLC environment: an online target compares its environment with it (>=).
        Smart200 = 49,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        DirectOnline = 50,
        IXSALOR = 51,
        MC = 52,
        // The target initialization adds program information, OB 1 and load types to offline (project) targets only.
        Offline = OfflineProject,
        NA = 54,
        OfflineLibrary = TypeLibrary,
        LibraryMasterCopy = MasterCopy,
        OnlineScratchPad = 57,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        GARNOVIO_ONLY = 58,
        GarnovioFull = 59,
        Project = 60,
        LocalB = 61,
        RemoteB = 62,
        // The engineering environments the FLD diagrams' text export (020) allows (values after the highest).
        TIA = 63,
        CROSSTOOLS = 64,
        // The environments the safety program (073) names for S7-1200 and S7-1500 controllers (values after the highest).
        S71200Plc = 65,
        S71500Plc = 66,
    }
}
