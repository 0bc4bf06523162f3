/*
 * Resolves coded identifications for simple accesses by looking them up in a coded-identification
 * store keyed by compile-interface member. A UDT accessed over I/O without a data member instead
 * gets a CRC over the stored identifications of its sub-channels, which the cover cache finds from
 * the absolute offset, the direction and the UDT. The cover cache also maps fail-safe accesses to
 * their module, and any missing store entry ends the calculation with a
 * FunctionalSignatureCalculationException.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal class CodedIdentificationViaCodedCalculator : ICodedIdentificationCalculator
    {
        private readonly ILibraryKnowHowPlus m_LibKnowHowPlus;
        private readonly ICoverCache m_CoverCache;
        private readonly ICodedIdentificationStore m_CodedIdentificationStore;
        private IFSignatureFactory FSignatureFactory { get; }

        public CodedIdentificationViaCodedCalculator(ICodedIdentificationStore codedIdentificationStore,
            ILibraryKnowHowPlus libraryKnowHowPlus, IFSignatureFactory fSignatureFactory, ICoverCache coverCache)
        {
            m_LibKnowHowPlus = libraryKnowHowPlus ?? throw new ArgumentNullException(nameof(libraryKnowHowPlus));
            m_CoverCache = coverCache ?? throw new ArgumentNullException(nameof(coverCache));
            m_CodedIdentificationStore = codedIdentificationStore ?? throw new ArgumentNullException(nameof(codedIdentificationStore));
            FSignatureFactory = fSignatureFactory ?? throw new ArgumentNullException(nameof(fSignatureFactory));
        }

        public IFSignatureValue GetCodedIdentification(ISimpleAccessIdentDataAccess identDataAccess)
        {
            // This branch is taken only when there is no data member but a UDT; every other
            // access, including one with both, uses the direct store lookup below.
            if (!identDataAccess.HasDataMember && identDataAccess.HasUdt)
            {
                return GetCodedIdentificationOfUdtOverIO(identDataAccess);
            }

            uint storageValue;
            // The lookup is keyed by the compile-interface member; the variable name only appears
            // in the error text.
            if (!m_CodedIdentificationStore.TryGetCodedIdentification(identDataAccess.CompileInterfaceMember, out storageValue))
            {
                throw new FunctionalSignatureCalculationException("Could not get the coded indentification of ident " + identDataAccess.VariableName +
                    ". If the coded protection is disabled via development settings you must either set DevSetting:Compile->DisableFunctionalSignature " +
                    "or DevSetting:Functional Signature->DisableCodedIdentificationForFunctionalSignature, too.");
            }

            return FSignatureFactory.CreateFSignatureValue(storageValue);
        }

        public bool IsFPeriphery(ISimpleAccessIdentDataAccess identDataAccess)
        {
            // Fail-safe accesses in any range other than Global count as F-periphery.
            return identDataAccess.IsFailSafe && identDataAccess.Range != OperandRange.Global;
        }

        public IFModule FindModule(ISimpleAccessIdentDataAccess identDataAccess)
        {
            if (identDataAccess.IsFailSafe)
            {
                // Only Input maps to In; every other range, Global included, is looked up as Out.
                var direction = identDataAccess.Range == OperandRange.Input ? Direction.In : Direction.Out;
                return m_CoverCache.GetModuleFor(identDataAccess.AbsOffset, direction);
            }

            // Non-fail-safe accesses have no module and get null.
            return null;
        }

        private IFSignatureValue GetCodedIdentificationOfUdtOverIO(ISimpleAccessIdentDataAccess identDataAccess)
        {
            if (identDataAccess.IsFailSafe)
            {
                IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
                var direction = identDataAccess.Range == OperandRange.Input ? Direction.In : Direction.Out;

                // Only the map's values, the sub-channel members, are used and the keys are
                // dropped; an empty map yields the CRC's initial value.
                foreach (var member in m_CoverCache.GetCodedQualifiersOrValuesForSubChannelsOfUdtMap(identDataAccess.AbsOffset, direction, identDataAccess.Udt, m_LibKnowHowPlus)
                    .Select(t => t.Value))
                {
                    uint storageValue;
                    if (!m_CodedIdentificationStore.TryGetCodedIdentification(member, out storageValue))
                    {
                        // One missing sub-channel entry aborts the whole UDT identification
                        // instead of being skipped.
                        throw new FunctionalSignatureCalculationException("Could not get the coded identification of UDT-IO-member " + member.Name + ". ");
                    }

                    crc.CalcFuncSigCRC_NextValue(storageValue);
                }

                return crc.CurrentValue;
            }

            // A UDT over non-fail-safe I/O gets the factory's empty signature value instead of a
            // CRC.
            return FSignatureFactory.GetEmptySignatureValue();
        }
    }
}
