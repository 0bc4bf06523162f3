namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BlockTemplateDatas;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using global::Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    ///     This interface is an accessor for the cover containing the ua consumer interface. The following details are
    ///     supported:
    ///     1. An accessor providing all details for all blocks which behave on the same system signature level for functional
    ///     signature.
    /// </summary>
    internal class OpcUaConsumerRequestCoverBlockInfoAccessor : BaseBlockInfoAccessor, IOpcUaConsumerRequestCoverBlockInfoAccessor
    {
        /// <summary>
        ///     The opcua consumer.
        /// </summary>
        private readonly IFOpcUaConsumer m_OpcUaConsumer;

        /// <summary>
        ///     Initializes a new instance of the <see cref="OpcUaConsumerRequestCoverBlockInfoAccessor" /> class.
        /// </summary>
        /// <param name="functionalSignatureBlFactory">The functional signature bl factory.</param>
        /// <param name="driverTemplateAccess">The driver template access (Driver-Settings).</param>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="targetBlock">The target block.</param>
        /// <param name="opcUaProvider">The ua consumer.</param>
        public OpcUaConsumerRequestCoverBlockInfoAccessor(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlock, IFOpcUaConsumer opcUaProvider)
            : base(functionalSignatureBlFactory, driverTemplateAccess, blockType, targetBlock, opcUaProvider.FCpu.FProgramSettings.SafetySystemVersion)
        {
            // The null check runs only after the base constructor has already read the consumer's
            // CPU settings.
            m_OpcUaConsumer = opcUaProvider ?? throw new System.ArgumentNullException(nameof(opcUaProvider));
            // The template data is fetched once, using the base-class driver settings, block type,
            // target block and safety system version, and is fixed for the lifetime of this
            // accessor.
            LocalTemplateData = FunctionalSignatureBlFactory.GetBlockTemplateData(m_DriverTemplateAccess, LocalBlockType, LocalTargetBlock, m_SafetySystemVersion);
        }

        /// <summary>
        ///     Gets the local template data.
        /// </summary>
        /// <value>The local template data.</value>
        public IBlockTemplateData LocalTemplateData { get; }

        /// <summary>
        ///     Gets or sets the partner response cover block information accessor.
        /// </summary>
        /// <value>The partner response cover block information accessor.</value>
        public IOpcUaConsumerResponseCoverBlockInfoAccessor PartnerResponseCoverBlockInfoAccessor { get; set; }

        /// <summary>
        ///     Gets the local code content.
        /// </summary>
        /// <value>The local code content.</value>
        public override CodeTemplate LocalCodeContent => LocalTemplateData.LocalCodeContent;

        /// <summary>
        ///     Gets the name.
        /// </summary>
        /// <returns>Name of the cover. </returns>
        public override string GetName()
        {
            // The cover name is the name of the request schema, not the name of the request
            // instance.
            return m_OpcUaConsumer.RequestSchema.Name;
        }

        /// <summary>
        ///     Gets the type of the block.
        /// </summary>
        /// <returns>The block type of the cover which hosts the ua consumer interface. </returns>
        public override BlockType GetBlockType()
        {
            return LocalBlockType;
        }

        /// <summary>
        ///     Gets the type of the direction.
        /// </summary>
        /// <returns> Either SRCBlock or DstBlock </returns>
        public DirectionType GetDirectionType()
        {
            // A request cover always reports itself as the source block.
            return DirectionType.SrcBlock;
        }

        /// <summary>
        ///     Gets the ua consumer.
        /// </summary>
        /// <returns></returns>
        public IFOpcUaConsumer GetOpcUaConsumer()
        {
            return m_OpcUaConsumer;
        }

        /// <summary>
        ///     Returns the name of the identifier
        /// </summary>
        /// <returns></returns>
        public string GetIdentifierName()
        {
            // The identifier name is the request instance name, which is different from the schema
            // name returned by GetName.
            return m_OpcUaConsumer.RequestInstance.Name;
        }
    }
}
