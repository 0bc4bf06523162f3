namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader
{
    /// <summary>
    /// Attribute ids of the controller's objects the online block access reads. The PLC program folder's change
    /// counter (2479) is the one the tag table upload reads from the program folder as its program change counter and
    /// the online target subscribes to as "SPL_PlcProgram_ChangeCounter". The block attributes the access also names
    /// (ONLINE_AvtvFlgs, ME_BOTHATCOMP_ChngStat) have no id in this tree.
    /// </summary>
    internal enum EAids : uint
    {
        OP_EVENTCNT = 2479u,
    }
}
