namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// The structure target, as its users call it.
    /// </summary>
    public interface IStructureTarget
    {
    }
}
