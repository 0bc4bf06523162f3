using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// A supplement builder that can reuse build information from an earlier build, and that checks
  /// its input against concrete base interface types before it builds.
  /// </summary>
  public interface IFConcreteSupplementBuilder : IFSupplementBuilder
  {
    /// <summary>
    /// Tries to update the supplement with a <paramref name="previousBuildInfo"/> if available.
    /// </summary>
    /// <param name="fObject">F-object for which the build information is requested.</param>
    /// <param name="previousBuildInfo">Build information passed to the builder from concrete supplement object.</param>
    /// <returns>Build information if needed e.g. for caching.</returns>
    Option<object> UpdateBuildInfo(IFObject fObject, Option<object> previousBuildInfo);

    /// <summary>
    /// Enumerates concrete interface types.
    /// </summary>
    IEnumerable<Type> BaseInterfaceTypes { get; }

    /// <summary>
    /// Checks if the given <paramref name="fObject"/> (base) object, which could serve as an input for build supplement object, is consistent, a.e. it's base Interface type matches.
    /// </summary>
    /// <param name="fObject"></param>
    /// <returns></returns>
    bool CanBuild(IFObject fObject);
  }
}
