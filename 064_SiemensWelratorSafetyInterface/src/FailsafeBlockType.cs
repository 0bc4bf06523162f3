namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Failsafe block types
    /// </summary>
    public enum FailsafeBlockType
    {
        /// <summary>
        /// unknown block type
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// FDB (user safety F-data block)
        /// No instance data block or F-subroutine 
        /// IE: block that has to be counted by the "number of global DBs" option.
        /// </summary>
        GlobDb = 1,
        /// <summary>
        /// FB that is called by FB1
        /// </summary>
        Proxy = 2,
        /// <summary>
        /// FC that is called by FB1, for Fblock-programming there is no differentiation between upper and lower proxy
        /// </summary>
        Coded = 3,
        /// <summary>
        /// Instance data block of an Proxy (FB)
        /// </summary>
        ProxyIdb = 4,
        /// <summary>
        /// Instance data block of an Coded (FC)
        /// </summary>
        CodedIdb = 5,
        /// <summary>
        /// FC that is called by FS1 - there is no differentiation between items called from AG_SAFETY and OB32
        /// </summary>
        User = 6,
        /// <summary>
        /// Instance data block of an User (FC)
        /// </summary>
        UserIdb = 7,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Image = 8,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        ImageIdb = 9,
        /// <summary>
        /// FC that calls PLZ from AG_SAFETY - there is no differentiation between items called from AG_SAFETY and OB32
        /// </summary>
        Call = 10,
        /// <summary>
        /// FDB (ID 6906-StepSync v 2.1)
        /// </summary>
        RtgDb = 11,
        /// <summary>
        /// FB that is called by FB1 
        /// </summary>
        Driver = 12,
        /// <summary>
        /// Instance DB of Driver
        /// </summary>
        DriverIdb = 13,
        /// <summary>
        /// Coded FC that is called by OB35 or AG_SAFETY
        /// </summary>
        Ctrl1 = 14,
        /// <summary>
        /// Instance DB of Ctrl1
        /// </summary>
        Ctrl1Idb = 15,
        /// <summary>
        /// FC that is called by OB35 or AG_SAFETY
        /// </summary>
        Ctrl2 = 16,
        /// <summary>
        /// Instance DB of Ctrl2
        /// </summary>
        Ctrl2Idb = 17,
        /// <summary>
        /// Central F-data block
        /// </summary>
        UserDb = 18,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        UserDbCopy = 19,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CodedDb = 20,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Std = 21,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Send = 22,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Rcv = 23,
        /// <summary>
        /// RtgCom (ID 6906-StepSync v 2.1)
        /// </summary>
        RtgCom = 24,
        /// <summary>
        /// FDB (ID 6906-StepSync v 2.1)
        /// </summary>
        ComDb = 25,
        /// <summary>
        /// DB of FB CDV
        /// </summary>
        CdvDb = 26,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        IoDiag = 27,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        IoDiagIdb = 28,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        WarmRs = 29,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Wsprot = 30,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        EngineDb = 31,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlD = 32,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlDIdb = 33,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlRt = 34,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlRtIdb = 35,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlEtli = 36,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlEtliIdb = 37,

        /// <summary>
        /// Not in ID6906
        /// </summary>
        CommCoverSchema = 38,

        /// <summary>
        /// Not in ID6906
        /// </summary>
        CommCoverInstance = 39,

        /// <summary>
        /// Not in ID6906
        /// </summary>
        RtgCacheDb = 40,

        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlBaseIdIdb = 41
    }
}
