namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService
{
    /// <summary>
    /// The persistent make model info provider, as its users call it.
    /// </summary>
    public interface IPersistentMakeModelInfoProvider
    {
    }
}
