/*
 * FailsafeRtgData collects the cycle times, the names of the calling organisation block and main
 * blocks, acknowledgment info and related Rids of one F-runtime group. SetAttributes copies these
 * from an offline runtime group. Rids of frame and control instances are gathered only when the
 * owning F-CPU has consistent upload enabled. GetHashCode sums a subset of the properties, and
 * Equals compares references only.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.KnowHow;
using Siemens.Welrator.Safety.Tia.Utilities;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes
{
    /// <summary>
    /// FailsafeRtgData
    /// </summary>
    public sealed class FailsafeRtgData : IFailsafeRtgData, IDisposable
    {
        /// <summary>
        /// The field starts as an empty sequence, so AssociatedSplitFobGuids is non-null until a
        /// caller assigns null.
        /// </summary>
        private IEnumerable<uint> associatedSplitFobGuids = Enumerable.Empty<uint>();

        #region IFailsafeRtgData

        /// <summary>
        /// Maximum cycle time
        /// </summary> 
        public uint MaxCycleTime { get; set; }

        /// <summary>
        /// Warn cycletime
        /// </summary> 
        public uint WarnCycleTime { get; set; }

        /// <summary>
        /// Cycle time
        /// </summary> 
        public uint CycleTime { get; set; }


        public uint PhaseShift { get; set; }

        public uint Priority { get; set; }

        /// <summary>
        /// Name of Fob 
        /// </summary> 
        public string FobName { get; set; }

        /// <summary>
        /// Name of main safety
        /// </summary> 
        public string MainSafetyName { get; set; }


        /// <summary>
        /// Name of safety main IDB.
        /// </summary>  
        public string MainSafetyIdbName { get; set; }

        /// <summary>
        /// Enumerable of associated split Fobs.
        /// </summary>  
        public IEnumerable<uint> AssociatedSplitFobGuids
        {
            get { return this.associatedSplitFobGuids; }
            set { this.associatedSplitFobGuids = value; }
        }

        /// <summary>
        /// Guids of the failsafe block instances. These guids will be used by
        /// the MT code, which acquires the RGDBNrs from the failsafe block type.
        /// </summary>
        public IDictionary<FailsafeBlockType, uint> RuntimeGroupFrameDbGuids { get; set; }

        /// <summary>
        /// This flag is true when either a system acknowledgment instance or a control instance
        /// exists, as SetAttributes computes it.
        /// </summary>
        public bool HasSystemAckOpInfo         { get; set; }

        public Interface.KnowHow.Objects.ISafetyModeBlockInfo SystemAckOpInfo          { get; set; }

        public string BlockNameOfPreProcessor  { get; set; }

        public string BlockNameOfPostProcessor { get; set; }

        public uint RidOfAssociatedGlobalCorrectionBlock { get; set; }

        #endregion


        /// <summary>
        /// The default constructor leaves the strings and RuntimeGroupFrameDbGuids null and every
        /// number at 0. SetAttributes is what fills the object.
        /// </summary>
        public FailsafeRtgData()
        {
        }
        /// <summary>
        /// Dispose releases nothing. It only calls GC.SuppressFinalize.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #region Methods

        /// <summary>
        /// Throws ArgumentNullException for a null group. The cast of SafetyMainCaller to
        /// IFOrganisationBlock throws if it is another type. Properties whose source is absent are
        /// not always reset, so reusing an instance can leave earlier values in place.
        /// </summary>
        public void SetAttributes(IFRuntimegroup offlineRtg)
        {
            if (offlineRtg == null)
                throw new ArgumentNullException("offlineRtg");

            this.MaxCycleTime = (uint)offlineRtg.MaximumCycletime;
            this.WarnCycleTime = (uint)offlineRtg.WarningCycletime;

            IFOrganisationBlock safetyMainCallerOb = (IFOrganisationBlock)offlineRtg.MainBlocks.SafetyMainCaller;
            this.FobName = safetyMainCallerOb.BlockName;
            this.CycleTime = (uint)safetyMainCallerOb.CycleTime;
            this.PhaseShift = (uint)safetyMainCallerOb.Phaseshift;
            this.Priority = (uint)safetyMainCallerOb.Priority;

            // Without a main safety block, MainSafetyName keeps its previous value.
            // MainSafetyIdbName, by contrast, is set to null below.
            if (offlineRtg.MainBlocks.HasMainSafetyBlock)
            {
                this.MainSafetyName = offlineRtg.MainBlocks.MainSafetyBlock.BlockName;
            }

            this.MainSafetyIdbName = offlineRtg.MainBlocks.HasMainSafetyIDB
                ? offlineRtg.MainBlocks.MainSafetyIDB.BlockName
                : null;

             this.HasSystemAckOpInfo = (offlineRtg.FrameLogicBlocks.HasSystemAckOpInstance
                || offlineRtg.FrameLogicBlocks.HasCtrlSmInstance);

            // A new info object is created every time, even when HasSystemAckOpInfo is false. In
            // that case IDbNumber keeps its default and only AckId is set.
            this.SystemAckOpInfo = new SafetyModeBlockInfo();
            this.SystemAckOpInfo.AckId = (uint)offlineRtg.SysAckOpAckId;

            // When both instances exist, the system acknowledgment instance wins and the control
            // instance is ignored.
            if (offlineRtg.FrameLogicBlocks.HasSystemAckOpInstance)
            {
                this.SystemAckOpInfo.IDbNumber = offlineRtg.FrameLogicBlocks.SystemAckOpInstance.BlockNumber;
            }
            else if (offlineRtg.FrameLogicBlocks.HasCtrlSmInstance)
            {
                this.SystemAckOpInfo.IDbNumber = offlineRtg.FrameLogicBlocks.CtrlSmInstance.BlockNumber;
            }
            // Only with consistent upload enabled are the correction block Rid, the frame DB
            // dictionary, the split Rids and the pre- and post-processor names filled. Otherwise
            // they keep their current values, which is null or empty on a new object.
            if (offlineRtg.FCpu.FProgramSettings.ConsistentUploadEnabled)
            {
                this.RidOfAssociatedGlobalCorrectionBlock = ((IOfflineBlockBase)offlineRtg.FrameLogicBlocks.GlobalCorrectionBlock).Rid;
                this.TrySetRuntimeGroupFrameDbNumbersDictionary(offlineRtg);
                // Select is deferred. The sequence reads AssociatedFobSplits again each time it is
                // enumerated, not once here.
                this.associatedSplitFobGuids = offlineRtg.AssociatedFobSplits.Select(t => t.Rid);
                this.BlockNameOfPreProcessor = offlineRtg.MainBlocks.HasPreProcessor
                    ? ((IFObject)offlineRtg.MainBlocks.PreProcessor).Name
                    : null;
                this.BlockNameOfPostProcessor = offlineRtg.MainBlocks.HasPostProcessor
                    ? ((IFObject) offlineRtg.MainBlocks.PostProcessor).Name
                    : null;
            }
        }

        /// <summary>
        /// Each present instance adds its Rid under a fixed block type key, so there are at most
        /// six entries. A later assignment to the same key would overwrite an earlier one.
        /// </summary>
        private void TrySetRuntimeGroupFrameDbNumbersDictionary(IFRuntimegroup offlineRtg)
        {
            IDictionary<FailsafeBlockType, uint> dbNumbers = new Dictionary<FailsafeBlockType, uint>();
            if (offlineRtg.ControlBlocks.HasControl1Instance)
            {
                dbNumbers[FailsafeBlockType.Cmt1Block] = offlineRtg.ControlBlocks.Control1Instance.Rid;
            }
            if (offlineRtg.ControlBlocks.HasControl2Instance)
            {
                dbNumbers[FailsafeBlockType.Cmt2Block] = offlineRtg.ControlBlocks.Control2Instance.Rid;
            }
            if (offlineRtg.ControlBlocks.HasControlDInstance)
            {
                dbNumbers[FailsafeBlockType.CmtBlock] = offlineRtg.ControlBlocks.ControlDInstance.Rid;
            }


            if (offlineRtg.FrameLogicBlocks.HasCtrlRtInstance)
            {
                dbNumbers[FailsafeBlockType.MbrDB] = offlineRtg.FrameLogicBlocks.CtrlRtInstance.Rid;
            }

            if (offlineRtg.FrameLogicBlocks.HasFEtLIInstance)
            {
                dbNumbers[FailsafeBlockType.FEtLIBlock] = offlineRtg.FrameLogicBlocks.FEtLIInstance.Rid;
            }

            if (offlineRtg.FrameLogicBlocks.HasCtrlBaseIdInstance)
            {
                dbNumbers[FailsafeBlockType.BaseDB] = offlineRtg.FrameLogicBlocks.CtrlBaseIdInstance.Rid;
            }

            // An empty result is stored as null rather than as an empty dictionary. Readers must
            // therefore check for null.
            RuntimeGroupFrameDbGuids = dbNumbers.Any() ? dbNumbers : null;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The values are added rather than XORed. The dictionary and the split sequence contribute
        /// their default object hashes, which reflect the instance and not its contents. Null
        /// members are skipped, and MainSafetyIdbName, the processor names and the Rids are not
        /// included.
        /// </summary>
        public override int GetHashCode()
        {
            int hash =
                MaxCycleTime.GetHashCode() +
                WarnCycleTime.GetHashCode() +
                CycleTime.GetHashCode() +
                PhaseShift.GetHashCode() +
                Priority.GetHashCode() +
                HasSystemAckOpInfo.GetHashCode();

            if (SystemAckOpInfo != null)
            {
                hash += SystemAckOpInfo.GetHashCode();
            }

            if (RuntimeGroupFrameDbGuids != null)
            {
                hash += RuntimeGroupFrameDbGuids.GetHashCode();
            }

            if (AssociatedSplitFobGuids != null)
            {
                hash += AssociatedSplitFobGuids.GetHashCode();
            }

            if (FobName != null)
            {
                hash += FobName.GetHashCode();
            }

            if (MainSafetyName != null)
            {
                hash += MainSafetyName.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// Equality is reference identity, which matches the instance-based hashes of the
        /// dictionary and sequence parts.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj == this);
        }

        #endregion
    }
}
