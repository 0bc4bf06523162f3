namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using System.Collections.Generic;

    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using global::Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    ///     This class represents the factory for the plain ua consumer interface into the system signature.
    /// </summary>
    internal class OpcUaConsumerPlainSystemSignatureFactory : IOpcUaConsumerPlainSystemSignatureFactory
    {
        /// <summary>
        ///     Cover transformation recognizer.
        /// </summary>
        private IFOpcUaConsumerCoverTransformNeededDeterminer m_FOpcUaConsumerCoverTransformNeededDeterminer;

        /// <summary>
        ///     Gets the f op cua consumer cover transform needed determiner.
        /// </summary>
        /// <value> The f op cua consumer cover transform needed determiner. </value>
        private IFOpcUaConsumerCoverTransformNeededDeterminer FOpcUaConsumerCoverTransformNeededDeterminer => m_FOpcUaConsumerCoverTransformNeededDeterminer ?? (m_FOpcUaConsumerCoverTransformNeededDeterminer = new FOpcUaConsumerCoverTransformNeededDeterminer());

        /// <summary>
        ///     Gets the ua consumer request cover block info accessor.
        /// </summary>
        public IOpcUaConsumerRequestCoverBlockInfoAccessor GetOpcUaConsumerRequestCoverBlockInfoAccessor(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, BlockType blockType,
            TargetBlocks targetBlock, IFOpcUaConsumer opcUaConsumer)
        {
            // The request accessor is always paired with a new response partner of block type
            // InstanceOther, whatever block type the caller passes.
            var ua = new OpcUaConsumerResponseCoverBlockInfoAccessor(plainFunctionalSignatureBlFactory, driverTemplateAccess, BlockType.InstanceOther, targetBlock, opcUaConsumer);
            var request = new OpcUaConsumerRequestCoverBlockInfoAccessor(plainFunctionalSignatureBlFactory, driverTemplateAccess, blockType, targetBlock, opcUaConsumer);

            // The two accessors point at each other, so either side can reach its partner's data.
            request.PartnerResponseCoverBlockInfoAccessor = ua;
            ua.PartnerRequestCoverBlockInfoAccessor = request;

            return request;
        }

        /// <summary>
        ///     Gets the op cua consumer response cover block info accessor.
        /// </summary>
        public IOpcUaConsumerResponseCoverBlockInfoAccessor GetOpcUaConsumerResponseCoverBlockInfoAccessor(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, BlockType blockType, TargetBlocks targetBlock,
            IFOpcUaConsumer opcUaConsumer)
        {
            // Here both partners get the caller's block type, unlike the request variant, which
            // forces InstanceOther on the response side.
            var request = new OpcUaConsumerRequestCoverBlockInfoAccessor(plainFunctionalSignatureBlFactory, driverTemplateAccess, blockType, targetBlock, opcUaConsumer);
            var ua = new OpcUaConsumerResponseCoverBlockInfoAccessor(plainFunctionalSignatureBlFactory, driverTemplateAccess, blockType, targetBlock, opcUaConsumer);

            ua.PartnerRequestCoverBlockInfoAccessor = request;
            request.PartnerResponseCoverBlockInfoAccessor = ua;

            return ua;
        }

        /// <summary>
        ///     Gets the op cua consumer request structure expectation generator.
        /// </summary>
        public IOpcUaConsumerStructureExpectationGenerator GetOpcUaConsumerRequestStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ICodeTemplateExtendable fobCodeTemplate)
        {
            // Every request generator receives the current determiner instance, so generators
            // created after a reset share the new, empty record.
            return new OpcUaConsumerRequestStructureExpectationGenerator(plainFunctionalSignatureBlFactory, this, driverTemplateAccess, fobCodeTemplate, FOpcUaConsumerCoverTransformNeededDeterminer, new OpcUaConsumerRequestCoverTemplatesIntegrator(driverTemplateAccess));
        }

        /// <summary>
        ///     Gets the op cua consumer response structure expectation generator.
        /// </summary>
        public IOpcUaConsumerStructureExpectationGenerator GetOpcUaConsumerResponseStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ICodeTemplateExtendable fobCodeTemplate)
        {
            return new OpcUaConsumerResponseStructureExpectationGenerator(plainFunctionalSignatureBlFactory, this, driverTemplateAccess, fobCodeTemplate, FOpcUaConsumerCoverTransformNeededDeterminer, new OpcUaConsumerResponseCoverTemplatesIntegrator(driverTemplateAccess));
        }

        /// <summary>
        ///     Resets the calculation round trip relevant instances.
        /// </summary>
        public void ResetCalculationRoundtripRelevantInstances()
        {
            // Dropping the determiner means the next property access creates a new one with no
            // handled covers recorded.
            m_FOpcUaConsumerCoverTransformNeededDeterminer = null;
        }
    }

    /// <summary>
    ///     This class represents the determiner for cover transformation integration as states in the cover templates.
    /// </summary>
    internal class FOpcUaConsumerCoverTransformNeededDeterminer : IFOpcUaConsumerCoverTransformNeededDeterminer
    {
        /// <summary>
        ///     The handled cover blocks for the ua consumer
        /// </summary>
        private readonly HashSet<RelevantOpcUaConsumerCoverInformation> m_HandledCoverBlocks = new HashSet<RelevantOpcUaConsumerCoverInformation>();

        /// <summary>
        ///     Covers the already handled.
        /// </summary>
        /// <param name="coverBlockInfoAccessor"> The cover block information accessor.</param>
        /// <returns> true if already handled, else false</returns>
        public bool CoverAlreadyHandled(IOpcUaConsumerCoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            // A cover counts as handled when its code template and the consumer's safety and
            // non-safety UDT names match an entry that was already recorded.
            return m_HandledCoverBlocks.Contains(new RelevantOpcUaConsumerCoverInformation(coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor));
        }

        /// <summary>
        ///     Writes the cover to the known list of handled ones.
        /// </summary>
        /// <param name="coverBlockInfoAccessor"> The cover block information accessor.</param>
        public void CoverFinished(IOpcUaConsumerCoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            // Adding the same combination twice has no effect because the set keeps one entry per
            // equal key.
            m_HandledCoverBlocks.Add(new RelevantOpcUaConsumerCoverInformation(coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor));
        }

        /// <summary>
        ///     This class represents the information relevant for deciding if an ua consumer cover is already handled.
        /// </summary>
        private class RelevantOpcUaConsumerCoverInformation
        {
            /// <summary>
            ///     The code template
            /// </summary>
            private readonly global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.CodeTemplate m_CodeTemplate;

            /// <summary>
            ///     The name of the used safety udt interface at the client.
            /// </summary>
            private readonly string m_SafetyDataUdtName;

            /// <summary>
            ///     The name of the used non-safety udt interface at the client.
            /// </summary>
            private readonly string m_NonSafetyDataUdtName;

            /// <summary>
            ///     Initializes a new instance of the <see cref="RelevantOpcUaConsumerCoverInformation" /> class.
            /// </summary>
            /// <param name="codeTemplate">The code template.</param>
            /// <param name="blockInfoAccessor">The block information accessor.</param>
            public RelevantOpcUaConsumerCoverInformation(global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.CodeTemplate codeTemplate, IOpcUaConsumerCoverBlockInfoAccessor blockInfoAccessor)
            {
                // The template together with the two UDT names form the identity used for
                // duplicate detection.
                m_CodeTemplate = codeTemplate;
                // A missing safety UDT is recorded as an empty name, so two consumers without one
                // compare equal on this field.
                m_SafetyDataUdtName = blockInfoAccessor.GetOpcUaConsumer().HasSafetyDataUdt
                    ? blockInfoAccessor.GetOpcUaConsumer().SafetyDataUdt.Name
                    : "";
                // A missing non-safety UDT is treated the same way, as an empty name.
                m_NonSafetyDataUdtName = blockInfoAccessor.GetOpcUaConsumer().HasNonSafetyDataUdt
                    ? blockInfoAccessor.GetOpcUaConsumer().NonSafetyDataUdt.Name
                    : "";
            }

            /// <summary>
            ///     Gets the hash code.
            /// </summary>
            public override int GetHashCode()
            {
                // Each field hash is multiplied by its own factor before the XOR, so swapping the
                // two UDT names changes the hash. This must stay in step with Equals, which
                // compares the same three fields.
                return m_SafetyDataUdtName.GetHashCode() * 19541 ^ m_NonSafetyDataUdtName.GetHashCode() * 19457 ^ m_CodeTemplate.GetHashCode() * 18959;
            }

            /// <summary>
            ///     Equals the specified object.
            /// </summary>
            /// <param name="obj">The object.</param>
            public override bool Equals(object obj)
            {
                // Equality needs all three fields to match, and the template is compared with its
                // own Equals.
                return obj is RelevantOpcUaConsumerCoverInformation info
                       && info.m_SafetyDataUdtName == m_SafetyDataUdtName
                       && info.m_NonSafetyDataUdtName == m_NonSafetyDataUdtName
                       && info.m_CodeTemplate.Equals(m_CodeTemplate);
            }
        }
    }
}
