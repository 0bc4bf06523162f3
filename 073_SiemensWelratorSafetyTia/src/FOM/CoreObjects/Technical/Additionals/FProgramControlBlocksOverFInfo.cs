/*
 * Keeps the F-program's control blocks as relations from the CPU model's failsafe info core and
 * routes every lookup and change through IControlModelLinker. Each getter looks up the block on
 * one dedicated relation and returns null when none is linked. Each setter first clears the
 * block's links on the matching inverse relation and then overwrites the forward link. Removal
 * deletes only the forward link. The system info DB is linked through its underlying F-block, not
 * through the wrapper object.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FProgramControlBlocksOverFInfo : FProgramControlBlocksBase
    {
        /// <summary>
        /// The failsafe info core is read from this model on every call, so links follow whatever
        /// core the model holds at that moment.
        /// </summary>
        private readonly IFCpuModel m_FCpuModel;
        private readonly IControlModelLinker m_ControlModelLinker;

        public FProgramControlBlocksOverFInfo(IFCpuModel fCpuModel, IControlModelLinker controlModelLinker)
            : base()
        {
            // Only the linker is null-checked. A null CPU model fails later, on first use.
            if (controlModelLinker == null)
            {
                throw new System.ArgumentNullException("controlModelLinker");
            }
            m_FCpuModel = fCpuModel;
            m_ControlModelLinker = controlModelLinker;
        }

        protected override IFFunctionBlock TryGetControl1()
        {
            return TryGetLinkedBlock<IFFunctionBlock>(FailsafeInfo.FailsafeInfoToControl1CodeBlock);
        }

        protected override IFFunctionBlock TryGetControl2()
        {
            return TryGetLinkedBlock<IFFunctionBlock>(FailsafeInfo.FailsafeInfoToControl2CodeBlock);
        }

        protected override IFFunctionBlock TryGetControlD()
        {
            return TryGetLinkedBlock<IFFunctionBlock>(FailsafeInfo.FailsafeInfoToControlDCodeBlock);
        }

        protected override IFFunctionBlock TryGetControlRt()
        {
            return TryGetLinkedBlock<IFFunctionBlock>(FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock);
        }

        /// <summary>
        /// The lookup on this relation is cast to IFSystemInfoDb by the linker. Without a link the
        /// result is null, which HasSystemInfoDb reports as false.
        /// </summary>
        protected override IFSystemInfoDb TryGetSystemInfoDb()
        {
            return TryGetLinkedBlock<IFSystemInfoDb>(FailsafeInfo.FailsafeInfoToSystemInfoDataBlock);
        }

        protected override bool TrySetControl1(IFFunctionBlock block)
        {
            return OverwriteLink(block, FailsafeInfo.FailsafeInfoToControl1CodeBlock, FailsafeInfo.InRelations.Control1CodeBlockToFailsafeInfo);
        }

        protected override bool TrySetControl2(IFFunctionBlock block)
        {
            return OverwriteLink(block, FailsafeInfo.FailsafeInfoToControl2CodeBlock, FailsafeInfo.InRelations.Control2CodeBlockToFailsafeInfo);
        }

        protected override bool TrySetControlD(IFFunctionBlock block)
        {
            return OverwriteLink(block, FailsafeInfo.FailsafeInfoToControlDCodeBlock, FailsafeInfo.InRelations.ControlDCodeBlockToFailsafeInfo);
        }

        protected override bool TrySetControlRt(IFFunctionBlock block)
        {
            return OverwriteLink(block, FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock, FailsafeInfo.InRelations.FCtrlRuntimeCodeBlockToFailsafeInfo);
        }

        protected override bool TrySetSystemInfoDb(IFSystemInfoDb block)
        {
            // Links the wrapper's underlying F-block. The getter's relation and this setter's
            // relation are the same forward relation.
            return OverwriteLink(block.FBlock, FailsafeInfo.FailsafeInfoToSystemInfoDataBlock, FailsafeInfo.InRelations.SystemInfoDataBlockToFailsafeInfo);
        }

        /// <summary>
        /// Sealed so further subclasses cannot change how the schema links are removed.
        /// RemoveControlRtAssociation stays overridable.
        /// </summary>
        protected override sealed void RemoveControl1Association(IFFunctionBlock block)
        {
            RemoveLink(block, FailsafeInfo.FailsafeInfoToControl1CodeBlock);
        }

        protected override sealed void RemoveControl2Association(IFFunctionBlock block)
        {
            RemoveLink(block, FailsafeInfo.FailsafeInfoToControl2CodeBlock);
        }

        protected override sealed void RemoveControlDAssociation(IFFunctionBlock block)
        {
            RemoveLink(block, FailsafeInfo.FailsafeInfoToControlDCodeBlock);
        }

        protected override void RemoveControlRtAssociation(IFFunctionBlock block)
        {
            RemoveLink(block, FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock);
        }

        /// <summary>
        /// Gives the base FSystemInfoDb setter a real removal, so the previous DB loses its forward
        /// link before the new one is set.
        /// </summary>
        protected override sealed void RemoveControlSystemInfoDbAssociation(IFSystemInfoDb block)
        {
            RemoveLink(block.FBlock, FailsafeInfo.FailsafeInfoToSystemInfoDataBlock);
        }

        /// <summary>
        /// Turns the linker's try pattern into a null return, which the base Has properties use for
        /// their presence checks.
        /// </summary>
        private T TryGetLinkedBlock<T>(RelationId relationId) where T : class, IFObject
        {
            T block;
            if (!m_ControlModelLinker.TryGetLinkedBlockFrom(m_FCpuModel.FailsafeInfoCore, relationId, out block))
            {
                return null;
            }
            return block;
        }

        /// <summary>
        /// Deletes only the forward link from the failsafe info core. The inverse relation is not
        /// cleaned up here.
        /// </summary>
        private void RemoveLink(IFBlock block, RelationId relationId)
        {
            m_ControlModelLinker.RemoveLink(m_FCpuModel.FailsafeInfoCore, block, relationId);
        }

        private bool OverwriteLink(IFBlock block, RelationId relationId, RelationId inverserRelationId)
        {
            // Clearing the block's inverse-relation links comes before the new forward link. The
            // method returns true in every case, so the TrySet hooks in this class never report
            // failure. Failure can only surface as an exception from the linker.
            m_ControlModelLinker.CleanUpLinks(block, inverserRelationId);
            m_ControlModelLinker.OverwriteLink(m_FCpuModel.FailsafeInfoCore, block, relationId); 
            return true;
        }
    }
}
