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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Udt = 65541,
        FB_Template = 65542,
        SysDT = 65543,
        Global_FC = 65544,
        Global_FB = 65545,
        Instance = 65546,
        InstanceOfTypeInUDT = 65547,
        InstanceOfTypeInTypeObject = 65548,
        InstanceOfTypeInFBT = 65549,
        GlobalFb = 65550,
        GlobalSfb = 65551,
        GlobalIFb = 65552,
        InstanceDb = 65553,
        InstanceSfb = 65554,
        InstanceSfc = 65555,
        None = 65556,
        ArrayDb = 65557,
        GlobalDb = 65558,
    }
}
