/*
 * Declares how library elements are fetched for a PLC. Callers can retrieve or create
 * VelvoTroLibElement objects from version ids, OB criteria or existing IIECPLObject parts. Objects
 * below the PLC can be looked up by type name, by version id or by block class and number. A
 * lookup cache can be filled from the PLC, cleared, tested for emptiness, fed with proxies or
 * parts, and locked.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{
  interface VelvoTroLibDataAccess
  {
    VelvoTroLibElement Retrieve(PlcLibElementVersionId versionId, LookupCriteria concretePartCriteria, Func<PlcLibElementVersionId, bool> isSupported, bool onlyInLibrary);
    VelvoTroLibElement RetrieveOB(LookupOrganizationBlock criteria, IOBType obType, bool obTypeFromParser);
    List<IIECPLObject> RetrieveLibElements(LookupByClassicHeader criteria);
    IIECPLObject LookupBelowPlc(string typeName);
    IIECPLObject LookupBelowPlc(PlcLibElementVersionId versionId, LookupCriteria concretePartCriteria);
    ICollection<IIECPLObject> LookupBelowPlcByAddress(BlockClass bt, int number);
    /// <summary>
    /// concretePartCriteria defaults to null, so callers may pass only the library element.
    /// </summary>
    VelvoTroLibElement CreateFrom(IIECPLObject libElement, LookupCriteria concretePartCriteria = null);
    VelvoTroLibElement CreateCopyableFrom(IIECPLObject libElement, LookupCriteria concretePartCriteria = null);
    VelvoTroLibElement CreateCopyableFrom(LookupByLibObject criteria);
    void FillLookupCacheFromPLC();
    void ClearLookupCache();
    bool IsCacheEmpty { get; }
    void CacheProxy(PlcLibElementVersionId versionId, ICoreObject instructionProxy);
    void CacheLibElement(PlcLibElementVersionId versionGuid, IIECPLObject part);
    /// <summary>
    /// Returns an IDisposable, which lets callers hold the cache lock for the span of a using
    /// block.
    /// </summary>
    IDisposable LockLibElementCache(bool disallowCopyToPlc);
  }
}
