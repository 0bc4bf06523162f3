namespace Siemens.Welrator.Lang.IPI.DOLExternal
{
    /// <summary>
    /// The structure item state provider, as its users call it.
    /// </summary>
    public interface IStructureItemStateProvider
    {
    }
}
