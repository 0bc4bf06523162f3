/*
 * Adds the PLC program change entry to a loadable and fills it. Unlike the ES source info
 * transformers, it uses a fixed rid instead of asking the RidService, then hands the writer
 * returned by the builder to the injected transformer with no ES object. It accepts every non-null
 * description.
 */
using System;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class PlcProgramChangeLoadableTransformer : ILoadableTransformer<ILoadableContentDescription>
    {
        private readonly ITransformer m_Transformer;

        public PlcProgramChangeLoadableTransformer(ITransformer transformer)
        {
            m_Transformer = transformer ?? throw new ArgumentNullException("transformer");
        }

        public bool IsResponsible(ILoadableContentDescription description)
        {
            if (description == null)
                throw new ArgumentNullException("description");
            // Always true for a non-null description, so a wrapper holding this transformer always
            // runs it.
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
            // Fixed value, not derived from the description or context.
            const uint rid = 56U;
            var asObjectWriter = builder.SetPlcProgramChange(rid);

            // Passing null as the ES object leaves the transformer to work from the writer and
            // context.
            return m_Transformer.EStoAS(null, asObjectWriter, context);
        }
    }
}
