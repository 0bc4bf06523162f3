namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// The sw controller classic target, as its users call it.
    /// </summary>
    public interface ISwControllerClassicTarget : Siemens.Welrator.Lang.Online.DomainModel.ISwControllerTarget
    {
    }
}
