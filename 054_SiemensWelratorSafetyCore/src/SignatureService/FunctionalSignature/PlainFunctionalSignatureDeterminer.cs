/*
 * Computes a safety program's plain functional signatures with a fixed CRC32, 32-bit setting and,
 * when persistence is enabled, writes them to the CPU through the factory's signature writer.
 * DetermineSignature obtains the functional element tree and calculates the signatures. With
 * persistence on, it then asks the compensation service whether imported blocks that carry
 * compensation data need adapting. If they do, it reloads those blocks' compensation values,
 * resets every signature and calculates them again before storing. A failed calculation with
 * persistence on resets the stored signatures instead. In debug mode, timing points are recorded
 * along the way and dumped at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.Elements;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    internal class PlainFunctionalSignatureDeterminer : BaseSignatureDeterminer
    {

        /// <summary>
        /// The cast works because the constructor accepts only an
        /// IPlainFunctionalSignatureBlFactory and hands it to the base.
        /// </summary>
        private IPlainFunctionalSignatureBlFactory BlFactory
        {
            get { return (IPlainFunctionalSignatureBlFactory)m_BlFactory; }
        }

        private readonly IFSignatureCompensationService m_FSignatureCompensationService;

        /// <summary>
        /// When false, DetermineSignature only calculates: it skips the compensation check and
        /// neither stores nor resets anything on the CPU.
        /// </summary>
        private readonly bool m_PersistSignatures;

        public PlainFunctionalSignatureDeterminer(IPlainFunctionalSignatureBlFactory blFactory,
             IFCpu cpu, ISourceAnalyzer sourceAnalyzer, IFProgramFETree fProgramFeTree, IFSignatureCompensationService fSignatureCompensationService,
            bool persistSignatures, bool debugMode)
            : base(blFactory, cpu, sourceAnalyzer, debugMode)
        {
            // Unlike PlainSystemSignatureDeterminer, this constructor does not reject a null tree.
            m_FProgramFeTree = fProgramFeTree;
            m_FSignatureCompensationService = fSignatureCompensationService;
            m_PersistSignatures = persistSignatures;
        }

        public override bool DetermineSignature(out IFProgramFETree fProgramFeTree)
        {
            bool bReturn = false;
            if (DebugMode)
            {
                AddMeasuringPoint("--Start determining plain functional signature");
            }

            fProgramFeTree = GetOrCreateFeTree();
            // This is set before any calculation, so every signature value is 32 bits wide;
            // GetCompensationRelevantSignatures relies on this when it reads the values as uint.
            BlFactory.GetFSignatureFactory().ChangeSignatureParametersAndReinitialize(FSignatureAlgorithm.CRC32, FSignatureBitWidth.Bits32);

            if (DebugMode)
            {
                AddMeasuringPoint("spent for creating the functional element tree");
            }

            if (CalculateFunctionalSignatures(fProgramFeTree, FSignatureTypeGroup.FunctionalSignature))
            {
                if (DebugMode)
                {
                    AddMeasuringPoint("spent for calculating the signatures");
                }

                bool calculationSucceeded = true;
                if (m_PersistSignatures)
                {
                    // A true result means compensation values were reloaded, which makes the
                    // signatures from the first pass stale. The reset clears them so the second
                    // pass starts clean.
                    if (CheckKhpBlocksForNeededSignatureCompensation(fProgramFeTree))
                    {
                        // only due to signature space compensation the signatures must be calculated again
                        BlFactory.GetFSignatureFactory().ResetAllSignatures();
                        calculationSucceeded = CalculateFunctionalSignatures(fProgramFeTree, FSignatureTypeGroup.FunctionalSignature);
                    }

                    // If the recalculation fails, the stored signatures are reset rather than left
                    // holding values that predate the compensation change.
                    if (calculationSucceeded)
                    {
                        StoreCalculatedFunctionalSignatures(FCpu, fProgramFeTree, BlFactory.GetFSignatureWriter());
                    }
                    else
                    {
                        ResetCalculatedSignatures(FCpu, BlFactory.GetFSignatureWriter());
                    }

                    if (DebugMode)
                    {
                        AddMeasuringPoint("spent for persisting the signatures");
                    }
                }

                if (DebugMode)
                {
                    DumpMeasurements();
                }

                // Returns true only if the calculation succeeded, including any recalculation after
                // compensation.
                bReturn = calculationSucceeded;
            }
            else
            {
                if (DebugMode)
                {
                    AddMeasuringPoint("spent for calculating the signatures");
                }

                // In the failure path bReturn stays false, and with persistence on the signatures
                // stored on the CPU are cleared.
                if (m_PersistSignatures)
                {
                    ResetCalculatedSignatures(FCpu, BlFactory.GetFSignatureWriter());
                    if (DebugMode)
                    {
                        AddMeasuringPoint("spent for resetting signatures");
                    }
                }

                if (DebugMode)
                {
                    DumpMeasurements();
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Returns true only when the service reports an adaptation, and only after the
        /// compensation values of every collected element have been reloaded. A block qualifies if
        /// its origin is ImportedOMS and its signature supplement holds compensation with original
        /// signature values. It also needs either a version for which compensation is needed or
        /// existing compensation values. Each block is keyed once in the dictionary, so if several
        /// elements share a block, only the first is collected and reloaded.
        /// </summary>
        private bool CheckKhpBlocksForNeededSignatureCompensation(IFProgramFETree fProgramFeTree)
        {
            var compensationFes = new List<IBlockFunctionalElement>();
            var blockCompensationRelevantSignatures = new Dictionary<IFObject, IDictionary<FSignatureType, uint>>();
            foreach (var blockFe in fProgramFeTree.GetAllBlockFeElements())
            {
                var safetyBlock = blockFe.FBlock;
                IFunctionalSignatureCompensation functionalSignatureCompensation;
                // The ContainsKey test comes before the supplement lookup, so a block that has
                // already been collected is skipped without querying its compensation again.
                if (safetyBlock.HasBlockExtension &&
                    safetyBlock.FBlockExtension.Origin == BlockOrigin.ImportedOMS &&
                    !blockCompensationRelevantSignatures.ContainsKey(safetyBlock) &&
                    safetyBlock.GetSupplement<IBlockSignatureSupplementInternal>().TryGetFunctionalSignatureCompensation(out functionalSignatureCompensation) &&
                    functionalSignatureCompensation.FunctionalSignatureOriginalSignatureValues.Any())
                {
                    if (functionalSignatureCompensation.FunctionalSignatureCompensationNeededForVersion !=
                        FunctionalSignatureVersion.None ||
                        functionalSignatureCompensation.FunctionalSignatureCompensationValues.Any())
                    {
                        var signatureCompensationRelevantValues = GetCompensationRelevantSignatures(blockFe);
                        blockCompensationRelevantSignatures[safetyBlock] = signatureCompensationRelevantValues;
                        compensationFes.Add(blockFe);
                    }
                }
            }

            if (m_FSignatureCompensationService.CheckForAdaptationOfBlocksSignatureCompensation(FCpu, blockCompensationRelevantSignatures))
            {
                foreach (var compensationFe in compensationFes)
                {
                    ((IFSignatureCompensatable)compensationFe).ReloadCompensationValues();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps each FunctionalSignatureType to its FSignatureType and records the signature value
        /// as a uint for every type the element actually has. Missing types are simply left out. If
        /// two enum values mapped to the same FSignatureType while both were present, Add would
        /// throw ArgumentException.
        /// </summary>
        private IDictionary<FSignatureType, uint> GetCompensationRelevantSignatures(IBlockFunctionalElement blockFe)
        {
            IDictionary<FSignatureType, uint> compensationRelevantSignatures = new Dictionary<FSignatureType, uint>();

            foreach (FunctionalSignatureType signatureType in
                Enum.GetValues(typeof(FunctionalSignatureType)))
            {
                var mappedSignatureType = FunctionalSignatureTypeMapper.MapSignatureType(signatureType);
                if (blockFe.FSignatures.HasSignature(mappedSignatureType))
                {
                    compensationRelevantSignatures.Add(mappedSignatureType,
                        blockFe.FSignatures.GetSignature(mappedSignatureType)
                            .SignatureValue.GetValue<uint>());
                }
            }
            return compensationRelevantSignatures;
        }
    }
}
