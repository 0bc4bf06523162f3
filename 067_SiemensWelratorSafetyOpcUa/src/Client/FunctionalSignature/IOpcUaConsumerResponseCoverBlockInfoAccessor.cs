/*
 * Adds a settable link to a request cover accessor, the opposite side of
 * PartnerResponseCoverBlockInfoAccessor.
 */
namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal interface IOpcUaConsumerResponseCoverBlockInfoAccessor : IOpcUaConsumerCoverBlockInfoAccessor
    {
        IOpcUaConsumerRequestCoverBlockInfoAccessor PartnerRequestCoverBlockInfoAccessor { get; set; }
    }
}
