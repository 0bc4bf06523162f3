/*
 * Immutable value that describes one copy between block memory areas: the source area and offset,
 * the destination area and offset, and the length, all set once in the constructor. Because it is
 * a struct, each copy carries its own values.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer
{
  internal struct CopyBlockMemorySegment : ICopyBlockMemorySegment
  {
    public CopyBlockMemorySegment(ParameterArea sourceArea, ParameterArea destinationArea, uint sourceOffset, uint destinationOffset, uint length)
    {
      SourceArea = sourceArea;
      DestinationArea = destinationArea;
      SourceOffset = sourceOffset;
      DestinationOffset = destinationOffset;
      Length = length;
    }

    public ParameterArea SourceArea { get; }
    public ParameterArea DestinationArea { get; }
    public uint SourceOffset { get; }
    public uint DestinationOffset { get; }
    public uint Length { get; }
  }
}
