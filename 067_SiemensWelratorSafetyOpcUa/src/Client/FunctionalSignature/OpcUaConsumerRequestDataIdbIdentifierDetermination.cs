namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using Base.FunctionalSignature;
    using Core.SignatureService.FunctionalSignature;
    using Core.SignatureService.FunctionalSignature.ElementCreation;
    using FOM;
    using FOM.FBlocks;
    using FOM.FExpressions;
    using FOM.FExpressions.FTags;
    using Interface.FOM;

    /// <summary>
    /// Implements the base <see cref="IIdentifierDetermination" /> to determine
    /// identifiers for OPC UA consumer request safety interface DB.
    /// </summary>
    /// <seealso cref="IIdentifierDetermination" />
    /// <seealso cref="BaseOpcUaDataIdbIdentifierDetermination" />
    internal class OpcUaConsumerRequestDataIdbIdentifierDetermination : BaseOpcUaDataIdbIdentifierDetermination
    {
        /// <inheritdoc />
        /// <summary>
        /// Gets the safety data IDB data member.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="fDataMember">The fail safe data IDB data member.</param>
        /// <returns>
        /// Returns true if the fail safe data IDB could be resolved.
        /// </returns>
        protected override bool GetSafetyDataIdbDataMember(IIdentifierContext context, out IFDataMember fDataMember)
        {
            // The context must already hold the request cover accessor, as the structure
            // expectation generator registers it.
            IOpcUaConsumerRequestCoverBlockInfoAccessor opcUaConsumerRequestCoverBlockInfoAccessor =
                context.GetContextObject<IOpcUaConsumerRequestCoverBlockInfoAccessor>();

            // The consumer comes from the request cover accessor even when the lookup below uses
            // the request schema.
            IFOpcUaConsumer opcUaConsumer = opcUaConsumerRequestCoverBlockInfoAccessor.GetOpcUaConsumer();

            // A missing request schema is an error; it is not reported as a missing member with a
            // false result.
            if (!opcUaConsumer.HasRequestSchema)
            {
                // Distinct from a member that is simply not found, which only returns false.
                throw new FunctionalSignatureException("No request schema found");
            }

            // The lookup uses the consumer's SafetyDataMapping inside the failsafe program of the
            // request schema's CPU; a false result leaves fDataMember unresolved.
            return opcUaConsumer.RequestSchema.FBlock.FCpu.FailsafeProgram.TryFindDataMember(
                opcUaConsumer.SafetyDataMapping, out fDataMember);
        }
    }
}
