/*
 * An element with a UId and two dictionaries of recalculateable debug values, one keyed by any
 * object and one keyed by FLD request for the editor.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
  internal interface IRecalculationElementV12_0
  {
    IDictionary<object, IDebugValueRecalculateableV12_0> DebugValueList { get; }
    int UId { get; }
    IDictionary<FLDRequestV12_0, IDebugValueRecalculateableV12_0> DebugRequestsValuesEditor { get; }
  }
}
