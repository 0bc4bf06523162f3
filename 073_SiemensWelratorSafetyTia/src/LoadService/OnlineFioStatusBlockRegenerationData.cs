/*
 * Collects, on demand, the global FioStatus blocks among a set of online blocks and the candidate
 * offline ones keyed by RID. Both collections are built inside Lazy instances on first property
 * access, so nothing is inspected at construction. A block qualifies first by a cheap check that
 * its language and block class match GlobalFioStatusBlockCreationData. Online blocks must also
 * decorate through the block factory and report IsFioStatusBlock, while offline blocks must be
 * creatable as IGlobalFIOStatusBlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class OnlineFioStatusBlockRegenerationData : IOnlineFioStatusBlockRegenerationData
    {
        private readonly Lazy<IEnumerable<IGlobalFioStatusOnlineBlock>> m_AllGlobalFioStatusOnlineBlocks;

        private readonly Lazy<IDictionary<uint, IGlobalFIOStatusBlock>> m_AllPotentialGlobalFioStatusOfflineBlocksByRid;
        private readonly IBlockFactory m_BlockFactory;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public IEnumerable<IGlobalFioStatusOnlineBlock> AllGlobalFioStatusOnlineBlocks
        {
            get { return m_AllGlobalFioStatusOnlineBlocks.Value; }
        }

        public IDictionary<uint, IGlobalFIOStatusBlock> AllPotentialGlobalFioStatusOfflineBlocksByRid
        {
            get { return m_AllPotentialGlobalFioStatusOfflineBlocksByRid.Value; }
        }

        public OnlineFioStatusBlockRegenerationData(IEnumerable<IFOnlineBlock> allFOnlineBlocks,
            IEnumerable<IOfflineBlockBase> allOfflineBlocks, IBlockFactory blockFactory,
            IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;

            // The lambdas read m_BlockFactory only when Value is first read, so assigning it after
            // these lines is enough. The online result stays a deferred query that re-runs
            // filtering and decoration on every enumeration.
            m_AllGlobalFioStatusOnlineBlocks = new Lazy<IEnumerable<IGlobalFioStatusOnlineBlock>>(() =>
                allFOnlineBlocks.Where(IsGlobalFioStatusOnlineBlock).Select(GetGlobalFioStatusOnlineBlock));

            // ToDictionary materializes the offline candidates once and throws if two of them
            // share a Rid.
            m_AllPotentialGlobalFioStatusOfflineBlocksByRid = new Lazy<IDictionary<uint, IGlobalFIOStatusBlock>>(() =>
                allOfflineBlocks.Where(IsPotentialGlobalFioStatusOfflineBlock)
                    .Select(t => GetGlobalFIOStatusBlock(t))
                    .Where(t => t != null)
                    .ToDictionary(t => t.Rid, t => t));

            m_BlockFactory = blockFactory;
        }

        public static bool IsGlobalFioStatusOnlineBlock(IBlockFactory blockFactory, IFOnlineBlock fOnlineBlock)
        {
            if (!IsPotentialGlobalFioStatusBlock(fOnlineBlock.Language, fOnlineBlock.BlockType))
            {
                return false;
            }

            // Decoration is tried only for blocks that passed the language and class check; a
            // block that decorates but is not a FioStatus block is still rejected.
            return blockFactory.TryDecorateOnlineObject(fOnlineBlock, out IGlobalFioStatusOnlineBlock decoratedBlock) &&
                   decoratedBlock.IsFioStatusBlock;
        }

        public static bool IsPotentialGlobalFioStatusBlock(
            global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage programmingLanguage,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockClass)
        {
            if (programmingLanguage !=
                GlobalFioStatusBlockCreationData.ProgrammingLanguage)
            {
                return false;
            }

            if (blockClass != GlobalFioStatusBlockCreationData.BlockType)
            {
                return false;
            }

            return true;
        }

        private bool IsPotentialGlobalFioStatusOfflineBlock(IOfflineBlockBase offlineBlock)
        {
            return IsPotentialGlobalFioStatusBlock(offlineBlock.Language, offlineBlock.BlockType);
        }

        private IGlobalFioStatusOnlineBlock GetGlobalFioStatusOnlineBlock(IFOnlineBlock fOnlineBlock)
        {
            // Blocks reach here only after passing IsGlobalFioStatusOnlineBlock with the same
            // factory, so the throw marks a block that no longer decorates as expected.
            if (!m_BlockFactory.TryDecorateOnlineObject(fOnlineBlock, out IGlobalFioStatusOnlineBlock decoratedBlock) ||
                !decoratedBlock.IsFioStatusBlock)
            {
                throw new InvalidOperationException();
            }

            return decoratedBlock;
        }

        private bool IsGlobalFioStatusOnlineBlock(IFOnlineBlock fOnlineBlock)
        {
            return IsGlobalFioStatusOnlineBlock(m_BlockFactory, fOnlineBlock);
        }

        private IGlobalFIOStatusBlock GetGlobalFIOStatusBlock(IOfflineBlockBase offlineBlockBase)
        {
            IGlobalFIOStatusBlock result = null;

            // The return value of TryCreate is ignored; whatever it leaves in result is returned,
            // and nulls are removed by the caller's Where.
            m_FailsafeObjectFactory.TryCreate(offlineBlockBase, out result);

            return result;
        }
    }
}
