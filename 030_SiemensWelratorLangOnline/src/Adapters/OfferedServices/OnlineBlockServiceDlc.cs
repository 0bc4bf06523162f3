/*
 * Adapts a block API based on ICoreObject to an inner service that works on ISwControllerTarget
 * and ISoftwareBlock objects. Attach creates two factories and loads the inner IOnlineBlockService
 * by name through the working context's DLC manager. Detach drops all three, so members work only
 * between Attach and Detach. Nearly every member follows one path: validate the core object, wrap
 * it into a controller target, forward the call, and convert any returned software blocks back
 * into core objects through ICoreObjectConvertible. When the inner service returns null, the
 * caller gets null or an empty collection rather than an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
  internal class OnlineBlockServiceDlc : DlcBase, IOnlineBlockService
  {
    private BlockFactory m_blockFactory;
    private SwControllerTargetFactory m_controllerTargetFactory;
    /// <summary>
    /// Inner service that does the real work; it is null before Attach and after Detach.
    /// </summary>
    private Siemens.Welrator.Lang.Online.OfferedServices.IOnlineBlockService m_onlineBlockService;
    protected override void Attach()
    {
      base.Attach();
      this.m_controllerTargetFactory = new SwControllerTargetFactory();
      this.m_blockFactory = new BlockFactory();
      // The as cast yields null instead of throwing when the loaded DLC does not implement the
      // inner interface.
      this.m_onlineBlockService = this.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.OfferedServices.IOnlineBlockService") as Siemens.Welrator.Lang.Online.OfferedServices.IOnlineBlockService;
    }

    protected override void Detach()
    {
      this.m_onlineBlockService = (Siemens.Welrator.Lang.Online.OfferedServices.IOnlineBlockService) null;
      this.m_controllerTargetFactory = (SwControllerTargetFactory) null;
      this.m_blockFactory = (BlockFactory) null;
      base.Detach();
    }

    /// <summary>
    /// Guard shared by most members: a null target raises ArgumentNullException, and a target from
    /// another working context raises WorkingContextException, whose message carries the current
    /// scope.
    /// </summary>
    private void ThrowIfTargetIsInvalid(ICoreObject target)
    {
      if (target == null)
        throw new ArgumentNullException(nameof (target));
      if (target.GetWorkingContext() != this.WorkingContext)
        throw new WorkingContextException("target object does not belong to this working context. Current working context scope is " + this.WorkingContext.Scope);
    }

    ConnectResult IOnlineBlockService.Connect(ICoreObject onlineTargetCoreObj)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      // This short overload always uses NPLConfigRealTime and never asks the user for a password.
      return this.m_onlineBlockService.Connect(target, NeededProtectionLevel.NPLConfigRealTime, false);
    }

    ConnectResult IOnlineBlockService.Connect(
      ICoreObject onlineTargetCoreObj,
      NeededProtectionLevel protectionLevel,
      bool askUserForPassword)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      return this.m_onlineBlockService.Connect(target, protectionLevel, askUserForPassword);
    }

    void IOnlineBlockService.Disconnect(ICoreObject onlineTargetCoreObj)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      this.m_onlineBlockService.Disconnect(target);
    }

    ICoreObject IOnlineBlockService.GetBlockObject(
      ICoreObject onlineTargetCoreObj,
      ICoreObject offlineBlockObject)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      // The offline block is checked only for null; ThrowIfTargetIsInvalid covers the target
      // alone, so the block's working context is not compared.
      if (offlineBlockObject == null)
        throw new ArgumentNullException(nameof (offlineBlockObject));
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      // The offline core object is wrapped as an ISoftwareBlock before it is handed to the inner
      // lookup.
      ISoftwareBlock block = m_blockFactory.CreateOfflineBlock(offlineBlockObject);
      ISoftwareBlock blockObject = this.m_onlineBlockService.GetBlockObject(target, block);
      // A missing online block gives null; otherwise the block is cast to ICoreObjectConvertible,
      // which throws InvalidCastException if the block does not implement it.
      return blockObject != null ? ((ICoreObjectConvertible) blockObject).ToCoreObject() : (ICoreObject) null;
    }

    ICoreObject IOnlineBlockService.GetBlockObject(
      ICoreObject onlineTargetCoreObj,
      BlockClass type,
      int number)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      // Lookup here is by block class plus number, without any offline partner.
      ISoftwareBlock swBlock = this.m_onlineBlockService.GetBlockObject(target, type, number);
      return swBlock != null ? ((ICoreObjectConvertible) swBlock).ToCoreObject() : (ICoreObject) null;
    }

    IReadOnlyCollection<ICoreObject> IOnlineBlockService.GetBlockObjects(ICoreObject onlineTargetCoreObj)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      IReadOnlyCollection<ISoftwareBlock> offlineBlocks = this.m_onlineBlockService.GetBlockObjects(target);
      if (offlineBlocks != null)
      {
        // Capacity matches the inner count, and blocks keep the inner service's order.
        List<ICoreObject> iCoreObjectList = new List<ICoreObject>(offlineBlocks.Count);
        foreach (ISoftwareBlock softwareBlock in (IEnumerable<ISoftwareBlock>) offlineBlocks)
        {
          ICoreObject coreObject = ((ICoreObjectConvertible) softwareBlock).ToCoreObject();
          iCoreObjectList.Add(coreObject);
        }
        return (IReadOnlyCollection<ICoreObject>) iCoreObjectList;
      }
      // An empty array instead of null lets callers enumerate the result without a null check.
      return (IReadOnlyCollection<ICoreObject>) Array.Empty<ICoreObject>();
    }

    /// <summary>
    /// foundBlocks is assigned on both paths, and the returned count always equals
    /// foundBlocks.Count.
    /// </summary>
    int IOnlineBlockService.GetBlockObjects(
      ICoreObject onlineTargetCoreObj,
      BlockClass type,
      out IList foundBlocks)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      IReadOnlyCollection<ISoftwareBlock> offlineBlocks = this.m_onlineBlockService.GetBlockObjects(target, type);
      if (offlineBlocks != null)
      {
        List<ICoreObject> iCoreObjectList = new List<ICoreObject>(offlineBlocks.Count);
        foreach (ISoftwareBlock softwareBlock in (IEnumerable<ISoftwareBlock>) offlineBlocks)
        {
          ICoreObject coreObject = ((ICoreObjectConvertible) softwareBlock).ToCoreObject();
          iCoreObjectList.Add(coreObject);
        }
        foundBlocks = (IList) iCoreObjectList;
        return iCoreObjectList.Count;
      }
      // An array seen as IList is fixed-size, so Add on this empty result throws
      // NotSupportedException.
      foundBlocks = (IList) Array.Empty<ICoreObject>();
      return 0;
    }

    IReadOnlyCollection<ICoreObject> IOnlineBlockService.GetBlockObjects(
      ISwUnit onlineUnit,
      BlockClass type)
    {
      if (onlineUnit == null)
        throw new ArgumentNullException(nameof (onlineUnit));
      // The unit must be an ISplSwUnit whose Manager is an IBusinessLogicObject; that manager's
      // core object serves as the controller target.
      ICoreObject coreObject = ((IBusinessLogicObject) ((ISplSwUnit) onlineUnit).Manager).CoreObject;
      this.ThrowIfTargetIsInvalid(coreObject);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(coreObject);
      List<ICoreObject> iCoreObjectList = new List<ICoreObject>();
      // The inner service returns every block of this class for the whole target, and the loop
      // keeps only those of this unit.
      IReadOnlyCollection<ISoftwareBlock> offlineBlocks = this.m_onlineBlockService.GetBlockObjects(target, type);
      if (offlineBlocks != null)
      {
        string name = onlineUnit.Name;
        foreach (ISoftwareBlock softwareBlock in (IEnumerable<ISoftwareBlock>) offlineBlocks)
        {
          // Names compare case-insensitively with the invariant culture, so unit "Unit_A" matches
          // a block whose UnitName is "unit_a"; a block with a null UnitName never matches.
          if (name.Equals(softwareBlock.UnitName, StringComparison.InvariantCultureIgnoreCase))
          {
            ICoreObject coreObject1 = ((ICoreObjectConvertible) softwareBlock).ToCoreObject();
            iCoreObjectList.Add(coreObject1);
          }
        }
      }
      return (IReadOnlyCollection<ICoreObject>) iCoreObjectList;
    }

    System.Collections.ICollection IOnlineBlockService.GetOnlineOnlys(
      ICoreObject onlineTargetCoreObj,
      IBrowsingFilter filter)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      // ToList copies the browsables into a List, which implements ICollection; LINQ throws
      // ArgumentNullException if the inner service returns null.
      return (System.Collections.ICollection) ((IEnumerable<IBrowsable>) this.m_onlineBlockService.GetOnlineOnlys(target, filter)).ToList<IBrowsable>();
    }

    /// <summary>
    /// Only null is rejected here; the working context is not checked, so an object from another
    /// context is passed on.
    /// </summary>
    bool IOnlineBlockService.IsInOnlineState(ICoreObject offlineTargetCoreObj)
    {
      if (offlineTargetCoreObj == null)
        throw new ArgumentNullException(nameof (offlineTargetCoreObj));
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(offlineTargetCoreObj);
      return this.m_onlineBlockService.IsInOnlineState(target);
    }

    object IOnlineBlockService.ReadBlock(
      ICoreObject onlineTargetCoreObj,
      OamBlockType type,
      int number,
      OamBlockReadFlags readFlags)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      // The inner result is returned unchanged; its runtime type is whatever the inner service
      // produces.
      return this.m_onlineBlockService.ReadBlock(target, type, number, readFlags);
    }

    void IOnlineBlockService.ResumePLCEvents(ICoreObject onlineTargetCoreObj)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      // Resume is forwarded as is; this adapter keeps no count of earlier suspensions.
      this.m_onlineBlockService.ResumePLCEvents(target);
    }

    bool IOnlineBlockService.LoadDocument(ICoreObject onlineTarget, SplDocument document)
    {
      this.ThrowIfTargetIsInvalid(onlineTarget);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTarget);
      // The document is passed through without a null check of its own.
      return this.m_onlineBlockService.LoadDocument(target, document);
    }

    void IOnlineBlockService.SuspendPLCEvents(ICoreObject onlineTargetCoreObj)
    {
      this.ThrowIfTargetIsInvalid(onlineTargetCoreObj);
      ISwControllerTarget target = this.m_controllerTargetFactory.CreateTarget(onlineTargetCoreObj);
      // Suspend is forwarded independently of Resume, and the pairing of the two is left to the
      // caller.
      this.m_onlineBlockService.SuspendPLCEvents(target);
    }
  }
}
