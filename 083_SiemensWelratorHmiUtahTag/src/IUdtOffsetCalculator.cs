namespace Siemens.Welrator.Hmi.Utah.Tag
{
  /// <summary>
  /// An interface to provide an alignment and size calculation helper method.
  /// </summary>
  public interface IUdtOffsetCalculator
  {
    /// <summary>
    /// Calculates the first offset (displacementInDataBlock, displacement) of targetEntry in relation to baseEntry.
    /// </summary>
    /// <param name="baseEntry">The Entry relative to which to calculate the displacement.</param>
    /// <param name="targetEntry">The Entry for which to calculate the displacement.</param>
    /// <returns>The displacement pair (displacementInDataBlock, displacement) for target entry relative to base.</returns>
    (int, int) CalculateTargetOffsetFromBase(IHmiStructureEntry baseEntry, IHmiStructureEntry targetEntry);

    /// <summary>
    /// Calculates the displacementInDataBlock and the size in bytes of an entry.
    /// </summary>
    /// <param name="hmiStructureEntry">Entry to calculate the size in bytes.</param>
    /// <returns>The displacementInDataBlock and the size (in bytes) of the entry.</returns>
    (int, int) CalculateSize(IHmiStructureEntry hmiStructureEntry);

    /// <summary>
    /// Gets the offset alignment of a tag entry.
    /// </summary>
    /// <param name="entry">Tag entry.</param>
    /// <returns>The alignment value for the entry.</returns>
    int GetOffsetAlignment(IHmiStructureEntry entry);
  }
}
