namespace Siemens.Welrator.Lang.Online.DomainModel
{
    /// <summary>
    /// The sw controller target, as its users call it.
    /// </summary>
    public interface ISwControllerTarget
    {
    }
}
