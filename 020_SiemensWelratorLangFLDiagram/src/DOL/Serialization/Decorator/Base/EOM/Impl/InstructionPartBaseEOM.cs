/*
 * Buffers an instruction part's name and identity data and hands them to a decorated
 * instruction-part exchange object during FlushData, together with an optional instance reference.
 * The lifecycle overrides pass each step on to InstanceReference when it is set, but the order
 * differs: Create and FlushData run the base first, UpdateData updates the reference before the
 * base, and Purge drops the reference before purging the base. Results are chained with &&, so
 * later steps are skipped after a failure, except where &= forces the base call to run.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl
{
    internal class InstructionPartBaseEOM : PartBaseEOM, IExchangeInstructionPartEOM, IFlushDataEOM
    {
        public InstructionPartBaseEOM(NetBaseEOM netBase, System.Func<IExchangeInstructionPartEOM> createInstructionPartExchangeToDecorate)
       : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }

        protected IExchangeInstructionPartEOM InstructionExchangeToDecorate
        {
            get
            {
                return (IExchangeInstructionPartEOM)PartExchangeToDecorate;
            }
        }

        /// <summary>
        /// Starts empty so AddName can write to it at once; Purge sets it to null.
        /// </summary>
        protected InstructionPartDataCurrent InstructionData { get; private set; } = new InstructionPartDataCurrent();

        protected IIdentDataEOM InstructionIdentData { get; private set; } = null;

        public ReferenceBaseEOM InstanceReference
        {
            get;
            protected set;
        }

        #region FlushData

        protected override bool FlushData()
        {
            bool success = true;

            // With &= the base flush always runs; the steps after it are skipped if it returned
            // false.
            success &= base.FlushData();
            success = success && InstructionData.CopyTo(InstructionExchangeToDecorate);
            if (InstructionIdentData != null)
                success = success && InstructionExchangeToDecorate.AddInstructionData(InstructionIdentData);

            if (InstanceReference != null)
                success = success && ((IFlushDataEOM)InstanceReference).FlushData();

            return success;
        }

        #endregion

        #region CreateData

        protected override void Create()
        {
            base.Create();

            // Stencil-Instruction don't have any instance
            if (InstanceReference != null)
                ((ICreateExchangeToDecorateEOM)InstanceReference).Create();
        }

        #endregion

        #region Update

        protected override bool UpdateData()
        {
            bool success = true;
            if (InstanceReference != null)
                success = success && ((IUpdateDataEOM)InstanceReference).UpdateData();
            // Because of &&, base.UpdateData is skipped when the instance reference update fails.
            success = success && base.UpdateData();

            return success;
        }
        #endregion

        #region Purge
        /// <summary>
        /// Base Purge is called here as well. InstructionData is nulled first, so AddName or a flush
        /// after this fails.
        /// </summary>
        protected override bool Purge()
        {
            bool success = true;
            InstructionData = null;

            // Stencil-Instruction don't have any instance
            if (InstanceReference != null)
            {
                // The reference is set to null even when its purge reports failure.
                success = success && ((IPurgeDataEOM)InstanceReference).Purge();
                InstanceReference = null;
            }
            // &= runs the base purge whether or not the reference purge succeeded.
            success &= base.Purge();

            return success;
        }
        #endregion

        #region ExchangeInterface

        public bool AddInstructionData(IIdentDataEOM instructionData)
        {
            InstructionIdentData = instructionData;
            return true;
        }

        public IExchangeReferenceEOM AddInstanceReference()
        {
            // Each call replaces any earlier InstanceReference without purging it.
            InstanceReference = NetBase.Factory.GetNewReferenceBase(NetBase, () => {
                return InstructionExchangeToDecorate.AddInstanceReference();
            });
            return InstanceReference;
        }

        public bool AddName(string displayString)
        {
            // Overwrites any earlier name; it reaches the decorated part only when FlushData
            // copies InstructionData.
            this.InstructionData.Name = displayString;
            return true;
        }
        #endregion
    }
}
