/*
 * Adds a program cycle OB entry for each block whose type is OB and subtype "OB.ProgramCycle",
 * keyed by the block's rid, and transforms the block's core object into the writer the builder
 * returns. It uses the same responsibility test as ProgramCycleLoadableTransformer but writes the
 * block itself rather than its handled event.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class ProgramCycleObLoadableTransformer : ILoadableTransformer<IIECPLObject>
    {
        private readonly ITransformer m_Transformer;

        public ProgramCycleObLoadableTransformer(ITransformer transformer)
        {
            m_Transformer = transformer ?? throw new ArgumentNullException("transformer");
        }

        public bool IsResponsible(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
                throw new ArgumentNullException("iecplObject");
            // Both conditions must hold; a block with another subtype is ignored.
            return iecplObject.Blocktype == BlockClass.OB && iecplObject.Subtype == "OB.ProgramCycle";
        }

        public IDataAccessResult Transform(IIECPLObject iecplObject, ILoadableBuilder builder, ILoadableTransformatorContext context)
        {
            if (iecplObject == null)
                throw new ArgumentNullException("iecplObject");
            if (builder == null)
                throw new ArgumentNullException("builder");
            if (context == null)
                throw new ArgumentNullException("context");
            // The block's RId is narrowed to uint, as AddProgramCycleOb expects.
            uint rid = (uint)iecplObject.RId;
            IASObjectSimpleWriter asObjectWriter = builder.AddProgramCycleOb(rid);
            // Unlike ProgramCycleLoadableTransformer, the block itself is the ES source here.
            return m_Transformer.EStoAS(iecplObject.CoreObject, asObjectWriter, context);
        }
    }
}
