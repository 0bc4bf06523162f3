namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

    /// <summary>
    /// Creates the persistent make model of a software target (the model the make keeps with the project).
    /// </summary>
    public interface IPersistentMakeModelFactory
    {
        IPersistentMakeModel CreateModel(ISwTargetId target);
    }
}
