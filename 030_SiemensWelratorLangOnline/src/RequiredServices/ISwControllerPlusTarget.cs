namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// The sw controller plus target, as its users call it.
    /// </summary>
    public interface ISwControllerPlusTarget : Siemens.Welrator.Lang.Online.DomainModel.ISwControllerTarget
    {
    }
}
