/*
 * Copies the checksums and functional signature of an online block onto the matching offline
 * F-block during upload, then passes both blocks to a subclass hook for type-specific properties.
 * The online block is looked up by RID in the failsafe online service. The shared CRC and
 * signature copy always runs before the hook.
 */
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using NotNull = global::JetBrains.Annotations.NotNullAttribute;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class CommonBlockPropertiesTransformer : UploadTransformerBase
    {
        protected CommonBlockPropertiesTransformer([NotNull] IFailsafeObjectFactory fObjectFactory) :
            base(fObjectFactory)
        {
        }

        protected override Error CompleteUploadBlock(IFailsafeOnlineService failsafeOnlineService, Rid onlineBlockRid,
            IFBlock fBlock)
        {
            IFOnlineBlock onlineBlock = failsafeOnlineService.GetOnlineBlockFromEsOnlineTree(onlineBlockRid.RID);
            IList<uint> failsafeChecksums = onlineBlock.FailsafeOptiAndCodeCrc;
            // FailsafeOptiAndCodeCrc must hold at least two entries: index 0 becomes the opti CRC
            // and index 1 the code CRC. A shorter list throws here, before the hook runs.
            fBlock.LoadableBinary.FailsafeOptiCrc = failsafeChecksums[0];
            fBlock.LoadableBinary.FailsafeCodeCrc = failsafeChecksums[1];
            fBlock.BlockCrc.Crc = onlineBlock.CheckSum;
            fBlock.GetSupplement<Siemens.Welrator.Safety.Interface.SignatureService.IBlockSignatureSupplement>().FunctionalSignature.Value = (uint) onlineBlock.FunctionalSignature;

            UploadTypeSpecificUploadActions(fBlock, onlineBlock);

            return new Error();
        }

        protected abstract void UploadTypeSpecificUploadActions(IFBlock fBlock, IFOnlineBlock onlineBlock);
    }
}
