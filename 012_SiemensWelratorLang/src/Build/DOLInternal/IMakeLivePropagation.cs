namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    /// <summary>
    /// The make live propagation, as its users call it.
    /// </summary>
    public interface IMakeLivePropagation
    {
    }
}
