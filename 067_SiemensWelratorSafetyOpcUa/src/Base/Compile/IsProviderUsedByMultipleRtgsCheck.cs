using OpcUa.Itf.Interfaces.Base.Administration;
using Siemens.Automation.CommonServices.Extension;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Server;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Flags every OPC UA safety provider whose mapped data blocks are written by code in two or
    /// more runtime groups.
    /// </summary>
    class IsProviderUsedByMultipleRtgsCheck : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            List<IFeedbackEntry> result = new List<IFeedbackEntry>();
            // Each runtime group maps to the distinct shared data blocks its code writes; reads
            // are ignored, so a block only read by a second group does not count.
            Dictionary<IFRuntimegroup, List<IFSharedDataBlock>> rtgAccesses = GetRuntimeGroupAccesses(context.Analyzer.PlainTrees).ToDictionary(item => item.Key, item => item.ToList());
            foreach (var providerAccesses in GetMappedDBs(context.CurrentCpu))
            {
                // The error needs at least two distinct runtime groups; a provider with no mapped
                // blocks never matches, and several writers inside one group are fine.
                if (rtgAccesses.Where(item => item.Value.Any(block => providerAccesses.Contains(block))).Select(item => item.Key).ToList().Count >= 2)
                {
                    result.Add(FeedbackEntryFactory.CreateFeedbackEntry(
                        context.Section,
                        Siemens.Automation.CommonServices.MessageClass.Error,
                        FeedbackMessage.CC_INCONSISTENT_DEFINED_VALUES___2,
                        providerAccesses.Key,
                        providerAccesses.Key.BrowseName));
                }
            }

            return result;
        }

        /// <summary>
        /// Groups plain trees by runtime group and collects only write accesses whose target member
        /// has a block that is an IFSharedDataBlock; other block kinds are dropped.
        /// </summary>
        private IEnumerable<IGrouping<IFRuntimegroup, IFSharedDataBlock>> GetRuntimeGroupAccesses(IEnumerable<IPlainTree> plainTrees)
        {
            foreach (var planeTreeGroupedByRtg in plainTrees.GroupBy(item => item.Runtimegroup))
            {
                List<IFSharedDataBlock> accesses = new List<IFSharedDataBlock>();
                foreach (var foundAccess in planeTreeGroupedByRtg.SelectMany(t => t.GetAllCodeBlocks()).
                    SelectMany(item => item.PlainGlobalAccesses.BlockAccesses).
                    Where(item => item.AccessType == AccessType.Write && item.AccessedMember.HasBlock))
                {
                    IFSharedDataBlock db = foundAccess.AccessedMember.Block as IFSharedDataBlock;
                    if (db != null)
                    {
                        accesses.Add(db);
                    }
                }
                // Distinct keeps one entry per block even when many statements in the group write
                // it.
                yield return new Grouping<IFRuntimegroup, IFSharedDataBlock>(planeTreeGroupedByRtg.Key, accesses.Distinct());
            }
        }

        /// <summary>
        /// Yields one group per provider holding the blocks behind its SafetyData, InputSignals and
        /// SafetyProviderId mappings; a mapping that is absent, not found or has no block adds
        /// nothing, so the group may be empty.
        /// </summary>
        private IEnumerable<IGrouping<IFOpcUaProvider, IOfflineBlockBase>> GetMappedDBs(IFCpu cpu)
        {
            foreach (IFOpcUaProvider provider in cpu.FOpcUaProviders())
            {
                List<IOfflineBlockBase> dbAccesses = new List<IOfflineBlockBase>();
                IFDataMember tmpDataMember;

                // SafetyData
                if(provider.ObjectMapping.HasSafetyData && cpu.FailsafeProgram.TryFindDataMember(provider.ObjectMapping.SafetyData, out tmpDataMember))
                {
                    if (tmpDataMember.HasBlock)
                    {
                        dbAccesses.Add(tmpDataMember.Block);
                    }
                }
                //InputSignals
                if (provider.ObjectMapping.HasInputSignals && cpu.FailsafeProgram.TryFindDataMember(provider.ObjectMapping.InputSignals, out tmpDataMember))
                {
                    if (tmpDataMember.HasBlock)
                    {
                        dbAccesses.Add(tmpDataMember.Block);
                    }
                }
                // SafetyProviderId
                if (provider.ObjectMapping.HasSafetyProviderId && cpu.FailsafeProgram.TryFindDataMember(provider.ObjectMapping.SafetyProviderId, out tmpDataMember))
                {
                    if (tmpDataMember.HasBlock)
                    {
                        dbAccesses.Add(tmpDataMember.Block);
                    }
                }
                // The same block may appear more than once if two mappings point into it; Contains
                // in the caller is unaffected by that.
                yield return new Grouping<IFOpcUaProvider, IOfflineBlockBase>(provider, dbAccesses);
            }
        }

        /// <summary>
        /// Minimal IGrouping so computed lists can be returned with a key; the values are
        /// enumerated lazily on each use.
        /// </summary>
        private class Grouping<TKey, TElement> : IGrouping<TKey, TElement>
        {
            private readonly IEnumerable<TElement> m_Values;

            public Grouping(TKey key, IEnumerable<TElement> values)
            {
                Key = key;
                m_Values = values;
            }

            public TKey Key { get; private set; }

            public IEnumerator<TElement> GetEnumerator()
            {
                return m_Values.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
