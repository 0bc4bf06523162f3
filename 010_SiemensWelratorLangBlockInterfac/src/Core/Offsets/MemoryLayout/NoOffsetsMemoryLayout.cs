/*
 * Null-object IMemoryLayout for elements without offsets: every member is implemented explicitly
 * and returns false or null, and the private constructor leaves Instance as the only object.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{

    internal class NoOffsetsMemoryLayout : IMemoryLayout
    {
        private NoOffsetsMemoryLayout()
        {
        }

        bool IMemoryLayout.HasOffsets => false;

        IMemberLayout IMemoryLayout.Member => null;

        IMultiFBLayout IMemoryLayout.MultiFB => null;

        IBlockSlotPointer IMemoryLayout.BlockSlotPointer => null;

        bool IMemoryLayout.IsReferenceFreeAccess => false;

        public static IMemoryLayout Instance { get; } = new NoOffsetsMemoryLayout();
    }
}
