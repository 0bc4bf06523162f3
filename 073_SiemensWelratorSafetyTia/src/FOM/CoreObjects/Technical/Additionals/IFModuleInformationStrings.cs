/*
 * Declares read-only strings for module information attributes. They cover channel masks,
 * passivation, parameter version mode, logical address, CRC, id, type, monitoring time, operator
 * acknowledgement and base addresses.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IFModuleInformationStrings
    {
        /// <summary>
        /// Masks come as an In/Out pair, as do the base address strings at the end.
        /// </summary>
        string ChannelMaskInString { get; }

        string ChannelMaskOutString { get; }

        string ChannelPassivationString { get; }

        string ChannelPassivationSupportedString { get; }

        string FParVersionModeString { get; }
        string LogicalAdrString { get; }
        string ModuleCRCString { get; }
        string ModuleIdString { get; }
        string ModuleTypeString { get; }

        string MonitoringTimeString { get; }

        string UsesOperatorAckString { get; }
        string InputBaseAddressString { get; }
        string OutputBaseAddressString { get; }
    }
}
