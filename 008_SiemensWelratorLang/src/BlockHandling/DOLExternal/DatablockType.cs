using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.BlockHandling.DOLExternal
{
    /// <summary>
    /// Values are explicit codes rather than a sequence, so a new member needs its own unused code;
    /// zero means undefined.
    /// </summary>
    [PublicUse]
    public enum DatablockType
    {
        Undef = 0x0000,
        SharedDB = 0x0005,
        IDBofFB = 0x000A,  /* IDB of function block      */
        IDBofSFB = 0x000B,  /* IDB of system     "        */
        DBOfType = 0x000C,  /* DB of a user type          */
        IDBOfCB = 0x0040,  /* DB of a class block        */
        IDBofFBT = 0x0101,  /* IDB of a function block type  */
        IDBofSDT = 0x0102,  /* IDB of a user data type    */
        ArrayDB = 0x0103,  /* DB of ANY ARRAY OF STRUCT access*/
        Unknown = Undef,
        /// <summary>Any data block type (a filter that matches all).</summary>
        Any = 0xFFFF,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        GlobalDataBlock = 65536,
        InstanceDataBlock = 65537,
        NotTechnological = 65538,
        REPEAT_RETENTIVE_DB = 65539,
        UDT_INSTANCE_IDB = 65540,
        ArrayDatablock = 65541,
        DataDB = 65542,
        Global = 65543,
        InconsistentType = 65544,
        InstanceDatablock = 65545,
        IsInstanceDB = 65546,
        IsInstanceDBofFBTemplate = 65547,
        SHARED = 65548,
        SHARED_ARRAY = 65549,
        Symbolic = 65550,
        Undefined = 65551,
        Unspecific = 65552,
        None = 65553,
        DB = 65554,
        GlobalComplex = 65555,
        IDB = 65556,
        ILADB = 65557,
        InstanceDB = 65558,
        InstanceLoadMemoryDB = 65559,
        LADB = 65560,
        NONE = None,
        NONE_PRESERVE = 65561,
        PovDB = 65562,
        SDB = 65563,
        TechnologyObjectDBStoredInUDT = 65564,
        HighLevelIdentDatablock = 65565,
        DBFromUDT = 65566,
        MultiInstanceDB = 65567,
        FBDepDatablock = 65568,
        Array = 65569,
        Shared = SharedDB,
        GlobalDB = SharedDB,
        Instance = IDBofFB,
        InstanceOfFB = IDBofFB,
        InstanceOfUDT = IDBofSDT,
        BlockDB_Instance = IDBofFB,
        BlockSDB_Pointer_32 = 65570,
        BlockUDT = 65571,
        Classic = 65572,
        BlockSDT_Pointer_32 = 65573,
        This = 65574,
        BlockUDT_Pointer_32 = 65575,
        BlockSDT_Pointer_48 = 65576,
        Strukt = 65577,
        InstanceDBWithOpenType = 65578,
        GlobalWriteProtected = 65579,
        ElectricalDatasheetTA = 65580,
        GlobalTemp = 65581,
        FAILSAFE = 65582,
        FAILSAFE_DB = 65583,
        BrivobexFunction = 65584,
        BrivobexFunctionBlock = 65585,
        ParamDB = 65586,
        Sdt = 65587,
        STD = SharedDB,
        UserGlobalDB = SharedDB,
        UserInstanceDB = IDBofFB,
        SystemInstanceDB = IDBofSFB,
        UserDataTypeDB = DBOfType,
        INSTANCE = IDBofFB,
        UNDEF = Undef,
        MULTI_DB = 65588,
        HEAP = 65589,
        MULTI_INSTANCE = 65590,
        InternalTechnologicalDB = 65591,
        ARRAY_DB = ArrayDB,
        SystemDataTypeDB = 65592,
    }
}
