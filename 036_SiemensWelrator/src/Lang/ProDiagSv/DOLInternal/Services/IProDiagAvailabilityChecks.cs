/*
 * Checks whether ProDiag is available on a given target core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services
{
  public interface IProDiagAvailabilityChecks
  {
    bool IsProDiagAvailableOnTarget(ICoreObject targetCoreObject);
  }
}
