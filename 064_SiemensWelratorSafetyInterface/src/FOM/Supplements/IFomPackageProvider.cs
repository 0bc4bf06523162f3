namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// Provides the fom package for a plc project
  /// </summary>
  public interface IFomPackageProvider
  {
    /// <summary> Gets the FOM package. </summary>
    IFomPackage GetFomPackage();
  }
}
