using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService
{
    /// <summary>
    /// Tells whether the persistent make model of a software target has been set up.
    /// </summary>
    public interface IPersistentMakeModelInfoProvider
    {
        bool IsModelInitialized(ISwTargetId target);
    }
}
