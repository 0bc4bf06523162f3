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
        // Names the block logic gives.
        Shared = SharedDB,
        GlobalDB = SharedDB,
        Instance = IDBofFB,
        InstanceOfFB = IDBofFB,
        InstanceOfUDT = IDBofSDT,
        BlockDB_Instance = IDBofFB,
        BlockSDB_Pointer_32 = 260,
        BlockUDT = 261,
        Classic = 262,
        BlockSDT_Pointer_32 = 263,
        This = 264,
        BlockUDT_Pointer_32 = 265,
        BlockSDT_Pointer_48 = 266,
        Strukt = 267,
        InstanceDBWithOpenType = 268,
        GlobalWriteProtected = 269,
        ElectricalDatasheetTA = 270,
        GlobalTemp = 271,
        FAILSAFE = 272,
        FAILSAFE_DB = 273,
        BrivobexFunction = 274,
        BrivobexFunctionBlock = 275,
        ParamDB = 276,
        Sdt = 277,
        // Names the STL syntax check and parser give.
        STD = SharedDB,
        UserGlobalDB = SharedDB,
        UserInstanceDB = IDBofFB,
        SystemInstanceDB = IDBofSFB,
        UserDataTypeDB = DBOfType,
        INSTANCE = IDBofFB,
        UNDEF = Undef,
        MULTI_DB = 272,
        HEAP = 273,
        MULTI_INSTANCE = 274,
        InternalTechnologicalDB = 275,
        ARRAY_DB = ArrayDB,
        SystemDataTypeDB = 276
    }
}
