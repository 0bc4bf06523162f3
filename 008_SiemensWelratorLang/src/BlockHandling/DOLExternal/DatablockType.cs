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
        // Names the block logic gives.
        Shared = SharedDB,
        GlobalDB = SharedDB,
        Instance = IDBofFB,
        InstanceOfFB = IDBofFB,
        InstanceOfUDT = IDBofSDT,
        BlockDB_Instance = IDBofFB,
        BlockSDB_Pointer_32 = 65541,
        BlockUDT = 65542,
        Classic = 65543,
        BlockSDT_Pointer_32 = 65544,
        This = 65545,
        BlockUDT_Pointer_32 = 65546,
        BlockSDT_Pointer_48 = 65547,
        Strukt = 65548,
        InstanceDBWithOpenType = 65549,
        GlobalWriteProtected = 65550,
        ElectricalDatasheetTA = 65551,
        GlobalTemp = 65552,
        FAILSAFE = 65553,
        FAILSAFE_DB = 65554,
        BrivobexFunction = 65555,
        BrivobexFunctionBlock = 65556,
        ParamDB = 65557,
        Sdt = 65558,
        // Names the STL syntax check and parser give.
        STD = SharedDB,
        UserGlobalDB = SharedDB,
        UserInstanceDB = IDBofFB,
        SystemInstanceDB = IDBofSFB,
        UserDataTypeDB = DBOfType,
        INSTANCE = IDBofFB,
        UNDEF = Undef,
        MULTI_DB = 65559,
        HEAP = 65560,
        MULTI_INSTANCE = 65561,
        InternalTechnologicalDB = 65562,
        ARRAY_DB = ArrayDB,
        SystemDataTypeDB = 65563,
    }
}
