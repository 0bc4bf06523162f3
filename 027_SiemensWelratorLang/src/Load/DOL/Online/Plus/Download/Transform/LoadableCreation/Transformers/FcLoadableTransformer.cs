/*
 * Handles functions. IsResponsible matches an IIECPLObject only when its block type is FUNCTION.
 * Transform asks the builder for an FC writer keyed by the object's RId as a uint, and the
 * injected ITransformer fills it from the object's core object. Transform does not recheck the
 * block type, so a caller that skips IsResponsible would add an FC entry for any object.
 */
using System;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class FcLoadableTransformer : ILoadableTransformer<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject>
    {
        private readonly ITransformer m_Transformer;

        public FcLoadableTransformer(ITransformer transformer)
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
            // A null object throws instead of returning false, so callers must filter out nulls
            // before asking.
            return iecplObject.Blocktype == BlockClass.FUNCTION;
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
            uint rid = (uint)iecplObject.RId;
            IASObjectSimpleWriter writer = builder.AddFc(rid);
            // The EStoAS result is returned as is, and any error it reports is left for the caller
            // to handle.
            return m_Transformer.EStoAS(((IBusinessLogicObject)iecplObject).CoreObject, writer, context);
        }
    }
}
