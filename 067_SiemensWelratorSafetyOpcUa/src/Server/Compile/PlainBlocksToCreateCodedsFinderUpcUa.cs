/*
 * Gathers, for one plain tree, the plain data blocks that the tree's OPC UA providers point to, so
 * that they can be passed on for code creation. GetPlainsToCreateCodeds reads the tree's server
 * supplement and walks every used provider that has an instance. For each one, GetMappedDBs
 * supplies up to three blocks from the provider's object mapping: safety data, input signals and
 * safety provider ID. Null entries are dropped, and the injected extractor turns the rest into the
 * result. Both methods are iterators, so no lookup runs until the caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    /// <summary>
    /// Extension collects plain DataBlocks called by providers.
    /// </summary>
    public class PlainBlocksToCreateCodedsFinderUpcUa : IPlainBlocksToCreateCodedsFinderExtension
    {
        protected IPlainBlockExtractor PlainBlockExtractor { get; private set; }

        public PlainBlocksToCreateCodedsFinderUpcUa(IPlainBlockExtractor plainBlockExtractor)
        {
            PlainBlockExtractor = plainBlockExtractor ?? throw new ArgumentNullException("plainBlockExtractor");
        }

        public IEnumerable<IFPlainBlock> GetPlainsToCreateCodeds(IPlainTreeBase treeBase)
        {
            var serverSupplement = treeBase.GetServerSupplement();
            // A tree without a server supplement gives an empty sequence rather than an exception.
            if (serverSupplement == null) yield break;

            foreach (var provider in serverSupplement.UsedFOpcUaProviders.Where(p => p.HasInstance).Select(t => t.Instance))
            {
                // A null entry appears when a mapped member's block extension is not an
                // IFPlainBlock; such entries are filtered out before the extractor sees them.
                foreach (var plainDB in PlainBlockExtractor.GetFPlainBlocks(GetMappedDBs(provider.Provider).Where(item => item != null)))
                {
                    yield return plainDB;
                }
            }
        }

        /// <summary>
        /// Each entry needs three things: its mapping flag is set, the member name resolves in the
        /// failsafe program of the provider's CPU, and that member owns a block. If any check
        /// fails, that entry is skipped, so a provider gives zero to three items.
        /// </summary>
        private IEnumerable<IFPlainBlock> GetMappedDBs(IFOpcUaProvider provider)
        {
            if (provider.ObjectMapping.HasSafetyData &&
                provider.FCpu.FailsafeProgram.TryFindDataMember(provider.ObjectMapping.SafetyData, out IFDataMember safetyData) &&
                safetyData.HasBlock)
            {
                yield return safetyData.Block?.BlockExtension as IFPlainBlock;
            }

            if (provider.ObjectMapping.HasInputSignals &&
                provider.FCpu.FailsafeProgram.TryFindDataMember(provider.ObjectMapping.InputSignals, out IFDataMember inputSignals) &&
                inputSignals.HasBlock)
            {
                yield return inputSignals.Block?.BlockExtension as IFPlainBlock;
            }

            if (provider.ObjectMapping.HasSafetyProviderId &&
                provider.FCpu.FailsafeProgram.TryFindDataMember(provider.ObjectMapping.SafetyProviderId, out IFDataMember safetyId) &&
                safetyId.HasBlock)
            {
                yield return safetyId.Block?.BlockExtension as IFPlainBlock;
            }
        }
    }
}
