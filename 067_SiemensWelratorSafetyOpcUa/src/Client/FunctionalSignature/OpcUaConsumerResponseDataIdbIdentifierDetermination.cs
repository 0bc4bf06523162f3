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
    /// identifiers for OPC UA consumer response safety interface DB.
    /// </summary>
    /// <seealso cref="IIdentifierDetermination" />
    /// <seealso cref="BaseOpcUaDataIdbIdentifierDetermination" />
    internal class OpcUaConsumerResponseDataIdbIdentifierDetermination : BaseOpcUaDataIdbIdentifierDetermination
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
            // The context must already hold the response cover accessor, as the structure
            // expectation generator registers it.
            IOpcUaConsumerResponseCoverBlockInfoAccessor opcUaConsumerResponseCoverBlockInfoAccessor =
                context.GetContextObject<IOpcUaConsumerResponseCoverBlockInfoAccessor>();

            // The consumer is read from the response cover accessor.
            IFOpcUaConsumer opcUaConsumer = opcUaConsumerResponseCoverBlockInfoAccessor.GetOpcUaConsumer();

            // A missing response schema is an error; it is not reported as a missing member with a
            // false result.
            if (!opcUaConsumer.HasResponseSchema)
            {
                // Distinct from a member that is simply not found, which only returns false.
                throw new FunctionalSignatureException("No response schema found");
            }

            // Same mapping as the request side, searched in the response schema's failsafe program
            // instead.
            return opcUaConsumer.ResponseSchema.FBlock.FCpu.FailsafeProgram.TryFindDataMember(
                opcUaConsumer.SafetyDataMapping, out fDataMember);
        }
    }
}
