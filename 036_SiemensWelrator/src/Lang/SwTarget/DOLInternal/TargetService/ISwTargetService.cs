namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService
{
    /// <summary>
    /// The sw target service, as its users call it.
    /// </summary>
    public interface ISwTargetService
    {
    }
}
