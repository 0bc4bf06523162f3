/*
 * Creates empty coded blocks for source-origin safety FCs in the Blockincluded group. When such an
 * FC is the main safety block of a runtime group, it also supplies an instance DB for the coded
 * block and reports it as an interface-dependent coded block. An existing instance DB is reused,
 * and one is created only when none exists.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal class CodedPlainSourceFunctionCreator : CodedBlockCreatorBase
    {
        private IBlockGenerationService BlockGenerationService { get; }

        public CodedPlainSourceFunctionCreator(
            IInterfaceCreator interfaceCreator, IOptimizationConfigurator optimizationConfigurator,
            IBlockGenerationService blockGenerationService,
            IFailsafeObjectFactory failsafeObjectFactory, IBlockNumbersUpdater blockNumbersUpdater)
            : base(interfaceCreator, optimizationConfigurator, failsafeObjectFactory, blockNumbersUpdater)
        {
            BlockGenerationService = blockGenerationService;
        }

        /// <summary>
        /// All four conditions must hold: the block is an FC, its role is CPU_Safety, its origin is
        /// Sourcecode and its group is Blockincluded.
        /// </summary>
        protected override bool HandlesPlain()
        {
            return PlainBlock.FBlock.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.FC &&
                PlainBlock.Role == BlockMainRole.CPU_Safety &&
                PlainBlock.Origin == BlockOrigin.Sourcecode &&
                PlainBlock.Group == BlockGroup.Blockincluded;
        }

        protected override IFCodedBlock CreateCoded()
        {
            return BlockGenerationService.CreateEmptyCoded(PlainBlock);
        }

        protected override IEnumerable<IFCodedBlock> CreateInterfaceDependentCodeds()
        {
            // Only the main safety block of some runtime group gets an instance DB. Every other
            // matching FC yields no dependent coded blocks.
            if (IsMainSafety)
            {
                 return CreateCodedIdb();
            }
            return Enumerable.Empty<IFCodedBlock>();
        }

        /// <summary>
        /// This is an iterator, so fetching or creating the instance DB and updating its interface
        /// happen only when the caller enumerates the result. The coded block of the FC is taken as
        /// an IFFunctionBlock.
        /// </summary>
        private IEnumerable<IFCodedBlock> CreateCodedIdb()
        {
            var codedFb = PlainBlock.CodedBlock.GetFBlock<IFFunctionBlock>();
            var coded = GetOrCreateInstanceDataBlock(codedFb).GetFBlockExtension<IFCodedBlock>();
            // The instance DB's interface is refreshed before the coded block is handed out, so
            // the caller sees it matching the function block.
            coded.FBlock.BlockInterface.UpdateBlockInterface(false);

            yield return coded;
        }

        private IFInstanceDataBlock GetOrCreateInstanceDataBlock(IFFunctionBlock codedFunctionBlock)
        {
            var dbInFo = new DbCreationInformation();
            dbInFo.CodeBlock = codedFunctionBlock;
            // An existing instance DB is reused. Single throws if the function block has more than
            // one, so at most one is expected.
            if (codedFunctionBlock.InstanceDataBlocks.Any())
            {
                return codedFunctionBlock.InstanceDataBlocks.Single();
            }
            // A new instance DB is created only when the function block has none yet.
            return BlockGenerationService.CreateIdb(dbInFo);
        }

        /// <summary>
        /// True when any runtime group has a main safety block equal to this plain block's F-block.
        /// </summary>
        private bool IsMainSafety => PlainBlock.FBlock.FCpu.FailsafeProgram.Runtimegroups
            .Select(t => t.MainBlocks).Any(t => t.HasMainSafetyBlock && t.MainSafetyBlock.Equals(PlainBlock.FBlock));
    }
}
