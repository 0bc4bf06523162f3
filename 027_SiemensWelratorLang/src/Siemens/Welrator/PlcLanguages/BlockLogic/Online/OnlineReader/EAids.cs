namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader
{
    /// <summary>
    /// Attribute ids of the controller's objects the online block access reads. The PLC program folder's change
    /// counter (2479) is the one the tag table upload reads from the program folder as its program change counter and
    /// the online target subscribes to as "SPL_PlcProgram_ChangeCounter". The block attributes the access also names
    /// (ONLINE_AvtvFlgs, whether the block's attributes were read into the proxy, and ME_BOTHATCOMP_ChngStat, the
    /// block's change state) are the stand-in controller's values (no file gives the device's): ids no other attribute
    /// or object of the stand-in and the loader holds.
    /// </summary>
    internal enum EAids : uint
    {
        OP_EVENTCNT = 2479u,
        ONLINE_AvtvFlgs = 9117u,
        ME_BOTHATCOMP_ChngStat = 9118u,
    }
}
