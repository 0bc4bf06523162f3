/*
 * Links an OPC UA provider to its diagnostic schema and its provider schema through a server model
 * that is created lazily. It then makes sure the provider has an instance data block. When the
 * instance is missing, one is created from the provider schema's function block. Otherwise the
 * existing instance's name, interface and block number are refreshed. Links and names are written
 * only when the current value differs.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.Identity;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    internal class ProviderBlockGenerator : IProviderBlockGenerator
    {
        /// <summary>
        /// Backing field for ServerModel: the factory creates the model on first access and the
        /// same model is reused afterwards.
        /// </summary>
        private IServerModel m_ServerModel;

        private IBlockGenerationService BlockGenerationService { get; }

        private IProviderNameGenerator BlockNameLogic { get; }

        private IServerFactory ServerFactory { get; }

        private IServerModel ServerModel => m_ServerModel ?? (m_ServerModel = ServerFactory.CreateServerModel());

        private ICompileBlockNumbersFinder BlockNumbersFinder { get; }

        public ProviderBlockGenerator(
            IServerFactory serverFactory,
            IBlockGenerationService blockGenerationService,
            IProviderNameGenerator blockNameLogic,
            ICompileBlockNumbersFinder blockNumbersFinder)
        {
            ServerFactory = serverFactory;
            BlockGenerationService = blockGenerationService;
            BlockNameLogic = blockNameLogic;
            BlockNumbersFinder = blockNumbersFinder;
        }

        /// <summary>
        /// The name comes from the naming logic and the number is the next free system DB number,
        /// requested before creation. The instance data block is generated from the schema's
        /// function block with the fixed "F_OpcProvider" argument and the provider cover instance
        /// identity. It is then linked to the provider.
        /// </summary>
        private void CreateProviderInstance(IFOpcUaProviderSchema providerSchema, IFOpcUaProvider provider)
        {
            string name = BlockNameLogic.GetProviderInstanceName(provider);
            int blockNumber = BlockNumbersFinder.FindNextFreeSystemBlockNumer(BlockClass.SYSDB);

            // The cast throws if the provider schema's block is not a function block.
            var providerSchemaFB = (IFFunctionBlock)providerSchema.FBlock;
            var providerInstance = BlockGenerationService.CreateCoverInstanceDataBlock<IFOpcUaProviderInstance>(
                providerSchemaFB, "F_OpcProvider", () => providerSchemaFB.FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder, BlockNameIdentityMap.GetIdentity(BlockIdentityConstants.FOpcUaProviderCoverInstance),  
                name, blockNumber);

            UpdateLinkProviderToInstance(provider, providerInstance);
        }

        public void UpdateProvider(IFOpcUaProvider provider, IFOpcUaDiagnosticProviderSchema diagnosticSchema, IFOpcUaProviderSchema providerSchema)
        {
            // The links are set before the instance step, and a missing instance is created from
            // the same providerSchema that was just linked.
            UpdateLinkProviderToDiagnosticSchema(provider, diagnosticSchema);
            UpdateLinkProviderToSchema(provider, providerSchema);
            CreateOrUpdateInstanceBlock(provider, providerSchema);
        }



        private void UpdateProviderInstance(IFOpcUaProvider provider)
        {
            UpdateProviderInstanceName(provider);
            UpdateProviderInstanceInterface(provider);
            UpdateProviderInstanceBlockNumber(provider);
        }

        private void CreateOrUpdateInstanceBlock(IFOpcUaProvider provider, IFOpcUaProviderSchema providerSchema)
        {
            // HasInstance chooses between creating a new instance and refreshing the existing one
            // via provider.Instance; the refresh path needs an instance to exist.
            if (!provider.HasInstance)
            {
                CreateProviderInstance(providerSchema, provider);
            }
            else
            {
                UpdateProviderInstance(provider);
            }
        }

        private void UpdateLinkProviderToDiagnosticSchema(IFOpcUaProvider provider, IFOpcUaDiagnosticProviderSchema diagnosticSchema)
        {
            if (!ServerModel.IsProviderLinkedToDiagnosticSchema(provider, diagnosticSchema))
            {
                ServerModel.SetLinkProviderToDiagnosticSchema(provider, diagnosticSchema);
            }
        }

        private void UpdateLinkProviderToSchema(IFOpcUaProvider provider, IFOpcUaProviderSchema providerSchema)
        {
            if (!ServerModel.IsProviderLinkedToSchema(provider, providerSchema))
            {
                ServerModel.SetLinkProviderToSchema(provider, providerSchema);
            }
        }

        private void UpdateProviderInstanceBlockNumber(IFOpcUaProvider provider)
        {
            var fBlock = provider.Instance.FBlock;
            // Renumbers only when the current number lies outside the configured data-block range.
            // A result below zero from the finder is ignored, so the block then keeps its old
            // number.
            if (!fBlock.FCpu.FProgramSettings.BlockRanges.DataBlocks.Contains(fBlock.BlockNumber))
            {
                int newBlockNumber = BlockNumbersFinder.FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass.SYSDB, fBlock.Name);
                if (newBlockNumber >= 0)
                {
                    fBlock.BlockNumber = newBlockNumber;
                }
            }
        }

        private void UpdateLinkProviderToInstance(IFOpcUaProvider provider, IFOpcUaProviderInstance providerInstance)
        {
            if (!ServerModel.IsProviderLinkedToInstance(provider, providerInstance))
            {
                ServerModel.SetLinkProviderToInstance(provider, providerInstance);
            }
        }

        private void UpdateProviderInstanceName(IFOpcUaProvider provider)
        {
            string newName = BlockNameLogic.GetProviderInstanceName(provider);

            // Renames only on change, so an instance whose name already matches is not written.
            if (provider.Instance.Name != newName)
            {
                provider.Instance.Name = newName;
            }
        }

        private void UpdateProviderInstanceInterface(IFOpcUaProvider provider)
        {
            // Only existing instances take this path, so their interface is refreshed here after
            // changes to the schema's interface; new instances are created from the current
            // schema.
            provider.Instance.FBlock.BlockInterface.UpdateBlockInterface();
        }

    }

}
