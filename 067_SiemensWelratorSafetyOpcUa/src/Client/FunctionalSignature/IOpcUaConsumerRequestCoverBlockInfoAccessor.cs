/*
 * Adds a settable link to a response cover accessor, the opposite side of
 * PartnerRequestCoverBlockInfoAccessor.
 */
namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal interface IOpcUaConsumerRequestCoverBlockInfoAccessor : IOpcUaConsumerCoverBlockInfoAccessor
    {
        IOpcUaConsumerResponseCoverBlockInfoAccessor PartnerResponseCoverBlockInfoAccessor { get; set; }
    }
}
