using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
  /// <summary>
  /// The qualifier convert instance for a ConvertM schema.
  /// </summary>
  public interface IQualifierConvertInstance
  {
    /// <summary>
    /// The channels controlled by this instance.
    /// </summary>
    IEnumerable<ICoverChannelCriteria> Channels { get; }

    /// <summary>
    /// The compilable multi instance.
    /// </summary>
    ICompileInterfaceMember MultiInstance { get; }
  }
}
