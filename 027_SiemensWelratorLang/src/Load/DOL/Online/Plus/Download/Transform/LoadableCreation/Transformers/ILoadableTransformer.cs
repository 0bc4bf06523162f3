/*
 * A contravariant transformer that reports whether it handles an element, then writes that element
 * into a builder using a context.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal interface ILoadableTransformer<in TLoadableElement>
    {
        bool IsResponsible(TLoadableElement loadableElement);

        IDataAccessResult Transform(TLoadableElement loadableElement, ILoadableBuilder builder, ILoadableTransformatorContext context);
    }
}
