/*
 * Supplies the safety-specific hooks of an online comparison: which objects to filter and which
 * attributes to trim during exploring, the online class of F organisation blocks, and a custom
 * block comparison. CompareBlock checks an F block's F-program membership, CRC and
 * consistent-upload setting against the CPU through a direct SPL hook access. It records the RIDs
 * of blocks it did not find different in two dictionaries. Hook accesses and failsafe program
 * infos are cached per FCpu. ExpandExplore calls Reset first, so the records and caches hold only
 * what was seen since the last explore.
 */
using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using IFProgramCycleOrganisationBlock = global::Siemens.Welrator.Safety.Tia.Common.Euro4Diac.IFProgramCycleOrganisationBlock;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class SPLOnlineExtensionHandler : ISPLOnlineExtensionHandler
    {
        /// <summary>
        /// Keyed by online block RID; each block passed to CompareBlock is recorded here before any
        /// check, whatever the outcome.
        /// </summary>
        public IDictionary<uint, ICoreObject> BlocksIecplTreatedAsEqual { get; }

        /// <summary>
        /// Holds only blocks not found different: non-F blocks and F blocks that passed every
        /// check; blocks in a CPU that is not F-enabled are not added.
        /// </summary>
        public IDictionary<uint, ICoreObject> BlocksFTreatedAsEqual { get; }

        private readonly IFailsafeObjectFactory m_FObjectFactory;
        private readonly IFOnlineDlc m_FOnlineDlc;

        /// <summary>
        /// Keyed by FCpu, so the access built from the OMS connection passed with a CPU's first
        /// compared block is reused for all later blocks of that CPU until Reset.
        /// </summary>
        private readonly IDictionary<IFCpu, IDirectSplHookOmsAccess> m_DirectSplHookOmsAccessCache;
        private readonly IDictionary<IFCpu, IFailsafeProgramInfo> m_FailsafeProgramInfoCache;

        public SPLOnlineExtensionHandler(IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc)
        {
            m_FObjectFactory = fObjectFactory;
            m_FOnlineDlc = fOnlineDlc;

            BlocksIecplTreatedAsEqual = new Dictionary<uint, ICoreObject>();
            BlocksFTreatedAsEqual = new Dictionary<uint, ICoreObject>();

            m_DirectSplHookOmsAccessCache = new Dictionary<IFCpu, IDirectSplHookOmsAccess>();
            m_FailsafeProgramInfoCache = new Dictionary<IFCpu, IFailsafeProgramInfo>();
        }

        public Error ExpandExplore(out IList filterObjects, out IList trimAttributes)
        {
            Reset();

            // No objects are filtered; the trim list holds fixed attribute ids handed back to the
            // caller.
            filterObjects = new List<uint>();
            trimAttributes = new List<uint>
            {
                2532,
                7589,
                7735,
                2523,
                7944,
            };

            return new Error();
        }

        Error ISPLOnlineExtensionHandler.ExtendOnlineCacheObject()
        {
            // Not needed
            return new Error();
        }

        public Error GetClassRidForBlock(ICoreObject offlineBlock, out Rid onlineClassRid)
        {
            // Stays Rid 0 for blocks matching none of the three OB kinds. The checks are not
            // exclusive, so if a block matches more than one, the last matching check sets the
            // value.
            onlineClassRid = new Rid(0);

            IFCyclicInterruptOrganisationBlock fCycOb;
            if (m_FObjectFactory.TryCreate(offlineBlock, out fCycOb))
            {
                onlineClassRid = new Rid(2640u);
            }

            IFProgramCycleOrganisationBlock fProCycOb;
            if (m_FObjectFactory.TryCreate(offlineBlock, out fProCycOb))
            {
                onlineClassRid = new Rid(2647u);
            }

            IFSynchronousInterruptOrganisationBlock fSynCycOb;
            if (m_FObjectFactory.TryCreate(offlineBlock, out fSynCycOb))
            {
                onlineClassRid = new Rid(2653u);
            }

            return new Error();
        }

        public Error GetInstanceRidForBlock(out Rid onlineInstanceRid)
        {
            // No instance RID is supplied; the out value is always Rid 0.
            onlineInstanceRid = new Rid(0);

            return new Error();
        }

        public Error GetObjectTypeName(out string objectTypeName)
        {
            objectTypeName = string.Empty;

            return new Error();
        }

        /// <summary>
        /// Custom block comparison. Returns true if block and CRC are equal.
        /// </summary>
        public bool CompareBlock(IOMSConnection omsConnection, Rid onlineBlock, ICoreObject offlineBlock)
        {
            // ContainsKey guards Add, which throws on a duplicate key; for a RID compared twice,
            // the first offline block stays stored.
            if (!BlocksIecplTreatedAsEqual.ContainsKey(onlineBlock.RID))
            {
                BlocksIecplTreatedAsEqual.Add(onlineBlock.RID, offlineBlock);
            }

            // There can only be block inconsistencies for failsafe blocks
            IFBlock fBlock;
            if (!m_FObjectFactory.TryCreate(offlineBlock, out fBlock))
            {
                // It can very well be that we got some random block that is not relevant, like SDBs. We don't want to
                // influence the comparison for those in any way.
                if (!BlocksFTreatedAsEqual.ContainsKey(onlineBlock.RID))
                {
                    BlocksFTreatedAsEqual.Add(onlineBlock.RID, offlineBlock);
                }
                return true;
            }

            // Blocks whose CPU is not an FCpu return true without being recorded in
            // BlocksFTreatedAsEqual.
            if (!(fBlock.Cpu is IFCpu))
            {
                // The CPU which contains this block is not F-Enabled, there is nothing to compare
                return true;
            }

            var directSplHookOmsAccess = GetDirectSplHookOmsAccess(fBlock.FCpu, omsConnection);

            // If FProgram membership is different, boom! Not equal!
            if (fBlock.UsedInFProgram != directSplHookOmsAccess.IsUsedInFProgram(onlineBlock.RID))
            {
                return false;
            }

            // If the CRC of the block is different, boom! Not equal!
            if (directSplHookOmsAccess.GetBlockCrc(onlineBlock.RID) != fBlock.BlockCrc.Crc)
            {
                return false;
            }

            // If the program info is null, the null-conditional gives a null bool?, which never
            // equals the offline bool. Example: info null and offline setting true gives null !=
            // true, which is true, so the block is reported as different.
            var failsafeProgramInfo = GetFailsafeProgramInfoForCpu(fBlock.FCpu, directSplHookOmsAccess);

            // If the consistent download setting is different, boom! Not equal!
            if (failsafeProgramInfo?.ConsistentUploadEnabled != fBlock.FCpu.FProgramSettings.ConsistentUploadEnabled)
            {
                return false;
            }

            // Remember the block we're currently comparing as treated equal
            if (!BlocksFTreatedAsEqual.ContainsKey(onlineBlock.RID))
            {
                BlocksFTreatedAsEqual.Add(onlineBlock.RID, offlineBlock);
            }
            // Our custom check did not discover any difference, consequently there is none
            return true;
        }

        private IFailsafeProgramInfo GetFailsafeProgramInfoForCpu(IFCpu fCpu, IDirectSplHookOmsAccess directSplHookOmsAccess)
        {
            if (!m_FailsafeProgramInfoCache.ContainsKey(fCpu))
            {
                // Fetched only on the first request per FCpu; the stored value, even a null one,
                // is returned for every later block of that CPU.
                m_FailsafeProgramInfoCache.Add(fCpu, directSplHookOmsAccess.GetFailsafeProgramInfo());
            }
            return m_FailsafeProgramInfoCache[fCpu];
        }

        private IDirectSplHookOmsAccess GetDirectSplHookOmsAccess(IFCpu fCpu, IOMSConnection omsConnection)
        {
            if (!m_DirectSplHookOmsAccessCache.ContainsKey(fCpu))
            {
                m_DirectSplHookOmsAccessCache.Add(fCpu, m_FOnlineDlc.GetDirectSplHookOmsAccess(omsConnection));
            }
            return m_DirectSplHookOmsAccessCache[fCpu];
        }

        public void Reset()
        {
            // After this, the next compare fetches hook access and program info again from the
            // CPU.
            BlocksIecplTreatedAsEqual.Clear();
            BlocksFTreatedAsEqual.Clear();

            m_DirectSplHookOmsAccessCache.Clear();
            m_FailsafeProgramInfoCache.Clear();
        }
    }
}
