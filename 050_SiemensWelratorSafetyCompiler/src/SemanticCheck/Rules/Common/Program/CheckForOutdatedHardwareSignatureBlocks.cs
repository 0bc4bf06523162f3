/*
 * Reports an error for each global F-I/O status block whose recorded generation-time hardware
 * signature differs from the signature calculated now. Check validates the context, collects every
 * IGlobalFIOStatusBlock of the current CPU and, only if there is at least one, passes them to
 * CheckOutdatedQBadBlocks. That method compares each block's HardwareSignatureDuringGeneration
 * with the value from GetCachedGenerationHardwareSignature. That value is computed through
 * GetSignature once per signature type and reused for later blocks of the same type within one
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    /// <summary>CheckForOutdatedHardwareSignatureBlocks</summary>
    internal class CheckForOutdatedHardwareSignatureBlocks : ISemanticRule
    {
        /// <summary>
        /// Calculates the hardware-based signature; the functional signature is read from the CPU
        /// instead.
        /// </summary>
        private readonly IHardwareSignatureService m_SignatureServiceService;

        public CheckForOutdatedHardwareSignatureBlocks(IHardwareSignatureService signatureServiceService)
        {
            m_SignatureServiceService = signatureServiceService;
        }

        /// <summary>Check the project for hardware signature conflicts</summary>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // A missing CPU is reported as an out-of-range argument, since context itself is known
            // not to be null at this point.
            if (context.CurrentCpu == null)
            {
                throw new ArgumentOutOfRangeException(nameof(context));
            }

            var feedbackEntries = new List<IFeedbackEntry>();

            var blocksWithHardwareSignatureGenerationRelevance = context.CurrentCpu.GetAllBlocks()
                .OfType<IGlobalFIOStatusBlock>().ToList();

            // With no status block, no signature is calculated and the returned list is empty.
            if (blocksWithHardwareSignatureGenerationRelevance.Any())
            {
                CheckOutdatedQBadBlocks(context, blocksWithHardwareSignatureGenerationRelevance, feedbackEntries, context.PlainTrees);
            }

            return feedbackEntries;
        }

        private void CheckOutdatedQBadBlocks(ISemanticContext context, IEnumerable<IGlobalFIOStatusBlock> blocksWithHardwareSignatureGenerationRelevance, List<IFeedbackEntry> feedbackEntries, ITreeEnumeration plainTree) 
        {
            // The cache lives only for this call, so signatures are recomputed on every Check and
            // never carry over between CPUs.
            var calculatedSignatures = new Dictionary<HardwareSignatureTypes, uint>();

            foreach (var globalFIOStatusBlock in blocksWithHardwareSignatureGenerationRelevance)
            {
                // For example, two blocks of type HardwareSignature cause a single service call;
                // if that call yields 7, a block that recorded 5 is reported and one that recorded
                // 7 is not.
                if (GetCachedGenerationHardwareSignature(calculatedSignatures, context.CurrentCpu, globalFIOStatusBlock, plainTree) != globalFIOStatusBlock.HardwareSignatureDuringGeneration)
                {
                    feedbackEntries.Add(FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error,
                        FeedbackMessage.FSection_Check_CheckForConflictPLCHWAndFOBject, globalFIOStatusBlock,
                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(globalFIOStatusBlock), globalFIOStatusBlock.Name));
                }
            }
        }

        private uint GetCachedGenerationHardwareSignature(Dictionary<HardwareSignatureTypes, uint> calculatedSignatures, IFCpu fCpu, IGlobalFIOStatusBlock globalFIOStatusBlock, ITreeEnumeration plainTree)
        {
            var hardwareSignature = 0u;

            // A null block yields 0 without reading or filling the cache.
            if (globalFIOStatusBlock != null)
            {
                var usedSignature = globalFIOStatusBlock.HardwareSignatureType;
                // On a hit, TryGetValue writes the cached value into hardwareSignature, so only a
                // miss calls GetSignature and stores its result.
                if (!calculatedSignatures.TryGetValue(usedSignature, out hardwareSignature))
                {
                    hardwareSignature = GetSignature(fCpu, usedSignature, plainTree);
                    calculatedSignatures.Add(usedSignature, hardwareSignature);
                }
            }

            return hardwareSignature;
        }

        private uint GetSignature(IFCpu fCpu, HardwareSignatureTypes hardwareSignatureType, ITreeEnumeration plainTree)
        {
            // Only two signature types are handled; any other value throws, which aborts the whole
            // Check.
            switch (hardwareSignatureType)
            {
                case HardwareSignatureTypes.Functional:
                    return fCpu.FunctionalHardwareSignatureExpected;
                case HardwareSignatureTypes.HardwareSignature:
                    return m_SignatureServiceService.CalculateGenerationHardwareSignatureForFIOStatus(fCpu, plainTree);
                default:
                    throw new ArgumentOutOfRangeException(nameof(hardwareSignatureType));
            }
        }
    }
}
