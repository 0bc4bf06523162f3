/*
 * Write surface for filling a member from library data. Every member here sets state: payload
 * entries, ids, flags, runtime id, offsets, slot numbers and padded sizes. None returns data
 * except SetRId's bool.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface
{
    internal interface IMemberLibraryAdapter
    {
        void SetPayload(string name, string value);

        void SetLocalId(uint localId);

        void SetInternalId(IMember member, uint internalId);

        void SetFlag(MemberFlags flags, bool value = true);

        bool SetRId(RId2 rid);

        void SetContainingFlags(MemberFlags childrenMemberFlags);

        void ResetModificationVersion();
        
        /// <summary>
        /// tcomOffset defaults to uint.MaxValue, so leaving it out passes the largest uint, not
        /// zero.
        /// </summary>
        void SetRelativeBitOffset(uint relativeOffset, uint tcomOffset = uint.MaxValue);
        void SetMultiinstanceRelativeBitOffsets(uint classicOffset, uint volatileOffset, uint retainOffset, uint tcomOffset = uint.MaxValue);

        /// <summary>
        /// Here the tcom argument is an int with a default of -1, unlike the uint.MaxValue default
        /// of the offset setters, so the two families take different sentinel values.
        /// </summary>
        void SetSlotNumber(uint slotOrParameterNumber, int tcomOffset = -1);

        void SetSlotNumbers(uint classicNumber, uint volatileNumber, uint retainNumber, int tcomOffset = -1);

        void SetStructPaddedBitsize(uint optimizedPaddedBitsize, uint standardPaddedBitsize);
        void SetStructOptimizedPaddedBitsize(uint optimizedPaddedBitsize);
        void SetPaddedElementBitsize(uint paddedElementBitsize, bool originalXmlData = false);
        void SetPaddedBitsize(uint paddedSize);
        void SetDatatypeMemberOffsets(uint nenaOffset, uint classicOffset);
    }
}
