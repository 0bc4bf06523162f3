/*
 * Records, on each relevant know-how-protected code block of a fail-safe CPU, the signature values
 * that a later compensation compares against. It walks the program's used F-blocks and keeps the
 * protected code blocks that pass the caller's predicate. For each kept block whose block
 * signature supplement has a compensation record still marked as not needing compensation, it
 * stamps the target version and the current element and block type signatures, then saves the
 * record. The unlocked-or-modified compensator later reads exactly these stored values and the
 * stamped version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Compensators
{
    /// <summary>
    /// Defines a class KHP blocks struct
    /// </summary>
    internal class KhpBlocksCompensationInformationStorer : IKhpBlocksCompensationInformationStorer
    {
        public void StoreKhpInfoAtRelevantBlocks(IFCpu fCpu, FunctionalSignatureVersion functionalSignatureVersionToCompensate,
            Func<IFBlock, bool> blockRelevancyCheck)
        {
            // Each used block is cast to IOfflineBlockBase to read its protection flag. Only
            // blocks that are user know-how protected and are code blocks go on to the loop.
            IEnumerable<IFBlock> knowHowProtectedBlocks = fCpu.FailsafeProgram.UsedFBlocks
                .Where(t => ((IOfflineBlockBase)t).IsUserKnowHowProtected && t is IFCodeBlock);

            foreach (IFBlock knowHowProtectedblock in knowHowProtectedBlocks)
            {
                if (blockRelevancyCheck(knowHowProtectedblock))
                {
                    IBlockSignatureSupplementInternal blockSignatureSupplement =
                        knowHowProtectedblock.GetSupplement<IBlockSignatureSupplementInternal>();

                    if (blockSignatureSupplement != null)
                    {
                        IFunctionalSignatureCompensation functionalSignatureCompensation =
                            blockSignatureSupplement.GetOrCreateFunctionalSignatureCompensation();

                        // A record that already holds a pending version is left as it is. The
                        // values captured first therefore stay until the record is reset to V0 or
                        // removed.
                        if (functionalSignatureCompensation.FunctionalSignatureCompensationNeededForVersion ==
                            FunctionalSignatureVersion.V0_NoCompensationNeeded)
                        {
                            functionalSignatureCompensation.FunctionalSignatureCompensationNeededForVersion =
                                functionalSignatureVersionToCompensate;
                            functionalSignatureCompensation.FunctionalSignatureOriginalSignatureValues[
                                FSignatureType.ElementSignature] = blockSignatureSupplement
                                .GetKnowHowProtectedFunctionalSignature().Data.ElementSignatureOfBlock;
                            // If the block has no plain block signature supplement, the block type
                            // signature is stored as 0.
                            functionalSignatureCompensation.FunctionalSignatureOriginalSignatureValues[
                                    FSignatureType.BlockTypeSignature] = (uint)((knowHowProtectedblock
                                    .GetSupplement<IBlockSignatureSupplement>() != null
                                    ? knowHowProtectedblock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.GetValue<uint>()
                                    : 0));

                            functionalSignatureCompensation.Save(true);
                        }
                    }
                }
            }
        }
    }
}
