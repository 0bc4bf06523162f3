/*
 * Exposes, read-only, the configured safety parameters of one OPC UA consumer, along with its
 * designated cycle time, safety data UDT and response instance. Through IDebugInfoData it also
 * carries debug info data. Every member is a getter, so nothing here changes the consumer.
 */
using Siemens.Welrator.Safety.Core.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation
{
    /// <summary>
    /// The data class for the OpcUaConsumer.
    /// </summary>
    internal interface IOpcUaConsumerDataAccessor : IDebugInfoData
    {
        #region Safety related data

        uint SafetyProviderIDConfigured { get; }

        uint SafetyConsumerIDConfigured { get; }

        string SafetyBaseIDConfigured { get; }

        /// <summary>
        /// Typed as byte here, while IOpcUaConsumerDataProvider declares a SafetyProviderLevel of
        /// type uint, so any value read here fits there without loss.
        /// </summary>
        byte SafetyProviderLevel { get; }

        uint SafetyStructureSignature { get; }

        uint SafetyConsumerTimeout { get; }

        bool SafetyOperatorAckNecessary { get; }

        ushort SafetyErrorIntervalLimit { get; }

        #endregion

        uint DesignatedCycleTime { get; }

        IUdt SafetyDataUdt { get; }
        IFInstanceDataBlock ResponseInstance { get; }

        ICompileInterfaceMember GetUserEvtalinblePassValuesUdt();
    }
}
