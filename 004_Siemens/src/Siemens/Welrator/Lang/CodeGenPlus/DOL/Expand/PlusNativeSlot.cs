namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// The native slots of an instance's DBANY that the copy-in of an instance parameter writes
    /// (MOVE_MIX target numbers, as PlusExpand.20 names them).
    /// </summary>
    public enum PlusNativeSlot : uint
    {
        InstanceBlockValid = 0,
        InstanceIsExtern = 1,
        InstanceBlockNumber = 2,
    }
}
