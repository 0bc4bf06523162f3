/*
 * A read-only pair, an FLD tree and the FLD debug info services, kept together as one cache entry
 * for initial values acquisition.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface IInitialValuesAcquisitionCacheObject
  {
    IFLDTree Tree { get; }
    IFldDebugInfoServices DebugInfoServices { get; }
  }
}
