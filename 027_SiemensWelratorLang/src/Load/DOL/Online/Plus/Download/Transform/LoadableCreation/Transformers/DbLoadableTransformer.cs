/*
 * Handles data blocks. IsResponsible accepts an IIECPLObject whose block type is DATA_BLOCK,
 * unless its core object is a TechnologicalDataBlockData. Transform registers a DB entry under the
 * object's RId with the builder. The injected ITransformer then writes the core object into the
 * writer that entry returns. Transform does not check the block type itself, so it relies on
 * IsResponsible having been asked first.
 */
using System;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class DbLoadableTransformer : ILoadableTransformer<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject>
    {
        private readonly ITransformer m_Transformer;

        public DbLoadableTransformer(ITransformer transformer)
        {
            if (transformer == null)
            {
                throw new ArgumentNullException("transformer");
            }
            m_Transformer = transformer;
        }

        public bool IsResponsible(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }
            // The cast to IBusinessLogicObject throws InvalidCastException if the object does not
            // implement it. The type check excludes technological data blocks, which would
            // otherwise be accepted on block type alone.
            return iecplObject.Blocktype == BlockClass.DATA_BLOCK && !((IBusinessLogicObject)iecplObject).CoreObject.IsTypeOf(typeof(TechnologicalDataBlockData));
        }

        public IDataAccessResult Transform(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject, ILoadableBuilder builder, ILoadableTransformatorContext context)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // The RId is converted to uint for AddDb. EStoAS fills the writer that AddDb returns,
            // and its result goes straight back to the caller.
            uint rid = (uint)iecplObject.RId;
            IASObjectSimpleWriter writer = builder.AddDb(rid);
            return m_Transformer.EStoAS(((IBusinessLogicObject)iecplObject).CoreObject, writer, context);
        }
    }
}
