namespace Siemens.Welrator.Lang.Infrastructure.DOLComponent
{
    /// <summary>
    /// The array bounds, as its users call it.
    /// </summary>
    public interface IArrayBounds
    {
    }
}
