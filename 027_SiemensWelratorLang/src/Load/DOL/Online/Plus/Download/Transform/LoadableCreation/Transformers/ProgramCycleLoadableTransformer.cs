/*
 * Adds a program cycle entry for each program cycle OB and fills it from the event that block
 * handles. It locates the first object linked through HandledEvent, takes that event's rid from
 * the RidService, registers it on the builder together with the block's own rid, and transforms
 * the event, not the block, into the returned writer. A block without a linked event fails before
 * anything is added.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.IxsaLor;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers
{
    internal class ProgramCycleLoadableTransformer : ILoadableTransformer<IIECPLObject>
    {
        private readonly ITransformer m_Transformer;

        public ProgramCycleLoadableTransformer(ITransformer transformer)
        {
            m_Transformer = transformer ?? throw new ArgumentNullException("transformer");
        }

        public bool IsResponsible(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
                throw new ArgumentNullException("iecplObject");
            // Same test as ProgramCycleObLoadableTransformer, so if both sit in one
            // LoadableTransformerWrapper, both run for every program cycle OB.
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
            ICoreObject eventOb = TryGetEvent(iecplObject.CoreObject);
            // Failing here leaves the builder untouched, since AddProgramCycle has not been called
            // yet.
            if (eventOb == null)
                return DataAccessResult.Failure();
            uint eventRid = (uint)context.RidService.GetEventRid(eventOb);
            // The array always holds exactly one rid, the block's own.
            uint[] rids = new uint[] { (uint)iecplObject.RId };
            IASObjectSimpleWriter asObjectWriter = builder.AddProgramCycle(eventRid, rids);
            // The event object, not the block, is the ES source for this entry.
            return m_Transformer.EStoAS(eventOb, asObjectWriter, context);
        }

        /// <summary>
        /// Returns the first readable object linked through HandledEvent, or null when the
        /// collection is null, empty or has a null first element; any further linked objects are
        /// ignored.
        /// </summary>
        private ICoreObject TryGetEvent(ICoreObject block)
        {
            using (ICoreObjectCollection coreObjectCollection = block.GetLinkedObjects(ControllerEventHandlerData.HandledEvent, GetLinkedObjectsFlags.GetReadable))
            {
                if (coreObjectCollection == null || coreObjectCollection.Count == 0 || coreObjectCollection[0] == null)
                    return null;
                return coreObjectCollection[0];
            }
        }
    }
}
