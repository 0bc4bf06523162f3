/*
 * Decides, for a single ident, whether accessing it counts as an illegal interface access.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface IIllegalInterfaceAccessChecker
  {
    bool IsIllegalInterfaceAccess(IIdent ident);
  }
}
