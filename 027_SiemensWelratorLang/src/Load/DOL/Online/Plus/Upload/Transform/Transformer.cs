/*
 * Chains AS-to-ES transformations: a transformer first runs its parent's AStoES and returns at the
 * first failed error, then applies its own TransformAStoES step, so a chain runs from the topmost
 * parent down to this one.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    using Error = Automation.OMSPlus.Managed.Error;

    internal class Transformer<TParentTransformer> : ITransformer where TParentTransformer:ITransformer
    {
        /// <summary>
        /// Stays default until set, and while it is null AStoES runs only this transformer's own
        /// step.
        /// </summary>
        internal TParentTransformer Parent { get; set; }

        public Transformer()
        {
            Parent = default(TParentTransformer);
        }

        /// <summary>
        /// AS -> ES
        /// </summary>
        /// <returns>An error in case of a failure or a success otherwise.</returns>
        public virtual Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer,
            IPlusTransformatorPrivate transformator)
        {
            Error error;
            if (Parent != null)
            {
                error = Parent.AStoES(splAsObject, esInitializer, transformator);
                if (error.Failed)
                {
                    return error;
                }
            }

            error = TransformAStoES(splAsObject, esInitializer, transformator);
            return error;
        }

        internal virtual Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer,
            IPlusTransformatorPrivate plusTransformatorPrivate)
        {
            // The base step does nothing and returns default(Error); derived transformers override
            // it to do their part of the work.
            return default(Error);
        }
    }
}
