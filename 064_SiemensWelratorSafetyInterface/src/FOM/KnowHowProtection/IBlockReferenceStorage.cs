namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Interface for store informations about a reference to a block
  /// </summary>
  public interface IBlockReferenceStorage
  {
    /// <summary>
    /// Gets the block name
    /// </summary>
    string BlockName { get; }
  }
}
