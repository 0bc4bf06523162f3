/*
 * Data holders for frame calculations. One type pairs a frame with a remaining data length.
 * Another describes a frame group: its interface submodule, member submodule ids, modules, and
 * inbound and outbound CRs. A third holds per-submodule timing and I/O data. The group's timing
 * properties all come from the submodule item whose id is first in SubmoduleFrameGroupCoreIds,
 * looked up in AllFrameDataSubmoduleItemsOfGroup.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.Utilites;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Itf.Constants;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.Logic
{
    /// <summary>
    /// Holds a frame together with a settable remaining data length; no code here computes that
    /// length.
    /// </summary>
    public class PnFrameDataCR
    {
        public int RestDataLength { get; set; }
        public IPnFrameData FrameData { get; set; }
    }

    /// <summary>
    /// Represents an IOCR or an APC alarm frame ( Submodules are part of FrameGroups).
    /// </summary>
    public class PnFrameDataSubmoduleGroup
    {
        internal ICoreObject FrameGroupInterfaceSubmodule;
        /// <summary>
        /// Only the first entry of this list drives the send clock factor, update mode and
        /// reduction ratio below.
        /// </summary>
        internal List<int> SubmoduleFrameGroupCoreIds = new List<int>();
        internal List<ICoreObject> FrameGroupModules = new List<ICoreObject>();
        internal List<PnFrameDataCR> InboundCRs = new List<PnFrameDataCR>();
        internal List<PnFrameDataCR> OutboundCRs = new List<PnFrameDataCR>();
        internal bool IsExternalSendClock;
        /// <summary>
        /// Whenever the id list is non-empty, this list must contain an item whose SubmoduleCoreId
        /// equals the first id, because the properties below use the Find result directly.
        /// </summary>
        internal List<PnFrameDataSubmoduleItem> AllFrameDataSubmoduleItemsOfGroup = new List<PnFrameDataSubmoduleItem>();

        /// <summary>
        /// The factor is the update time divided by the reduction ratio, using integer division:
        /// update time 32 with ratio 4 gives 8, and 30 with 4 gives 7.
        /// </summary>
        internal long FrameGroupSendClockFactor
        {
            get
            {
                // A null or empty id list gives the neutral factor 1.
                if (SubmoduleFrameGroupCoreIds == null || SubmoduleFrameGroupCoreIds.Count == 0)
                {
                    return 1;
                }

                // A zero ratio returns 1 instead of dividing by zero.
                if (FrameGroupReductionRatio == 0)
                {
                    return 1;
                }

                long frameGroupSendClockFactor = AllFrameDataSubmoduleItemsOfGroup.Find(submodule => submodule.SubmoduleCoreId == SubmoduleFrameGroupCoreIds[0]).SubmoduleUpdateTime / FrameGroupReductionRatio;
                return frameGroupSendClockFactor;
            }
        }

        internal byte FrameGroupUpdateMode
        {
            get
            {
                // With no group ids, the mode is 0.
                if (SubmoduleFrameGroupCoreIds == null || SubmoduleFrameGroupCoreIds.Count == 0)
                {
                    return 0;
                }

                // The int update mode is narrowed to byte, which in an unchecked context keeps
                // only its low 8 bits.
                byte updateMode = (byte)AllFrameDataSubmoduleItemsOfGroup.Find(submodule => submodule.SubmoduleCoreId == SubmoduleFrameGroupCoreIds[0]).SubmoduleUpdateMode;
                return updateMode;
            }
        }

        internal long FrameGroupReductionRatio
        {
            get
            {
                // With no group ids, the ratio is 1; FrameGroupSendClockFactor returns 1 in that
                // case through its own empty check.
                if (SubmoduleFrameGroupCoreIds == null || SubmoduleFrameGroupCoreIds.Count == 0)
                {
                    return 1;
                }

                long reductionRation = AllFrameDataSubmoduleItemsOfGroup.Find(submodule => submodule.SubmoduleCoreId == SubmoduleFrameGroupCoreIds[0]).SubmoduleReductionRatio;
                return reductionRation;
            }
        }

        /// <summary>
        /// Only the external send clock flag is set here; all lists start empty.
        /// </summary>
        internal PnFrameDataSubmoduleGroup(bool isExternalSendClock)
        {
            IsExternalSendClock = isExternalSendClock;
        }
    }

    /// <summary>
    /// Represents a submodule contained in a FrameGroup
    /// </summary>
    public class PnFrameDataSubmoduleItem
    {
        public int SubmoduleCoreId { get; set; }

        /// <summary>
        /// Serves as the dividend of FrameGroupSendClockFactor when this item is the group's first
        /// submodule.
        /// </summary>
        public int SubmoduleUpdateTime { get; set; }

        public int SubmoduleUpdateMode { get; set; }

        public int SubmoduleAPI { get; set; }

        public int SubmoduleSlotNo { get; set; }

        public int SubmoduleSubslotNo { get; set; }

        /// <summary>
        /// Read by FrameGroupReductionRatio for the group's first submodule; a value of 0 makes the
        /// send clock factor fall back to 1.
        /// </summary>
        public long SubmoduleReductionRatio { get; set; }

        public int SubmoduleInbWeight { get; set; }

        public int SubmoduleOutbWeight { get; set; }

        public bool IsInputModule { get; set; }

        public bool IsOutputModule { get; set; }

        public bool IsInputOutputModule { get; set; }

        public bool IsDatalessModule { get; set; }
    }
}
