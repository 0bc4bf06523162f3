using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
  /// <summary>
  /// This interface is for use in the extended mode
  /// it should not be usesd in supplements
  /// </summary>
  public interface IUdtBasedCoverSchema : IBlockInterfaceFingerprint
  {
    /// <summary>
    /// The UDT this cover schema is based on; read it only when HasUdt is true.
    /// </summary>
    IUdt Udt { get; set; }

    /// <summary>
    /// Whether Udt holds a value.
    /// </summary>
    bool HasUdt { get; }
  }
}
