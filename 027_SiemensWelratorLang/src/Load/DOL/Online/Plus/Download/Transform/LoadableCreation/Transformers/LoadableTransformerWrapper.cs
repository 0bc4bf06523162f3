/*
 * Combines several transformers for one element type into one. IsResponsible is true if any inner
 * transformer is responsible, and Transform runs each responsible inner transformer in enumeration
 * order on the same builder and context, stopping at the first failure. The sequence is stored as
 * given and enumerated again on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class LoadableTransformerWrapper<TLoadableElement> : ILoadableTransformer<TLoadableElement>
    {
        private readonly IEnumerable<ILoadableTransformer<TLoadableElement>> m_Transformers;

        internal LoadableTransformerWrapper(IEnumerable<ILoadableTransformer<TLoadableElement>> transformers)
        {
            m_Transformers = transformers ?? throw new ArgumentNullException("transformers");
        }

        public bool IsResponsible(TLoadableElement loadableElement)
        {
            if (loadableElement == null)
                throw new ArgumentNullException("loadableElement");
            // Any stops at the first responsible transformer, so later ones are not asked.
            return m_Transformers.Any(transformer => transformer.IsResponsible(loadableElement));
        }

        public IDataAccessResult Transform(TLoadableElement loadableElement, ILoadableBuilder builder, ILoadableTransformatorContext context)
        {
            if (loadableElement == null)
                throw new ArgumentNullException("loadableElement");
            if (builder == null)
                throw new ArgumentNullException("builder");
            if (context == null)
                throw new ArgumentNullException("context");
            IDataAccessResult result = null;
            // Responsibility is re-evaluated here rather than reused from IsResponsible.
            foreach (ILoadableTransformer<TLoadableElement> loadableTransformer in m_Transformers)
            {
                if (loadableTransformer.IsResponsible(loadableElement))
                {
                    result = loadableTransformer.Transform(loadableElement, builder, context);
                    // Example: inner A not responsible, B succeeds, C fails: C's failure is
                    // returned and transformers after C never run.
                    if (result.Failed)
                        return result;
                }
            }
            // If no inner transformer was responsible, result stays null and the call fails;
            // otherwise it is the last responsible transformer's success.
            return result ?? DataAccessResult.Failure();
        }
    }
}
