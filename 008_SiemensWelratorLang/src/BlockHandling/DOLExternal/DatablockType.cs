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
        // Members the callers name that this copy lacked.
        ArrayDatablock = 65536,
        DataDB = 65537,
        Global = 65538,
        InconsistentType = 65539,
        InstanceDatablock = 65540,
        IsInstanceDB = 65541,
        IsInstanceDBofFBTemplate = 65542,
        SHARED = 65543,
        SHARED_ARRAY = 65544,
        Symbolic = 65545,
        Undefined = 65546,
        Unspecific = 65547,
        // Members the callers name that this copy lacked.
        None = 65548,
        // Members the callers name that this copy lacked.
        DB = 65549,
        GlobalComplex = 65550,
        IDB = 65551,
        ILADB = 65552,
        InstanceDB = 65553,
        InstanceLoadMemoryDB = 65554,
        LADB = 65555,
        NONE = None,
        NONE_PRESERVE = 65556,
        PovDB = 65557,
        SDB = 65558,
    }
}
