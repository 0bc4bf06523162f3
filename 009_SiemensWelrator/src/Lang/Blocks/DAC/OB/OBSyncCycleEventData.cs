/*
 * Exposes the isochronous (synchronous cycle) settings of one OB block: its allowed process image
 * partition, application cycle, delay times and IO system bus number. Properties resolve the
 * block's IEC object from the wrapped OB instance on each access, then read expando block
 * attributes, the single attached synchronous-cycle event from the OB event manager, or hardware
 * configuration helpers. Getters fall back to sentinel values such as 0xFFFF, 0, ulong.MaxValue or
 * uint.MaxValue when data is missing. Setters write back through the block or hardware helpers and
 * raise BlockLogicException when a value is rejected or not allowed.
 */
namespace Siemens.Welrator.Lang.Blocks.DAC.OB
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.Blocks.DOL;
  using Siemens.Welrator.Lang.Model.Blocks;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.LogService;
  using static Siemens.Welrator.PlcLanguages.StringDefs;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using Siemens.Automation.Basics;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.BusinessLogic;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Welrator.Lang.Blocks.DOL.OB;

  /// <summary>
  /// This class handles all data that are based on a synchronous cycle OB
  /// </summary>
  internal sealed class OBSyncCycleEventData : IOBSyncCycleEventData
  {
    /// <summary>
    /// This and the next two properties are recomputed on every access and never cached, so they
    /// always follow the current core object of OBInstance.
    /// </summary>
    private IWorkingContext WorkingContext => IEPCLExtensions.GetWorkingContext(this.IECPLObject);

    /// <summary>
    /// Every expando attribute read and block cast in this class goes through this object, not
    /// through OBInstance directly.
    /// </summary>
    private IIECPLObject IECPLObject => IecplUtilities.GetIECPLObject(((IBusinessLogicObject)this.OBInstance).CoreObject);

    private IOBEventManager OBEventManager => InternalUtilities.GetLanguageService<IOBEventManager>(this.IECPLObject);

    private ICodeBlockInternal OBInstance { get; }

    private IPipUtilities PipUtilities { get; }

    private IHwcnUtilitiesFacade HwcnUtilitiesFacade { get; }

    /// <summary>
    /// All three dependencies are required; a null argument throws ArgumentNullException before any
    /// state is stored.
    /// </summary>
    public OBSyncCycleEventData(ICodeBlockInternal obInstance, IPipUtilities pipUtilities, IHwcnUtilitiesFacade hwcnUtilitiesFacade)
    {
      if (obInstance == null)
      {
        throw new System.ArgumentNullException(nameof(obInstance));
      }

      if (pipUtilities == null)
      {
        throw new System.ArgumentNullException(nameof(pipUtilities));
      }

      if (hwcnUtilitiesFacade == null)
      {
        throw new System.ArgumentNullException(nameof(hwcnUtilitiesFacade));
      }

      this.OBInstance = obInstance;
      this.PipUtilities = pipUtilities;
      this.HwcnUtilitiesFacade = hwcnUtilitiesFacade;

    }

    public bool IsSynchronousCycleOB => OBSubtypes.EqualsSynchronousCycle(this.IECPLObject.Subtype);

    public uint SynchronousPIP
    {
      get
      {
        // The SyncCycleObAllowedPIP blob is decoded into a PIP list, and only its first entry is
        // used, even when the list holds several.
        var plist = this.PipUtilities.GetPipListFromBinaryBlob((CoreBlob)((IExpandoAttributeAccess)(IBlock)this.IECPLObject).GetExpandoBlockAttribute("SyncCycleObAllowedPIP"));

        if (plist.Count > 0)
        {
          return plist[0];
        }

        // no valid syncronous cycle PIP was found, so return default value
        return 0xFFFF;
      }

      set
      {
        // throws if invalid
        if (!((PlusCodeBlock)(IBlock)this.IECPLObject).TrySetSynchronousPIPValue(value, out string errorMessage))
        {
          // The validation text from the block is appended so the caller sees why the value was
          // refused.
          throw new BlockLogicException("Couldn't set SynchronousPIP due to the following error: " + errorMessage);
        }
        
      }
    }

    public float IsochronApplicationCycle
    {
      get
      {
        float applicationCycle = 0.0f;
        // A stored application cycle attribute takes priority; only when it is absent is the
        // smallest possible cycle computed from the block.
        if (((IExpandoAttributeAccess)(IBlock)this.IECPLObject).GetExpandoBlockAttribute("SyncCycleObApplCycle") != null)
        {
          applicationCycle = (float)((IExpandoAttributeAccess)(IBlock)this.IECPLObject).GetExpandoBlockAttribute("SyncCycleObApplCycle");
        }
        else
        {
          float minimumAppCycle;

          if (OBEventUtil.GetSmallestApplicationCycle((IBlock)this.IECPLObject, out minimumAppCycle))
          {
            applicationCycle = minimumAppCycle;
          }
          else
          {
            // When no minimum can be determined, the result stays 0.0 in either branch.
            if (OpnsStaticHelper.IsOpennessModeActive(this.WorkingContext))
            {
              applicationCycle = 0f;
            }
          }
        }

        return applicationCycle;
      }

      set
      {
        ((PlusCodeBlock)this.OBInstance).SetIsochronApplicationCycle(value);
      }
    }

    public uint HWCNConfiguredDelayTime
    {
      get
      {
        uint hwcnDelayTime = 0;
        long isoTCAValue;

        List<uint> pipList = OBEventUtilities.GetPipList((IBlock)this.IECPLObject);

        // The isochronous Tca value from the hardware configuration for the block's PIP list
        // becomes the delay; if none is valid, 0 is returned.
        if (HwcnUtilities.TryGetIsoTcaValid((IBlock)this.IECPLObject, out isoTCAValue, pipList))
        {
          hwcnDelayTime = (uint)isoTCAValue;
        }
        else
        {
          if (OpnsStaticHelper.IsOpennessModeActive(this.WorkingContext))
          {
            hwcnDelayTime = 0;
          }
        }

        return hwcnDelayTime;
      }
    }

    public ulong ApplicationSelectedDelayTime
    {
      get
      {
        // With AutomaticMinimum set, the hardware delay is reported instead of the stored
        // TCA_Start; ulong.MaxValue signals that no synchronous-cycle event is attached.
        ISynchronousCycleEventData cycleEventData = this.GetSynchronousCycleEventData();

        if (cycleEventData != null)
        {
          if  (cycleEventData.AutomaticMinimum)
          {
            return this.HWCNConfiguredDelayTime;
          }
          else
          {
            return cycleEventData.TCA_Start;
          }
        }

        return ulong.MaxValue;
      }

      set
      {
        // The value is narrowed to uint and written twice: first into the event's TCA_Start, then
        // into the hardware configuration for the current PIP list.
        this.GetSynchronousCycleEventData().TCA_Start = (uint)value;
        List<uint> pipList = OBEventUtilities.GetPipList((IBlock)this.IECPLObject);
        HwcnUtilities.SetTcaStart((IBlock)this.IECPLObject, (uint)value, pipList);
      }
    }

    public uint HWCNConfiguredBusNumber
    {
      get
      {
        // uint.MaxValue stays as the result unless the block has exactly one synchronous-cycle
        // event and the IO system lookup succeeds.
        uint hwcnConfiguredBusNumber = uint.MaxValue;
        var oBEventManager = InternalUtilities.GetLanguageService<IOBEventManager>(this.IECPLObject);

        if (oBEventManager != null && ((IBusinessLogicObject)this.IECPLObject).CoreObject != null)
        {
          var eventObjects = oBEventManager.GetEvents(((IBusinessLogicObject)this.IECPLObject).CoreObject);

          if (eventObjects != null && ((ICollection)eventObjects).Count == 1 && eventObjects[0].IsTypeOf(SynchronousCycleEventData.FullName))
          {
            var isTyping = GetIoSystemDisplayNumber((IBlock)this.IECPLObject, out var ioSystemDisplayNumber);
            if (isTyping)
            {
              hwcnConfiguredBusNumber = ioSystemDisplayNumber;
            }
          }
        }

        return hwcnConfiguredBusNumber;
      }
      set
      {
        // The bus number is read-only; any assignment throws.
        throw new BlockLogicException("Setting value of attribute IsochronDistributedIO is not allowed.");
      }
    }

    private bool GetIoSystemDisplayNumber(IBlock block, out uint ioSystemDisplayNumber)
    {
      ioSystemDisplayNumber = uint.MaxValue;
      // This uses the same allowed-PIP attribute as SynchronousPIP, so both describe the same
      // partitions.
      var pipList = this.PipUtilities.GetPipListFromBinaryBlob((CoreBlob)((IExpandoAttributeAccess)(IBlock)this.IECPLObject).GetExpandoBlockAttribute("SyncCycleObAllowedPIP"));

      // Only the display number is kept from the carrier data; the result is the facade's success
      // flag.
      bool succursfuly = HwcnUtilitiesFacade.GetIoSystemCarrierData(block, out string _, out ioSystemDisplayNumber, out uint _, pipList);
      if (succursfuly)
      {
        return true;
      }

      return false;
    }

    private ISynchronousCycleEventData GetSynchronousCycleEventData()
    {
      ISynchronousCycleEventData cycleData = null;
      // The event manager may be absent, in which case eventObjects stays null and the method
      // returns null.
      var eventObjects = this.OBEventManager?.GetEvents(((IBusinessLogicObject)this.OBInstance).CoreObject);

      // Null is returned unless exactly one event is attached and it is a synchronous-cycle event.
      if (eventObjects != null && ((ICollection)eventObjects).Count == 1 && eventObjects[0].IsTypeOf(SynchronousCycleEventData.FullName))
      {
        cycleData = eventObjects[0].GetAttributeSet<ISynchronousCycleEventData>();
      }

      return cycleData;
    }
  }

}
