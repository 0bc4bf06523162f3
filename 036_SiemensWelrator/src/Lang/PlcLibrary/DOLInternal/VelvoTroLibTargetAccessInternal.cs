/*
 * Extends VelvoTroLibTargetAccess with cache upkeep: filling the lookup cache, caching parts and
 * instruction proxies by version id, and locking the element cache.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLInternal
{
  public interface VelvoTroLibTargetAccessInternal : VelvoTroLibTargetAccess
  {
    void OnProfileChanged();

    void LoadMetaAsync();

    void FillLookupCache();

    void CacheLibElement(PlcLibElementVersionId versionGuid, IIECPLObject part);

    void CacheInstructionProxy(PlcLibElementVersionId versionGuid, ICoreObject instructionProxy);

    /// <summary>
    /// The lock comes back as an IDisposable, so callers can scope it with a using block; when
    /// disallowCopyToPlc is omitted, it is false.
    /// </summary>
    IDisposable LockLibElementCache(bool disallowCopyToPlc = false);

    bool IsValidVersionOnCurrentTarget(PlcLibElementVersionId libElementVersionId);
  }
}
