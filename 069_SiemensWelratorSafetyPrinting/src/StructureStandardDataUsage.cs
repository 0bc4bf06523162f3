using Siemens.Welrator.Safety.Printing.VisualArtifacts;

namespace Siemens.Welrator.Safety.Printing
{
  /// <summary>
  /// Base class for a standard data usage table.
  /// </summary>
  internal abstract class StructureStandardDataUsage : Structure
  {
    /// <summary>
    /// The number in the prefix fixes the chapter's place among the "_5_" and other prefixes.
    /// </summary>
    protected override string GetContentPrefix()
    {
      return "_6_StandardDataUsage";
    }

    /// <summary>
    /// Only the working context is cleared; the base Discard is not called.
    /// </summary>
    public override void Discard()
    {
      this.WorkingContext = null;
    }
  }
}
