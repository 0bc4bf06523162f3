namespace Siemens.Welrator.Lang.ResourceHandling.DOLInternal
{
    /// <summary>
    /// The mlc mapper, as its users call it.
    /// </summary>
    public interface IMlcMapper
    {
    }
}
