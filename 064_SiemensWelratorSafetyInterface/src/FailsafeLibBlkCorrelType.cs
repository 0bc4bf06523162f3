using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Type of information "FLIB_BLK.CORREL_DESC"
    /// </summary>
    public enum FailsafeLibBlkCorrelType
    {
        /// <summary>
        /// IDB blocknumber of call
        /// </summary>
        IdbNr,

        /// <summary>
        /// Blocknumber of called SFB/SFC
        /// </summary>
        BstNr,

        /// <summary>
        /// SYMBOLIC_NAME of symbol, if no symbol available then this string is empty
        /// </summary>
        ParName,

        /// <summary>
        /// Call number
        /// </summary>
        CallNr,

        /// <summary>
        /// The very own IDB in case of C=FC. Not of much use.
        /// </summary>
        OwnIdbNr,

        /// <summary>
        /// Coded IDB number if proxyIDB only except programming errors;
        /// For upper proxy call several times, informational only
        /// </summary>
        CodedIdbNr,

        /// <summary>
        /// Value to be set on a box input
        /// </summary>
        ActParam,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        FromAttrOfTarget = 7,
        FromCallId = 8,
        FromFixedValue = 9,
        FromOwnIdb = 10,
        IDB = 11,
        IsBlock = 12,
        IsBlockOfIdb = 13,
        IsK7Block = 14,
        Library = 15,
        OwnFailsafeBlock = 16,
    };
}
