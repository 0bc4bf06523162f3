using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// Interface for the universal FOM package serivce.
  /// </summary>
  public interface IUniversalFomPackageService
  {
    /// <summary>
    /// Gets the universal fom packages in the module.
    /// </summary>
    IReadOnlyList<IFomPackage> UniversalFomPackages { get; }
  }
}
