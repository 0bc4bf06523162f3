using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using ChannelCompositeKey = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess.ChannelCompositeKey;
using Ident = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    /// <summary>
    /// The V13 coded identification of an F-periphery access computed the plain way: the module's
    /// start value plus the channel's B-signature from the driver blocks repository, found by the
    /// diverse module bit address of the access (as 054's copy does; V13's ident access has no
    /// UDT over I/O, so that branch of 054's copy is not here).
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
            m_DriverBlocksBSignatureRepository = driverBlocksBSignatureRepository ?? throw new ArgumentNullException(nameof(driverBlocksBSignatureRepository));
            m_CodedIdentificationStartValues = codedIdentificationStartValues ?? throw new ArgumentNullException(nameof(codedIdentificationStartValues));
            FSignatureFactory = fSignatureFactory ?? throw new ArgumentNullException(nameof(fSignatureFactory));
            DiverseModuleBitAddresses = determineDiverseModuleBitAddresses ?? throw new ArgumentNullException(nameof(determineDiverseModuleBitAddresses));
        }

        public IFSignatureValue GetCodedIdentification(ISimpleAccessIdentDataAccess identDataAccess)
        {
            IDiverseModuleBitAddressInfo diverseModuleBitAddress;
            if (TryGetDiverseModuleBitAddress(identDataAccess, out diverseModuleBitAddress))
            {
                return FSignatureFactory.CreateFSignatureValue(CalculateCodedId(diverseModuleBitAddress));
            }

            // Reached when the access has no module bit address info, including the Unsupported
            // range, so callers can check IsFPeriphery first to avoid this exception.
            throw new FunctionalSignatureCalculationException($"Could not calculate coded indentification of ident {identDataAccess.VariableName}");
        }

        public bool IsFPeriphery(ISimpleAccessIdentDataAccess identDataAccess)
        {
            IDiverseModuleBitAddressInfo unused;
            return TryGetDiverseModuleBitAddress(identDataAccess, out unused);
        }

        public IFModule FindModule(ISimpleAccessIdentDataAccess identDataAccess)
        {
            IDiverseModuleBitAddressInfo dmba;
            return TryGetDiverseModuleBitAddress(identDataAccess, out dmba) ? dmba.DiverseFModule.NonDiverseFModule : null;
        }

        private uint CalculateCodedId(IDiverseModuleBitAddressInfo diverseModuleBitAddressInfo)
        {
            // A module that supports the F-CRC seed or uses channel passivation counts as not
            // being in activated qualifier mode; this flag changes the composite key and so the
            // signature looked up.
            ChannelCompositeKey key = ChannelCompositeKey.CreateKey(diverseModuleBitAddressInfo.DiverseFChannel.ProfisafeDataType,
                diverseModuleBitAddressInfo.IsQualifier, GetChannelIsNotInActivatedSiemensQualifierMode(diverseModuleBitAddressInfo.DiverseFChannel));

            var baseValue = m_CodedIdentificationStartValues.CalculateStartValue(diverseModuleBitAddressInfo.DiverseFModule);
            var bSignature = m_DriverBlocksBSignatureRepository.GetChannelBSignature(diverseModuleBitAddressInfo, key, diverseModuleBitAddressInfo.SubChannelNumber);
            // The start value plus the channel signature modulo 2^32; wraparound is intended.
            unchecked
            {
                return baseValue + bSignature;
            }
        }

        private static bool GetChannelIsNotInActivatedSiemensQualifierMode(IDiverseFChannel diverseFChannel)
        {
            return diverseFChannel.DiverseFModule.FCrcSeedSupported
                || (diverseFChannel.DiverseFModule.ChannelPassivationSetting == (uint)F_PassivationWithRetentionSetting.True);
        }

        private bool TryGetDiverseModuleBitAddress(ISimpleAccessIdentDataAccess identDataAccess, out IDiverseModuleBitAddressInfo diverseModuleBitAddress)
        {
            if (identDataAccess.Range == Ident.OperandRange.Unsupported)
            {
                diverseModuleBitAddress = null;
                return false;
            }

            return DiverseModuleBitAddresses.TryGetInfo(
                new DiverseModuleBitAddress(identDataAccess.AbsOffset, identDataAccess.Range == Ident.OperandRange.Input),
                out diverseModuleBitAddress);
        }
    }
}
