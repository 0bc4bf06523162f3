using System;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents a reference to a call of a library block
  /// </summary>
  [Obsolete("This interface has been created due to a workaround for the lib-call-issue, which is a topic to be fixed by IECPL in V14")]
  public interface IFLibBlockReference : IFBlockReference
  {
    /// <summary>
    /// The library block called at this reference.
    /// </summary>
    IFPlainBlock CalledBlock { get; }
  }
}
