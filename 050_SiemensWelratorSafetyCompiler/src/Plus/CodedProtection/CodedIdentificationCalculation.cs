/*
 * Computes 32-bit coded identification values for fail-safe channel drivers from start values and
 * B-signatures. GetStartValues sums the input's start values. GetInstanceBFor adds the module
 * driver's B-signature to that sum and subtracts the channel driver's, choosing each signature's
 * type by channel direction. GetCodedIdentificationValue then adds the B-signature of the relevant
 * channel driver value member. Every B-signature is looked up through the identifier mapping
 * factory given at construction; the class keeps no other state.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Compiler.Plus;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using System.Collections.Generic;
using System.Collections;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using F_COVER = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection {
    internal class CodedIdentificationCalculation : ICodedIdentificationCalculation {

        /// <summary>
        /// Each B-signature lookup creates a new mapping through this factory and calls
        /// GetOrCreateBSignature on it, so the factory decides whether signatures are reused across
        /// calls.
        /// </summary>
        readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        public CodedIdentificationCalculation(IIdentifierMappingFactory identifierMappingFactory) {
            m_IdentifierMappingFactory = identifierMappingFactory;
        }
        /// <summary>
        /// Compilers the driver start values.
        /// </summary>
        public uint GetStartValues(ICodedIdentificationCalculationInput codedIdentificationCalculationInput) {
            IList<uint> startValues = codedIdentificationCalculationInput.StartValues;

            // An empty start value list yields 0.
            uint result = 0;

            for (int i = 0; i < startValues.Count; i++) {
                // The addition is done in uint, so in an unchecked context it wraps modulo 2^32;
                // for example, start values 3 and 0xFFFFFFFF sum to 2.
                result += startValues[i];
            }
            // The wrapped sum is returned as the base for the signature calculation.
            return result;
        }

        /// <summary>
        /// Compilers the B-Signature fraction.
        /// </summary>
        public uint GetInstanceBFor(ICodedIdentificationCalculationInputForChannel codedIdentificationCalculationInput) {
            uint dbBSigHi = GetStartValues(codedIdentificationCalculationInput);

            // Every direction other than Output, Input included, takes the input-channel path.
            if (codedIdentificationCalculationInput.Direction == F_COVER.Direction.Output) {
                dbBSigHi = InstanceBForOutChannelDriver(dbBSigHi, codedIdentificationCalculationInput);
            } else {
                dbBSigHi = InstanceBForInChannelDriver(dbBSigHi, codedIdentificationCalculationInput);
            }

            return dbBSigHi;
        }

        /// <summary>
        /// Gets the value of the coded protection for the given member.
        /// </summary>
        /// <param name="calculationInput">The calculation input.</param>
        /// <returns>Represents the coded value.</returns>
        public uint GetCodedIdentificationValue(ICodedIdentificationCalculationInputForChannelValue calculationInput) {

            // The two parts are added in uint and may wrap, like the other sums here.
            return GetInstanceBFor(calculationInput) + GetBSignatureOfRelevantChannelDriverValueMember(calculationInput);
        }

        /// <summary>
        /// Gets the B signature of relevant channel driver value member.
        /// </summary>
        /// <param name="calculationInput">The calculation input.</param>
        /// <returns>The b signature.</returns>
        private uint GetBSignatureOfRelevantChannelDriverValueMember(ICodedIdentificationCalculationInputForChannelValue calculationInput) {
            var driverValueMember = calculationInput.RelevantChannelDriverValueMember;
            // Every value member of an input channel, and every qualifier member of an output
            // channel, gets the Qualifier signature type. Only non-qualifier values of output
            // channels get NotRelevantInput.
            var bSignatureType = calculationInput.Direction == F_COVER.Direction.Input || calculationInput.IsQualifier ? FailsafeFixedBSignatureType.Qualifier : FailsafeFixedBSignatureType.NotRelevantInput;
            return (uint)m_IdentifierMappingFactory.CreateBSignatureMapping(driverValueMember, bSignatureType).GetOrCreateBSignature().BSignatureValue;
        }


        /// <summary>
        /// Compilers the B-Signature fraction for an input channel driver.
        /// </summary>
        private uint InstanceBForInChannelDriver(uint instanceB, ICodedIdentificationCalculationInputForChannel codedIdentificationCalculationInput) {

            // On the input path the module driver gets the Qualifier signature type and the
            // channel driver gets NotRelevantInput; the output path swaps both types.
            IBSignature bSignatureOfModuleDriver = m_IdentifierMappingFactory.CreateBSignatureMapping(codedIdentificationCalculationInput.RelevantModuleDriverMember, FailsafeFixedBSignatureType.Qualifier).GetOrCreateBSignature();
            instanceB = instanceB + (uint)bSignatureOfModuleDriver.BSignatureValue;

            var channelDriver = codedIdentificationCalculationInput.RelevantChannelDriverMember;
            IBSignature bSignatureOfChannelDriver = m_IdentifierMappingFactory.CreateBSignatureMapping(channelDriver, FailsafeFixedBSignatureType.NotRelevantInput).GetOrCreateBSignature();

            // The subtraction wraps below zero in an unchecked context; for example, a sum of 5
            // plus a module signature of 10 minus a channel signature of 20 gives 4294967291.
            instanceB = instanceB - (uint)bSignatureOfChannelDriver.BSignatureValue;
            return instanceB;
        }

        /// <summary>
        /// Compilers the B-Signature fraction for an output channel driver.
        /// </summary>
        private uint InstanceBForOutChannelDriver(uint instanceB, ICodedIdentificationCalculationInputForChannel codedIdentificationCalculationInput) {

            // This mirrors the input path with the signature types swapped: the module driver gets
            // NotRelevantInput and the channel driver gets Qualifier.
            IBSignature bSignatureOfModuleDriver = m_IdentifierMappingFactory.CreateBSignatureMapping(codedIdentificationCalculationInput.RelevantModuleDriverMember, FailsafeFixedBSignatureType.NotRelevantInput).GetOrCreateBSignature();
            instanceB = instanceB + (uint)bSignatureOfModuleDriver.BSignatureValue;

            var channelDriver = codedIdentificationCalculationInput.RelevantChannelDriverMember;
            IBSignature bSignatureOfChannelDriver = m_IdentifierMappingFactory.CreateBSignatureMapping(channelDriver, FailsafeFixedBSignatureType.Qualifier).GetOrCreateBSignature();

            instanceB = instanceB - (uint)bSignatureOfChannelDriver.BSignatureValue;
            return instanceB;
        }
    }
}
