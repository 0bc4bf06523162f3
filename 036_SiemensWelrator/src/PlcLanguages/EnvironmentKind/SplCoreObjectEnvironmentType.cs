using System;

namespace Siemens.Welrator.PlcLanguages.EnvironmentKind
{
    /// <summary>
    /// Flags enum: an environment combines bits, such as a storage kind and a library kind, for
    /// example Online | Project = 0x12.
    /// </summary>
    [Flags]
    public enum SPLCoreObjectEnvironmentType
    {
        None = 0,

        Offline = 0x00000001,

        Online = 0x00000002,

        CardReader = 0x00000004,

        LifeList = 0x00000008,

        Project = 0x00000010,

        Library = 0x00000020,

        MemoryCard = 0x00000040,

        MemoryCardFile = 0x00000080,

        SDCard = 0x00000100,

        MicroMemoryCard = 0x00000200,

        StandardBlock = 0x00000400,

        InstanceOfUserLibraryType = 0x00000800,

        InstanceOfSystemLibraryType = 0x00001000,

        ProjectLibrary = 0x00002000,

        GlobalLibrary = 0x00004000,

        SystemLibrary = 0x00008000,

        UserLibraryType = 0x00010000,

        MasterCopy = 0x00020000,

        SystemLibraryType = 0x00040000,
        // Members the PLC languages name that this copy lacked (values follow the last one; the hardware-software unit,
        // which the namespace handler tests as a flag, has a bit of its own above the highest).
        All = 262145,
        HardwareSoftwareUmac = 0x2000000,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        TypeGlobalLib = 524288,
        TypeUserLib = 1048576,
        TypeEditor_UserLib = 1 << 21,
        TypeEditor_GlobalLib = 1 << 22,
        MasterCopy_UserLib = 1 << 23,
        MasterCopy_GlobalLib = 1 << 24,
    }
}
