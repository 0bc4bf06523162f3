using System;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download
{
    internal class DocumentRidManager
    {
        internal DocumentRidManager(IRidService ridService)
        {
            this.m_RidService = ridService ?? throw new ArgumentNullException(nameof(ridService));
        }

        internal OnlineRid GetDocumentContainerEsSourceInfoRid()
        {
            return this.GetDocumentContainerEsSourceInfoRid(0);
        }

        internal bool IsDocumentContainerEsSourceInfoRid(OnlineID id)
        {
            // Ids that are no RIDs are no container RIDs either.
            var rid = id as OnlineRid;
            if (rid == null)
            {
                return false;
            }
            // With number part 0 this gives the base of the container range, i.e. the mask bits
            // with the low 12 bits cleared.
            var containerRid = (uint)this.GetDocumentContainerEsSourceInfoRid();
            // The container can hold up to c_MaximumNumberRidPart + 1 sources.
            // Cut the least significant bits to
            // decide about inclusion in the range of container RIDs.
            var ridWithoutLSBs = (uint)rid & ~c_MaximumNumberRidPart;
            return containerRid == ridWithoutLSBs;
        }

        /// <summary>The numberPart must be less or equal than c_MaximumNumberRidPart</summary>
        OnlineRid GetDocumentContainerEsSourceInfoRid(uint numberRidPart)
        {
            // Values up to 0xFFF are accepted, which gives 4096 slots (0 through 0xFFF).
            if (numberRidPart > c_MaximumNumberRidPart)
            {
                throw new ArgumentOutOfRangeException(nameof(numberRidPart), $"The number '{numberRidPart}' is greater than the reserved range of '{c_MaximumNumberRidPart}'.");
            }
            var globalConstantRid = c_DocumentContainerRidMask | numberRidPart;
            return ((IGlobalRidService)m_RidService).GetGlobalConstantsRid((OnlineRid)c_DocumentContainerTypeRid, globalConstantRid);
        }

        private readonly IRidService m_RidService;
        // This bit mask reserves 12 bits for global
        // constant containers hold by the PLC.
        // Using this mask about 4096 documents can be attached
        // to each PLC.
        const uint c_DocumentContainerRidMask = 0xD000;
        const uint c_MaximumNumberRidPart = 0xFFF;
        const uint c_DocumentContainerTypeRid = 0x10B1;
    }
}
