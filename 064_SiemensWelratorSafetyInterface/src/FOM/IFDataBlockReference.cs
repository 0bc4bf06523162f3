namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents a reference to a Data Block
  /// </summary>  
  public interface IFDataBlockReference : IFBlockReference
  {
    /// <summary>
    /// Test this before reading DataBlock.
    /// </summary>
    bool HasDataBlock { get; }

    IFDataBlock DataBlock { get; }
  }
}
