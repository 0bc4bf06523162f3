using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// A package for additional f-objects providing functionality.
  /// </summary>
  public interface IFomPackage
  {
    /// <summary>
    /// The builders for the supplements.
    /// </summary>
    IEnumerable<IFSupplementBuilder> SupplementBuilders { get; }

    /// <summary>
    /// The builders for the f-objects.
    /// </summary>
    IEnumerable<IFObjectBuilder<object>> FObjectBuilders { get; }
  }
}
