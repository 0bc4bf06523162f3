namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    /// <summary>
    /// The loadable transformator context, as its users call it.
    /// </summary>
    public interface ILoadableTransformatorContext
    {
    }
}
