/*
 * Adds the ES source info entry for the OUView shape to a loadable and fills it. It asks the
 * RidService for that entry's rid, creates the entry on the builder, and passes the resulting
 * writer to the injected transformer with no ES object. It accepts every non-null description.
 */
using System;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class PlcContentInfoLoadableTransformer : ILoadableTransformer<ILoadableContentDescription>
    {
        private readonly ITransformer m_Transformer;

        public PlcContentInfoLoadableTransformer(ITransformer transformer)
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

            // The rid comes from the RidService and is narrowed to uint, as AddEsSourceInfo
            // expects.
            uint rid = (uint)context.RidService.GetEsInfoRid(Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.OUView);
            var asObjectWriter = builder.AddEsSourceInfo(rid);

            // No ES object is passed, so the transformer has only the writer and the context to
            // work with.
            return m_Transformer.EStoAS(null, asObjectWriter, context);
        }
    }
}
