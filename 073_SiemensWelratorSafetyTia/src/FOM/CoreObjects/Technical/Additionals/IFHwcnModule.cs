/*
 * Declares a read-only view of an F-module's configuration values, extending the module
 * information. Each value comes as a typed property paired with a String property of the same
 * stem, so a caller can read it either as a number or flag or as text. The values cover channel
 * masks, passivation, byte and channel counts per data type and direction, failsafe lengths, base
 * and logical addresses, CRCs, the module id and type, the monitoring time and operator
 * acknowledgement. No member sets a value.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Convert = global::System.Convert;

    public interface IFHwcnModule : IFModuleInformationExtension
    {
        /// <summary>
        /// The channel masks and base addresses are uint, while the counts and lengths are int.
        /// </summary>
        uint ChannelMaskIn { get; }
        string ChannelMaskInString { get; }
        uint ChannelMaskOut { get; }
        string ChannelMaskOutString { get; }
        int ChannelPassivation { get; }
        string ChannelPassivationString { get; }
        int ChannelPassivationSupported { get; }
        string ChannelPassivationSupportedString { get; }
        /// <summary>
        /// Each Count property has an In and an Out form per data type. Only the boolean input
        /// counts carry the 1v1 suffix.
        /// </summary>
        int CountByteBoolIn1v1 { get; }
        string CountByteBoolIn1v1String { get; }
        int CountByteBoolOut { get; }
        string CountByteBoolOutString { get; }
        int CountByteCompositeIn { get; }
        string CountByteCompositeInString { get; }
        int CountByteCompositeOut { get; }
        string CountByteCompositeOutString { get; }
        int CountByteU8U8In { get; }
        string CountByteU8U8InString { get; }
        int CountByteU8U8Out { get; }
        string CountByteU8U8OutString { get; }
        int CountChannelBoolIn1v1 { get; }
        string CountChannelBoolIn1v1String { get; }
        int CountChannelBoolOut { get; }
        string CountChannelBoolOutString { get; }
        int CountChannelDIntIn { get; }
        string CountChannelDIntInString { get; }
        int CountChannelDIntOut { get; }
        string CountChannelDIntOutString { get; }
        int CountChannelIntIn { get; }
        string CountChannelIntInString { get; }
        int CountChannelIntOut { get; }
        string CountChannelIntOutString { get; }
        int CountChannelRealIn { get; }
        string CountChannelRealInString { get; }
        int CountChannelRealOut { get; }
        string CountChannelRealOutString { get; }
        uint DataStructureVersion { get; }
        string DataStructureVersionString { get; }
        /// <summary>
        /// FIOStructureDescCRC is a long, whereas ModuleCRC is an int.
        /// </summary>
        long FIOStructureDescCRC { get; }
        string FIOStructureDescCRCString { get; }
        uint FParVersionMode { get; }
        string FParVersionModeString { get; }
        uint InputBaseAddress { get; }
        string InputBaseAddressString { get; }
        int LengthByteInWithFailsafe { get; }
        string LengthByteInWithFailsafeString { get; }
        int LengthByteOutWithFailsafe { get; }
        string LengthByteOutWithFailsafeString { get; }
        int LogicalAdr { get; }
        string LogicalAdrString { get; }
        int ModuleCRC { get; }
        string ModuleCRCString { get; }
        /// <summary>
        /// ModuleId is already a string and still has a ModuleIdString partner.
        /// </summary>
        string ModuleId { get; }
        string ModuleIdString { get; }
        int ModuleType { get; }
        string ModuleTypeString { get; }
        uint MonitoringTime { get; }
        string MonitoringTimeString { get; }
        uint OutputBaseAddress { get; }
        string OutputBaseAddressString { get; }
        /// <summary>
        /// UsesOperatorAck is the only flag, and its text form comes from UsesOperatorAckString.
        /// </summary>
        bool UsesOperatorAck { get; }
        string UsesOperatorAckString { get; }
    }
}
