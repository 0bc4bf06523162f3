using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.BlockMemory;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Interface represents an F OB block. The block can be a fixed L1OB or an Organization Block that can be added to the failsafe program by the user.
  /// </summary>
  public interface IFOrganisationBlock : IFCodeBlock
  {
    /// <summary>
    /// Read-only, unlike SubType on IFObject, which can be set.
    /// </summary>
    string Subtype { get; }

    int Priority { get; set; }

    /// <summary>
    /// Test this before reading FRuntimegroup.
    /// </summary>
    bool HasFRuntimegroup { get; }

    [KeyClassified(ProtectionCategory.Link)]
    IFRuntimegroup FRuntimegroup { get; }

    /// <summary>
    /// The OB keeps its own timing values here, separate from EventData.
    /// </summary>
    int CycleTime { get; set; }

    int Phaseshift { get; set; }

    /// <summary>
    /// The event data for this OB.
    /// </summary>
    IFEventData EventData { get; }
  }
}
