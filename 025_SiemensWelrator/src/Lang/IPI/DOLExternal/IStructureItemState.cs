namespace Siemens.Welrator.Lang.IPI.DOLExternal
{
    /// <summary>
    /// The structure item state, as its users call it.
    /// </summary>
    public interface IStructureItemState
    {
    }
}
