/*
 * Carries the offset layout of one interface element in one of three forms: a member layout, a
 * multi-instance FB layout or a block slot pointer. Each constructor fills exactly one of those
 * three properties and leaves the other two null, so callers must check which one is set before
 * reading it.
 */
using System;

using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.Internals.OffsetNameMaps;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{

    internal class MemoryLayout : IMemoryLayout
    {

        /// <summary>
        /// Each constructor rejects a null layout, so an instance always holds exactly one non-null
        /// layout.
        /// </summary>
        public MemoryLayout(IMemberLayout memberLayout, bool isReferenceFreeAccess)
        {
            Member = memberLayout ?? throw new ArgumentNullException(nameof(memberLayout));
            IsReferenceFreeAccess = isReferenceFreeAccess;
        }

        public MemoryLayout(IMultiFBLayout multiFbLayout, bool isReferenceFreeAccess)
        {
            MultiFB = multiFbLayout ?? throw new ArgumentNullException(nameof(multiFbLayout));
            IsReferenceFreeAccess = isReferenceFreeAccess;
        }

        public MemoryLayout(IBlockSlotPointer blockSlotPointer, bool isReferenceFreeAccess)
        {
            BlockSlotPointer = blockSlotPointer ?? throw new ArgumentNullException(nameof(blockSlotPointer));
            IsReferenceFreeAccess = isReferenceFreeAccess;
        }

        /// <summary>
        /// Always true here, while NoOffsetsMemoryLayout reports false.
        /// </summary>
        public bool HasOffsets => true;

        public IMemberLayout Member { get; }

        public IMultiFBLayout MultiFB { get; }

        public IBlockSlotPointer BlockSlotPointer { get; }

        public bool IsReferenceFreeAccess { get; }
    }

}
