namespace Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces
{
  /// <summary>
  /// Provides access to specified external services of DSM
  /// </summary>
  public interface IExternalServices
  {
    /// <summary>
    /// Access to external block service
    /// </summary>
    /// <returns>The external block service.</returns>
    IBlockServiceWrapper GetBlockService();
  }
}
