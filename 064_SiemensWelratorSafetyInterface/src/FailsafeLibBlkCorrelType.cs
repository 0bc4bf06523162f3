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
        ActParam
    };
}
