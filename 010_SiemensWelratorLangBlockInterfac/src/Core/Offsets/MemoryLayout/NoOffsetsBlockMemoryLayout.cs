/*
 * A single shared layout for declarations without offsets, where every member reports absence:
 * HasOffsets is false, all views are null, both symbol info pointers are -1, and penalty bytes are
 * zero.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;

internal class NoOffsetsBlockMemoryLayout : IBlockMemoryLayout
  {
    public static IBlockMemoryLayout Instance { get; } = (IBlockMemoryLayout) new NoOffsetsBlockMemoryLayout();

    /// <summary>
    /// Private, so Instance is the only object of this class.
    /// </summary>
    private NoOffsetsBlockMemoryLayout()
    {
    }

    bool IBlockMemoryLayout.HasOffsets => false;

    IBlockLayout IBlockMemoryLayout.Block => (IBlockLayout) null;

    IFunctionSlotInformation IBlockMemoryLayout.FunctionSlots => (IFunctionSlotInformation) null;

    IDatatypeLayout IBlockMemoryLayout.Datatype => (IDatatypeLayout) null;

    ILocalStackSizes IBlockMemoryLayout.LocalStack => (ILocalStackSizes) null;

    int IBlockMemoryLayout.SymbolInfoPointer => -1;

    int IBlockMemoryLayout.SymbolInfoPathPointer => -1;

    uint IBlockMemoryLayout.PenaltyBytes => 0;
  }
