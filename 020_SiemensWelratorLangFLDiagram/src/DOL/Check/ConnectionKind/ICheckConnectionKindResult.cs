using System.Collections.Generic;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind
{
  /// <summary>
  /// Interface for the result of the connection kind check.
  /// </summary>
  internal interface ICheckConnectionKindResult
  {
    /// <summary>
    /// True if wrong connections have been detected
    /// </summary>
    bool Error { get; }
    /// <summary>
    /// True if connections have been updated.
    /// </summary>
    bool Updated { get; }
    /// <summary>
    /// Return the list of wrong connections
    /// </summary>
    IList<IFLDPartConnection> InvalidConnections { get; }
    /// <summary>
    /// Return the list of connections that have been updated with corrected informations
    /// </summary>
    IList<IFLDPartConnection> UpdatedConnections { get; }
  }
}
