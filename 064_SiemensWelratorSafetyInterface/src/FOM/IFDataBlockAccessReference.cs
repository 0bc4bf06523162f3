using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// represents a reference to a specific data area like e.g. DBX8.1 of a DB in a program
  /// </summary>
  public interface IFDataBlockAccessReference : IFBlockReference
  {
    /// <summary>
    /// The data member that this reference accesses within the data block.
    /// </summary>
    IFDataMember DataMember { get; }
  }
}
