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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Udt = 65536,
        FB_Template = 65537,
        SysDT = 65538,
        Global_FC = 65539,
        Global_FB = 65540,
        Instance = 65541,
        InstanceOfTypeInUDT = 65542,
        InstanceOfTypeInTypeObject = 65543,
        InstanceOfTypeInFBT = 65544,
        GlobalFb = 65545,
        GlobalSfb = 65546,
        GlobalIFb = 65547,
        InstanceDb = 65548,
        InstanceSfb = 65549,
        InstanceSfc = 65550,
        None = 65551,
        ArrayDb = 65552,
        GlobalDb = 65553,
    }
}
