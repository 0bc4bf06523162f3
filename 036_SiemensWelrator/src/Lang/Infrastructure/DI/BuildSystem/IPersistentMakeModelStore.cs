using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    /// <summary>
    /// Keeps the make model of each software target and tells whether one was stored yet.
    /// </summary>
    public interface IPersistentMakeModelStore
    {
        IPersistentMakeModel GetModel(ISwTargetId target);

        bool IsModelInitialized(ISwTargetId target);
    }
}
