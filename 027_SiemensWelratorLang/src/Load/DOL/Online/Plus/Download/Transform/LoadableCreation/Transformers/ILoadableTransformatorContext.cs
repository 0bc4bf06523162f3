using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    /// <summary>
    /// The load context the loadable transformers work in (without OMS+), disposed with the transformator.
    /// </summary>
    internal interface ILoadableTransformatorContext : ILoadContextWithoutOms, System.IDisposable
    {
    }
}
