/*
 * Computes a coded identification value for a periphery variable. The variable's absolute offset
 * and input/output flag are resolved to diverse module bit address info, and the result is a
 * per-module start value plus a channel signature chosen by data type, qualifier flag and
 * qualifier mode. A variable that is a structured type used directly on I/O, with no data member,
 * is resolved member by member, and the member values are folded into an order-invariant CRC. Any
 * variable that does not resolve to a periphery address raises an exception.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.SignatureService;
using F_COVER = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Ident = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    /// <summary>
    /// Every query resolves its address through DiverseModuleBitAddresses, so periphery detection,
    /// module lookup and calculation all agree on which variables count as periphery.
    /// </summary>
    internal class CodedIdentificationViaPlainCalculator : ICodedIdentificationCalculator
    {
        private readonly IDriverBlocksBSignatureRepository m_DriverBlocksBSignatureRepository;
        private readonly ICodedIdentificationStartValues m_CodedIdentificationStartValues;

        private IFSignatureFactory FSignatureFactory { get; }
        private IDiverseModuleBitAddresses DiverseModuleBitAddresses { get; }

        public CodedIdentificationViaPlainCalculator(
            IDriverBlocksBSignatureRepository driverBlocksBSignatureRepository,
            IFSignatureFactory fSignatureFactory,
            ICodedIdentificationStartValues codedIdentificationStartValues,
            IDiverseModuleBitAddresses determineDiverseModuleBitAddresses)
        {
            // Any null dependency fails construction with ArgumentNullException, so later methods
            // never check these members for null.
            m_DriverBlocksBSignatureRepository = driverBlocksBSignatureRepository ?? throw new ArgumentNullException(nameof(driverBlocksBSignatureRepository));
            m_CodedIdentificationStartValues = codedIdentificationStartValues ?? throw new ArgumentNullException(nameof(codedIdentificationStartValues));
            FSignatureFactory = fSignatureFactory ?? throw new ArgumentNullException(nameof(fSignatureFactory));
            DiverseModuleBitAddresses = determineDiverseModuleBitAddresses ?? throw new ArgumentNullException(nameof(determineDiverseModuleBitAddresses));
        }

        /// <summary>
        /// IsFPeriphery and the later TryGetDiverseModuleBitAddress run the same lookup, so the
        /// second call only retrieves the info already known to exist.
        /// </summary>
        public IFSignatureValue GetCodedIdentification(ISimpleAccessIdentDataAccess identDataAccess)
        {
            if (IsFPeriphery(identDataAccess))
            {
                // The structured-type path is taken only when the variable itself carries no data
                // member but its wrapper has a UDT; otherwise the variable's own address is used.
                var isUdtInIo = !identDataAccess.HasDataMember && identDataAccess.IdentWrapper.HasUdt;
                if (isUdtInIo)
                {
                    return GetCodedIdentificationOfUdtOverIo(identDataAccess);
                }

                if (TryGetDiverseModuleBitAddress(identDataAccess, out var diverseModuleBitAddress))
                {
                    uint key = CalculateCodedId(diverseModuleBitAddress);
                    return FSignatureFactory.CreateFSignatureValue(key);
                }

            }

            // Reached whenever the range is Unsupported or the offset has no bit address info.
            throw new FunctionalSignatureCalculationException($"Could not calculate coded indentification of ident {identDataAccess.VariableName}");
        }

        public bool IsFPeriphery(ISimpleAccessIdentDataAccess identDataAccess)
            => TryGetDiverseModuleBitAddress(identDataAccess, out var _);

        /// <summary>
        /// Returns null for any variable that is not periphery, including an Unsupported range.
        /// </summary>
        public IFModule? FindModule(ISimpleAccessIdentDataAccess identDataAccess)
        {
            if (TryGetDiverseModuleBitAddress(identDataAccess, out var dmba))
            {
                return dmba.DiverseFModule.NonDiverseFModule;
            }
            return null;

        }

        /// <summary>
        /// Periphery is checked again, so the empty signature is returned only when the method is
        /// reached for a non-periphery variable.
        /// </summary>
        private IFSignatureValue GetCodedIdentificationOfUdtOverIo(ISimpleAccessIdentDataAccess identDataAccess)
        {
            if (IsFPeriphery(identDataAccess))
            {
                var funcSigCrC = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
                // Every range other than Input is treated as output here; Unsupported has
                // already been rejected by IsFPeriphery.
                F_COVER.Direction dir = identDataAccess.Range == Ident.OperandRange.Input ? F_COVER.Direction.Input : F_COVER.Direction.Output;
                // Each member's address is the variable's base offset plus the member's own
                // absolute offset, looked up with the variable's direction. For example, base 100
                // and member offset 8 give address 108.
                foreach (var dataMember in identDataAccess.Udt.TypeInterface.AllElementaryMembers)
                {
                    var dmba = GetDiverseModuleBitAddress(
                        identDataAccess.AbsOffset + (uint)dataMember.AbsoluteOffset,
                        dir == F_COVER.Direction.Input);
                    // Members whose address has no info are skipped without error. If none
                    // resolve, the CRC's initial current value is returned.
                    if (DiverseModuleBitAddresses.TryGetInfo(dmba, out var diverseModuleBitAddressInfo))
                    {
                        funcSigCrC.CalcFuncSigCRC_NextValue(CalculateCodedId(diverseModuleBitAddressInfo));
                    }
                }
                return funcSigCrC.CurrentValue;
            }

            return FSignatureFactory.GetEmptySignatureValue();
        }

        /// <summary>
        /// The key selects the channel's signature from the data type, whether the address is a
        /// qualifier, and the qualifier mode. The module's start value is added to that signature.
        /// </summary>
        private uint CalculateCodedId(IDiverseModuleBitAddressInfo diverseModuleBitAddressInfo)
        {
            bool isQualifier = diverseModuleBitAddressInfo.IsQualifier;
            ProfisafeDataType dataType = diverseModuleBitAddressInfo.DiverseFChannel.ProfisafeDataType;
            bool channelIsNotInActivatedSiemensQualifierMode = GetChannelIsNotInActivatedSiemensQualifierMode(diverseModuleBitAddressInfo.DiverseFChannel);
            byte subChannelNumber = diverseModuleBitAddressInfo.SubChannelNumber;

            ChannelCompositeKey key = ChannelCompositeKey.CreateKey(dataType, isQualifier, channelIsNotInActivatedSiemensQualifierMode);

            var baseValue = m_CodedIdentificationStartValues.CalculateStartValue(diverseModuleBitAddressInfo.DiverseFModule);
            var bSignature = m_DriverBlocksBSignatureRepository.GetChannelBSignature(diverseModuleBitAddressInfo, key, subChannelNumber);
            // The sum wraps modulo 2^32 rather than throwing. For example, 0xFFFFFFF0 + 0x20
            // yields 0x10.
            unchecked
            {
                return baseValue + bSignature;
            }
        }

        /// <summary>
        /// This is true when the module supports a CRC seed or when its passivation setting equals
        /// F_PassivationWithRetentionSetting.True. Either condition alone is enough.
        /// </summary>
        private bool GetChannelIsNotInActivatedSiemensQualifierMode(IDiverseFChannel diverseFChannel)
        {
            return diverseFChannel.DiverseFModule.FCrcSeedSupported
                || (diverseFChannel.DiverseFModule.ChannelPassivationSetting == (uint)F_PassivationWithRetentionSetting.True);
        }

        private DiverseModuleBitAddress GetDiverseModuleBitAddress(uint peripheryAccess, bool isInputRange)
        {
            return new DiverseModuleBitAddress(peripheryAccess, isInputRange);
        }

        private bool TryGetDiverseModuleBitAddress(ISimpleAccessIdentDataAccess identDataAccess, out IDiverseModuleBitAddressInfo? diverseModuleBitAddress)
        {
            // Unsupported ranges are rejected before any lookup and return null info. Every other
            // non-Input range is looked up as output.
            if (identDataAccess.Range == Ident.OperandRange.Unsupported)
            {
                diverseModuleBitAddress = null;
                return false;
            }

            return DiverseModuleBitAddresses.TryGetInfo(
                GetDiverseModuleBitAddress(identDataAccess.AbsOffset, identDataAccess.Range == Ident.OperandRange.Input),
                out diverseModuleBitAddress);
        }
    }
}
