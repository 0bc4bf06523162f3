/*
 * Offers the same consumer safety parameters, cycle time, safety UDT and response instance as
 * IOpcUaConsumerDataAccessor. It combines them with the signature calculation data provider and
 * debug data provider contracts, so one object serves both roles.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation
{
    internal interface IOpcUaConsumerDataProvider : IFSignatureCalculationDataProvider, IDebugDataProvider
    {
        uint SafetyProviderIDConfigured { get; }

        uint SafetyConsumerIDConfigured { get; }

        string SafetyBaseIDConfigured { get; }

        /// <summary>
        /// Declared as uint here, while IOpcUaConsumerDataAccessor declares a byte, so this side is
        /// the wider of the two.
        /// </summary>
        uint SafetyProviderLevel { get; }

        uint SafetyStructureSignature { get; }

        uint SafetyConsumerTimeout { get; }

        bool SafetyOperatorAckNecessary { get; }

        ushort SafetyErrorIntervalLimit { get; }

        uint DesignatedCycleTime { get; }

        IUdt SafetyDataUdt { get; }
        IFInstanceDataBlock ResponseInstance { get; }

        ICompileInterfaceMember GetUserEvtalinblePassValuesUdt();
    }
}
