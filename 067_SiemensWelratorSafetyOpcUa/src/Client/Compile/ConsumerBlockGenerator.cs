/*
 * Creates and refreshes, for a set of OPC UA consumers in a failsafe program, the response and
 * request schema function blocks, one instance data block per consumer for each schema, and a
 * communication block, and records each link in the client model. GenerateBlocksForConsumers fixes
 * the order: schemas are created and linked first, because instance creation reads
 * consumer.ResponseSchema and consumer.RequestSchema. Consumers with the same schema selector
 * share one schema block. ClientModel and SchemaSelectorService come from the client factory on
 * each access. Schema and instance block numbers that fall outside the CPU's configured ranges are
 * replaced with numbers from the block numbers finder.
 */
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NotNull = global::JetBrains.Annotations.NotNullAttribute;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    internal class ConsumerBlockGenerator : IConsumerBlockGenerator
    {
        /// <summary>
        /// Only stores its dependencies; keepBlockEditable is passed unchanged to every response
        /// and request cover generator this class creates.
        /// </summary>
        public ConsumerBlockGenerator(
            IClientFactory clientFactory,
            ICodeBlockCleaner codeBlockCleaner,
            IBlockGenerationService blockGenerationService,
            IConsumerNameGenerator blockNameGenerator,
            ICompileBlockNumbersFinder blockNumbersFinder,
            bool keepBlockEditable)
        {
            ClientFactory = clientFactory;
            CodeBlockCleaner = codeBlockCleaner;
            BlockGenerationService = blockGenerationService;
            BlockNameGenerator = blockNameGenerator;
            BlockNumbersFinder = blockNumbersFinder;
            KeepBlockEditable = keepBlockEditable;
        }

        [NotNull]
        private IClientFactory ClientFactory { get; }

        /// <summary>
        /// Looked up through the factory on every access rather than held in a field, so each link
        /// check or write uses whatever model the factory returns at that moment.
        /// </summary>
        [NotNull]
        private IClientModel ClientModel => ClientFactory.Get<IClientModel>();

        [NotNull]
        private ICodeBlockCleaner CodeBlockCleaner { get; }

        [NotNull]
        private IBlockGenerationService BlockGenerationService { get; }

        [NotNull]
        private SchemaSelectorService SchemaSelectorService => ClientFactory.Get<SchemaSelectorService>();

        [NotNull]
        private IConsumerNameGenerator BlockNameGenerator { get; }

        [NotNull]
        private ICompileBlockNumbersFinder BlockNumbersFinder { get; }

        private bool KeepBlockEditable { get; }

        /// <summary>
        /// The consumers sequence is enumerated many times across these steps, so it must yield the
        /// same consumers on every pass. Within each half, create runs before update so the update
        /// steps also cover blocks created in this call. The com block comes last, after both
        /// instances exist.
        /// </summary>
        public void GenerateBlocksForConsumers([NotNull] IEnumerable<IFOpcUaConsumer> consumers, bool includeContent)
        {
            CreateResponseSchemas(consumers);
            UpdateResponseSchemas(consumers, includeContent);
            CreateResponseInstances(consumers);
            UpdateResponseInstances(consumers);

            CreateRequestSchemas(consumers);
            UpdateRequestSchemas(consumers, includeContent);
            CreateRequestInstances(consumers);
            UpdateRequestInstances(consumers);

            CreateComBlock(consumers);
            UpdateComBlock(consumers);
        }

        #region Create/Update Response Schemas

        /// <summary>
        /// Example: consumers A and B share selector S1, C has S2, and no schema exists yet; two
        /// cover schemas are built, from A and from C, and A and B are linked to the first, C to
        /// the second.
        /// </summary>
        private void CreateResponseSchemas([NotNull] IEnumerable<IFOpcUaConsumer> consumers)
        {
            // The Where filter is deferred, so each group is tested only when the loop reaches it,
            // after earlier groups have created their schemas. Only the first consumer of a group
            // is checked.
            var filteredConsumers = consumers.GroupBy(c => SchemaSelectorService.GetSchemaSelector(c))
                                             .Where(g => !TryFindResponseSchema(g.First(), out _));

            foreach (var filteredConsumersGroup in filteredConsumers)
            {
                var consumer = filteredConsumersGroup.First();

                // The generator is disposed when the block ends, after every group member has been
                // linked to the new schema.
                using (var coverGenerator = CreateResponseCoverGenerator(consumer))
                {
                    var generatedSchema = coverGenerator.CreateCoverSchema();

                    foreach (var c in filteredConsumersGroup)
                    {
                        UpdateLinkConsumerToResponseSchema(c, generatedSchema);
                    }
                }
            }

            // This second pass links consumers in groups that were skipped because a shareable
            // schema already existed. It links any consumer for which a schema can now be found.
            foreach (var consumer in consumers)
            {
                if (TryFindResponseSchema(consumer, out var foundSchema))
                {
                    UpdateLinkConsumerToResponseSchema(consumer, foundSchema);
                }
            }
        }

        /// <summary>
        /// Mirrors CreateResponseSchemas for request schemas: one new cover schema per selector
        /// group with no shareable schema, then a pass that links every consumer to a found schema.
        /// </summary>
        private void CreateRequestSchemas([NotNull] IEnumerable<IFOpcUaConsumer> consumers)
        {
            var filteredConsumers = consumers.GroupBy(c => SchemaSelectorService.GetSchemaSelector(c))
                                             .Where(g => !TryFindRequestSchema(g.First(), out _));

            foreach (var filteredConsumersGroup in filteredConsumers)
            {
                var consumer = filteredConsumersGroup.First();

                using (var coverGenerator = CreateRequestCoverGenerator(consumer))
                {
                    var generatedSchema = coverGenerator.CreateCoverSchema();

                    foreach (var c in filteredConsumersGroup)
                    {
                        UpdateLinkConsumerToRequestSchema(c, generatedSchema);
                    }
                }
            }

            foreach (var consumer in consumers)
            {
                if (TryFindRequestSchema(consumer, out var foundSchema))
                {
                    UpdateLinkConsumerToRequestSchema(consumer, foundSchema);
                }
            }
        }

        /// <summary>
        /// Regenerates each shared response schema once, using the first consumer of each selector
        /// group. It relies on the links made in CreateResponseSchemas, since name and number are
        /// read through consumer.ResponseSchema.
        /// </summary>
        private void UpdateResponseSchemas([NotNull] IEnumerable<IFOpcUaConsumer> consumers, bool includeContent)
        {
            var filteredConsumers = consumers.GroupBy(c => SchemaSelectorService.GetSchemaSelector(c))
                                             .Select(g => g.First());

            foreach (var consumer in filteredConsumers)
            {
                using (var coverGenerator = CreateResponseCoverGenerator(consumer))
                {
                    // The schema is unlocked before GenerateCompleteInterface so the interface can
                    // be rewritten; the name and number are then brought in line.
                    coverGenerator.UnLock();
                    coverGenerator.GenerateCompleteInterface();

                    UpdateResponseSchemaName(consumer);
                    UpdateResponseSchemaNumber(consumer);
                }
            }
        }

        /// <summary>
        /// Request counterpart of UpdateResponseSchemas, using the same grouping.
        /// </summary>
        private void UpdateRequestSchemas([NotNull] IEnumerable<IFOpcUaConsumer> consumers, bool includeContent)
        {
            var filteredConsumers = consumers.GroupBy(c => SchemaSelectorService.GetSchemaSelector(c))
                                             .Select(g => g.First());

            foreach (var consumer in filteredConsumers)
            {
                using (var coverGenerator = CreateRequestCoverGenerator(consumer))
                {
                    coverGenerator.UnLock();
                    coverGenerator.GenerateCompleteInterface();

                    UpdateRequestSchemaName(consumer);
                    UpdateRequestSchemaNumber(consumer);
                }
            }
        }

        [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "Cognitive Complexity not recognized as covered")]
        private bool TryFindResponseSchema([NotNull] IFOpcUaConsumer consumer, out IFOpcConsumerResponseSchema consumerSchema)
        {
            // Scans every F extension block on the consumer's CPU. It returns the first response
            // schema the selector service accepts for sharing, or null with false when none
            // matches.
            consumerSchema = consumer.FCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFOpcConsumerResponseSchema>()
                                     .FirstOrDefault(schema => SchemaSelectorService.CanShareSameSchema(consumer, schema));

            return consumerSchema != null;
        }

        [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "Cognitive Complexity not recognized as covered")]
        private bool TryFindRequestSchema([NotNull] IFOpcUaConsumer consumer, out IFOpcConsumerRequestSchema consumerSchema)
        {
            // Same search as TryFindResponseSchema, over request schema blocks.
            consumerSchema = consumer.FCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFOpcConsumerRequestSchema>()
                                     .FirstOrDefault(schema => SchemaSelectorService.CanShareSameSchema(consumer, schema));

            return consumerSchema != null;
        }

        /// <summary>
        /// The link is written only when the model does not already hold it, so repeated runs leave
        /// existing links untouched.
        /// </summary>
        private void UpdateLinkConsumerToResponseSchema([NotNull] IFOpcUaConsumer consumer, [NotNull] IFOpcConsumerResponseSchema consumerSchema)
        {
            if (!ClientModel.IsConsumerLinkedToResponseSchema(consumer, consumerSchema))
            {
                ClientModel.SetLinkConsumerToResponseSchema(consumer, consumerSchema);
            }
        }

        private void UpdateLinkConsumerToRequestSchema([NotNull] IFOpcUaConsumer consumer, [NotNull] IFOpcConsumerRequestSchema consumerSchema)
        {
            if (!ClientModel.IsConsumerLinkedToRequestSchema(consumer, consumerSchema))
            {
                ClientModel.SetLinkConsumerToRequestSchema(consumer, consumerSchema);
            }
        }

        /// <summary>
        /// The generated name is assigned only when it differs, so an unchanged schema is not
        /// written to.
        /// </summary>
        private void UpdateResponseSchemaName([NotNull] IFOpcUaConsumer consumer)
        {
            var name = BlockNameGenerator.GetConsumerResponseCoverSchemaName(consumer);

            if (consumer.ResponseSchema.Name != name)
            {
                consumer.ResponseSchema.Name = name;
            }
        }

        private void UpdateRequestSchemaName([NotNull] IFOpcUaConsumer consumer)
        {
            var name = BlockNameGenerator.GetConsumerRequestCoverSchemaName(consumer);

            if (consumer.RequestSchema.Name != name)
            {
                consumer.RequestSchema.Name = name;
            }
        }

        /// <summary>
        /// Guarded by HasResponseSchema, so a consumer without a linked schema is skipped rather
        /// than dereferenced.
        /// </summary>
        private void UpdateResponseSchemaNumber([NotNull] IFOpcUaConsumer consumer)
        {
            if (consumer.HasResponseSchema)
            {
                UpdateSchemaNumber(consumer.ResponseSchema.FBlock);
            }
        }

        private void UpdateRequestSchemaNumber([NotNull] IFOpcUaConsumer consumer)
        {
            if (consumer.HasRequestSchema)
            {
                UpdateSchemaNumber(consumer.RequestSchema.FBlock);
            }
        }

        /// <summary>
        /// A number already inside the CPU's function block range is kept. Otherwise the finder is
        /// asked for a free FB number. Example: with a range of 100–199 and a block numbered 50, a
        /// returned 120 is assigned, while a negative result leaves 50 in place.
        /// </summary>
        private void UpdateSchemaNumber([NotNull] IFBlock block)
        {
            if (!block.FCpu.FProgramSettings.BlockRanges.FunctionBlocks.Contains(block.BlockNumber))
            {
                var nextFreeFbNumber = BlockNumbersFinder.FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass.Fb, block.Name);

                if (nextFreeFbNumber >= 0)
                {
                    block.BlockNumber = nextFreeFbNumber;
                }
            }
        }

        #endregion Create/Update Response Schemas

        #region Create/Update Response/Request Instances

        /// <summary>
        /// Only consumers without a response instance get one. Each new data block is linked
        /// straight away, so the update step that follows also reaches it.
        /// </summary>
        private void CreateResponseInstances([NotNull] IEnumerable<IFOpcUaConsumer> consumers)
        {
            var filteredConsumers = consumers.Where(c => !c.HasResponseInstance);

            foreach (var consumer in filteredConsumers)
            {
                var generatedInstance = CreateResponseInstanceBlock(consumer);

                UpdateLinkConsumerToResponseInstance(consumer, generatedInstance);
            }
        }

        private void CreateRequestInstances([NotNull] IEnumerable<IFOpcUaConsumer> consumers)
        {
            var filteredConsumers = consumers.Where(c => !c.HasRequestInstance);

            foreach (var consumer in filteredConsumers)
            {
                var generatedInstance = CreateRequestInstanceBlock(consumer);

                UpdateLinkConsumerToRequestInstance(consumer, generatedInstance);
            }
        }

        /// <summary>
        /// For each consumer with no com block: create the block, write its code, then link it to
        /// the consumer.
        /// </summary>
        private void CreateComBlock([NotNull] IEnumerable<IFOpcUaConsumer> consumers)
        {
            var filteredConsumers = consumers.Where(c => !c.HasComBlock);

            foreach (var consumer in filteredConsumers)
            {
                var comGenerator = ClientFactory.CreateConsumerComGenerator(consumer);
                var generatedComBlock = comGenerator.CreateBlock();
                comGenerator.WriteCodeBlock();
                UpdateLinkConsumerToComBlock(consumer, generatedComBlock);
            }
        }

        /// <summary>
        /// Because this runs after CreateComBlock, it also reaches consumers whose com block was
        /// just created if HasComBlock now reports it. A fresh com generator is requested for each
        /// consumer.
        /// </summary>
        private void UpdateComBlock([NotNull] IEnumerable<IFOpcUaConsumer> consumers)
        {
            var filteredConsumers = consumers.Where(c => c.HasComBlock);

            foreach (var consumer in filteredConsumers)
            {
                ClientFactory.CreateConsumerComGenerator(consumer).UpdateCodeBlock();
            }
        }

        /// <summary>
        /// Brings the name and block number of each existing response instance in line with the
        /// generator and the CPU's data block range.
        /// </summary>
        private void UpdateResponseInstances([NotNull] IEnumerable<IFOpcUaConsumer> consumers)
        {
            var filteredConsumers = consumers.Where(c => c.HasResponseInstance);

            foreach (var consumer in filteredConsumers)
            {
                UpdateResponseInstanceName(consumer);
                UpdateResponseInstanceBlockNumber(consumer);
            }
        }

        private void UpdateRequestInstances([NotNull] IEnumerable<IFOpcUaConsumer> consumers)
        {
            var filteredConsumers = consumers.Where(c => c.HasRequestInstance);

            foreach (var consumer in filteredConsumers)
            {
                UpdateRequestInstanceName(consumer);
                UpdateRequestInstanceBlockNumber(consumer);
            }
        }

        [NotNull]
        private IFOpcConsumerResponseInstance CreateResponseInstanceBlock([NotNull] IFOpcUaConsumer consumer)
        {
            // The cast throws if the linked schema block is not a function block, so a schema must
            // be linked before this runs.
            var consumerSchemaFB = (IFFunctionBlock)consumer.ResponseSchema.FBlock;
            var name = BlockNameGenerator.GetConsumerResponseInstanceName(consumer);
            // A free DB number is taken directly here, unlike the update path, which uses the
            // finder variant with compile feedback and the block's name.
            var blockNumber = BlockNumbersFinder.FindNextFreeSystemBlockNumer(BlockClass.Db);
            // The target folder is passed as a delegate, so the generation service resolves it.
            // Response instances go to the safety OPC data blocks folder.
            var createdDB = BlockGenerationService.CreateCoverInstanceDataBlock<IFOpcConsumerResponseInstance>(consumerSchemaFB, "F_OpcConsumer",
                () => consumerSchemaFB.FCpu.ProgamBlockFolder.SafetyOpcDataBlocksFolder,
                BlockIdentityConstants.GetIdentityByName(BlockName.OPC_CONSUMER_DATABLOCK),
                name, blockNumber);

            return createdDB;
        }

        [NotNull]
        private IFOpcConsumerRequestInstance CreateRequestInstanceBlock([NotNull] IFOpcUaConsumer consumer)
        {
            var schemaFB = (IFFunctionBlock)consumer.RequestSchema.FBlock;
            var name = BlockNameGenerator.GetConsumerRequestInstanceName(consumer);
            var blockNumber = BlockNumbersFinder.FindNextFreeSystemBlockNumer(BlockClass.Db);
            // Unlike the response instance, the request instance is placed in the safety compiler
            // blocks folder and uses the request data block identity.
            var createdDB = BlockGenerationService.CreateCoverInstanceDataBlock<IFOpcConsumerRequestInstance>(schemaFB, "F_OpcConsumer",
                () => schemaFB.FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder,
                BlockIdentityConstants.GetIdentityByName(BlockName.OPC_CONSUMER_REQUEST_DB),
                name, blockNumber);

            return createdDB;
        }

        /// <summary>
        /// As with the schema links, the instance link is set only when missing.
        /// </summary>
        private void UpdateLinkConsumerToResponseInstance([NotNull] IFOpcUaConsumer consumer, [NotNull] IFOpcConsumerResponseInstance consumerInstance)
        {
            if (!ClientModel.IsConsumerLinkedToResponseInstance(consumer, consumerInstance))
            {
                ClientModel.SetLinkConsumerToResponseInstance(consumer, consumerInstance);
            }
        }

        private void UpdateLinkConsumerToRequestInstance([NotNull] IFOpcUaConsumer consumer, [NotNull] IFOpcConsumerRequestInstance consumerInstance)
        {
            if (!ClientModel.IsConsumerLinkedToRequestInstance(consumer, consumerInstance))
            {
                ClientModel.SetLinkConsumerToRequestInstance(consumer, consumerInstance);
            }
        }

        private void UpdateLinkConsumerToComBlock([NotNull] IFOpcUaConsumer consumer, [NotNull] IOfflineBlockBase comSchema)
        {
            if (!ClientModel.IsConsumerLinkedToComBlock(consumer, comSchema))
            {
                ClientModel.SetLinkConsumerToComBlock(consumer, comSchema);
            }
        }

        /// <summary>
        /// The generated instance name is assigned only when it differs from the current one.
        /// </summary>
        private void UpdateResponseInstanceName([NotNull] IFOpcUaConsumer consumer)
        {
            var name = BlockNameGenerator.GetConsumerResponseInstanceName(consumer);

            if (consumer.ResponseInstance.Name != name)
            {
                consumer.ResponseInstance.Name = name;
            }
        }

        private void UpdateRequestInstanceName([NotNull] IFOpcUaConsumer consumer)
        {
            var name = BlockNameGenerator.GetConsumerRequestInstanceName(consumer);

            if (consumer.RequestInstance.Name != name)
            {
                consumer.RequestInstance.Name = name;
            }
        }

        /// <summary>
        /// Guarded by HasResponseInstance even though the caller already filters on it, so it
        /// cannot dereference a missing instance.
        /// </summary>
        private void UpdateResponseInstanceBlockNumber([NotNull] IFOpcUaConsumer consumer)
        {
            if (consumer.HasResponseInstance)
            {
                UpdateInstanceBlockNumber(consumer.ResponseInstance.FBlock);
            }
        }

        private void UpdateRequestInstanceBlockNumber([NotNull] IFOpcUaConsumer consumer)
        {
            if (consumer.HasRequestInstance)
            {
                UpdateInstanceBlockNumber(consumer.RequestInstance.FBlock);
            }
        }

        /// <summary>
        /// The block interface is refreshed before the range check. A number outside the CPU's data
        /// block range is replaced only when the finder returns a non-negative number.
        /// </summary>
        private void UpdateInstanceBlockNumber([NotNull] IFBlock block)
        {
            block.BlockInterface.UpdateBlockInterface(false);
            if (!block.FCpu.FProgramSettings.BlockRanges.DataBlocks.Contains(block.BlockNumber))
            {
                var nextFreeFbNumber = BlockNumbersFinder.FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass.Db, block.Name);

                if (nextFreeFbNumber >= 0)
                {
                    block.BlockNumber = nextFreeFbNumber;
                }
            }
        }

        #endregion Create/Update Response/Request Instances

        /// <summary>
        /// Each call builds a new generator carrying KeepBlockEditable; callers wrap it in using so
        /// it is disposed once its work is done.
        /// </summary>
        private IConsumerResponseCoverGenerator CreateResponseCoverGenerator(IFOpcUaConsumer consumer)
        {
            return ClientFactory.CreateConsumerResponseCoverGenerator(consumer, KeepBlockEditable);
        }

        private IConsumerRequestCoverGenerator CreateRequestCoverGenerator(IFOpcUaConsumer consumer)
        {
            return ClientFactory.CreateConsumerRequestCoverGenerator(consumer, KeepBlockEditable);
        }
    }
}
