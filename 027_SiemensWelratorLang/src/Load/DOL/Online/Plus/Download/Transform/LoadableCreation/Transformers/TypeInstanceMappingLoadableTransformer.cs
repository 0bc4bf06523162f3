/*
 * Adds the ES source info entry for the type and instance mapping shape to a loadable and fills
 * it. It takes that entry's rid from the RidService, creates the entry on the builder, and runs
 * the injected transformer on the returned writer without an ES object. It accepts every non-null
 * description, and only code in this assembly can construct it.
 */
using System;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Online.Impl;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class TypeInstanceMappingLoadableTransformer : ILoadableTransformer<ILoadableContentDescription>
    {
        private readonly ITransformer m_Transformer;

        internal TypeInstanceMappingLoadableTransformer(ITransformer transformer)
        {
            m_Transformer = transformer ?? throw new ArgumentNullException("transformer");
        }

        public bool IsResponsible(ILoadableContentDescription description)
        {
            if (description == null)
                throw new ArgumentNullException("description");
            return true;
        }

        public IDataAccessResult Transform(ILoadableContentDescription description, ILoadableBuilder builder, ILoadableTransformatorContext context)
        {
            if (description == null)
                throw new ArgumentNullException("description");
            if (builder == null)
                throw new ArgumentNullException("builder");
            if (context == null)
                throw new ArgumentNullException("context");

            // Same flow as PlcContentInfoLoadableTransformer; only the shape requested from the
            // RidService differs.
            uint rid = (uint)context.RidService.GetEsInfoRid(Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypInstMapping);
            var asObjectWriter = builder.AddEsSourceInfo(rid);

            // The transformer receives no ES object, only the new writer and the context.
            return m_Transformer.EStoAS(null, asObjectWriter, context);
        }
    }
}
