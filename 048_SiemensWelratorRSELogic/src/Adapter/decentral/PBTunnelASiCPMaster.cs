/*
 * Represents an ASi CP master reached through a PB tunnel, and one subtype check in the
 * constructor decides its diagnostic behaviour. When the subtype equals the ET200SP ASi master
 * string, it offers the consistent channel, submodule and MFS bands, reports no DS1 support and
 * may override its text list. The constructor also keeps the station, node, container and service
 * provider for building ASi slaves. It also opens the node's virtual address enumerator, which
 * slave creation consumes, and draws a subsystem id from the counter passed by reference.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Subtype = Siemens.Welrator.RSE.Logic.Services.Subtype;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Hardware;
using Siemens.Welrator.RSE.Logic.Services;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
  public class PBTunnelASiCPMaster : ASiCPMaster
  {
    /// <summary>
    /// Set true in the constructor and not changed afterwards, so text list 6 becomes 8 wherever it
    /// is checked.
    /// </summary>
    private bool m_xSDiag_PNIOChannelErrorsFlat;
    /// <summary>
    /// True only for the ET200SP ASi master subtype; it selects the wider band table, turns off DS1
    /// support and enables the text-list override.
    /// </summary>
    private bool m_xBGMitKanalDiagOhneDS1Diag;
    private int m_UniqueDPSubsystemID;
    /// <summary>
    /// Shared cursor over the node's virtual addresses; each GetNextVirtualAdress call advances it,
    /// so addresses are consumed once and in order.
    /// </summary>
    private IEnumerator<IVirtualAddress> m_VirtualAdressEnumerator;
    private bool m_Is300erCP;
    /// <summary>
    /// Holds 64 entries indexed by slave slot; a null entry counts as free when dummy slaves are
    /// added.
    /// </summary>
    private ASiSlave[] m_ASiSlaveArray64;
    /// <summary>
    /// Kept from the constructor so CreateAsiSlave can give new slaves the same station, container
    /// and service provider.
    /// </summary>
    private IStation m_station;
    private INodeBaseInfo m_nodeBaseInfo;
    private IModuleContainer m_container;
    private IServiceProvider m_serviceProvider;
    private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = PBTunnelASiCPMaster.InternSupportedMessageTypes();
    private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanal = PBTunnelASiCPMaster.InternSupportedMessageTypesAndKanal();

    private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
    {
      return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
      {
        {
          MessageBandType.BAND_COMP_ALARM,
          AlarmCategoryTypeId.ALCT_MODULF_CLASS
        },
        {
          MessageBandType.BAND_COMP_INFO,
          AlarmCategoryTypeId.ALCT_DP_INFO
        }
      };
    }

    private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanal()
    {
      return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
      {
        {
          MessageBandType.BAND_COMP_ALARM,
          AlarmCategoryTypeId.ALCT_MODULF_CLASS
        },
        {
          MessageBandType.BAND_CHANNEL_DIAG_INFO_CONSISTENT,
          AlarmCategoryTypeId.ALCT_CHANNEL_DIAGNOSTICS_INFO_CONSISTENT
        },
        {
          MessageBandType.BAND_SUBMOD_DIAG_INFO_CONSISTENT,
          AlarmCategoryTypeId.ALCT_SUBMOD_DIAGNOSTICS_INFO_CONSISTENT
        },
        {
          MessageBandType.BAND_MFS_DIAG_INFO_CONSISTENT,
          AlarmCategoryTypeId.ALCT_MFS_DIAGNOSTICS_INFO_CONSISTENT
        }
      };
    }

    /// <summary>
    /// maxSubsystemId goes by reference to the base constructor and again to
    /// CalculateUniqueDPSubsystemID, so the caller's counter reflects both.
    /// </summary>
    public PBTunnelASiCPMaster(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider, ref int maxSubsystemId)
      : base(adapterType, station, nodeBaseInfo, container, serviceProvider, ref maxSubsystemId)
    {
      if (container == null)
        throw new ArgumentNullException(nameof (container));
      if (nodeBaseInfo == null)
        throw new ArgumentNullException(nameof (nodeBaseInfo));
      string instance;
      if (nodeBaseInfo != null && nodeBaseInfo.Subtype != null)
        instance = nodeBaseInfo.Subtype.ToString();
      else
        instance = "";
      this.m_xBGMitKanalDiagOhneDS1Diag = Siemens.Welrator.Rse.Logic.Adapter.DnnModule.EqualWithInvariantCulture("ET200SP.CP.ASi.Master", instance);
      this.m_xSDiag_PNIOChannelErrorsFlat = true;
      this.m_Is300erCP = false;
      this.m_ASiSlaveArray64 = new ASiSlave[64];
      this.m_station = station;
      this.m_nodeBaseInfo = nodeBaseInfo;
      this.m_container = container;
      this.m_serviceProvider = serviceProvider;
      // The enumerator comes from ComponentInfo.NodeBase and stays null when either is missing;
      // GetNextVirtualAdress then returns null.
      this.m_VirtualAdressEnumerator = this.PrepareVirtualCollection();
      this.m_UniqueDPSubsystemID = ASiCPMaster.CalculateUniqueDPSubsystemID(ref maxSubsystemId);
    }

    private IEnumerator<IVirtualAddress> PrepareVirtualCollection()
    {
      IEnumerator<IVirtualAddress> virtualAddressEnumerator = (IEnumerator<IVirtualAddress>) null;
      if (this.ComponentInfo != null && this.ComponentInfo.NodeBase != null)
        virtualAddressEnumerator = this.ComponentInfo.NodeBase.VirtualCollection;
      return virtualAddressEnumerator;
    }

    /// <summary>
    /// Advances the shared enumerator one step and returns its current element, or null when there
    /// is no enumerator or the current element is null.
    /// </summary>
    private IVirtualAddress GetNextVirtualAdress()
    {
      IVirtualAddress virtualAddress = (IVirtualAddress) null;
      if (this.m_VirtualAdressEnumerator != null)
      {
        this.m_VirtualAdressEnumerator.MoveNext();
        if (this.m_VirtualAdressEnumerator.Current != null)
          virtualAddress = this.m_VirtualAdressEnumerator.Current;
      }
      return virtualAddress;
    }

    /// <summary>
    /// The geographic ids are read directly from ComponentInfo.GeoAddress, while SubSlotId is fixed
    /// at 0.
    /// </summary>
    public override uint SubsystemId
    {
      get
      {
        return this.ComponentInfo.GeoAddress.SubSystemId;
      }
    }

    public override uint StationId
    {
      get
      {
        return this.ComponentInfo.GeoAddress.StationId;
      }
    }

    public override uint RackId
    {
      get
      {
        return this.ComponentInfo.GeoAddress.RackId;
      }
    }

    public override uint SlotId
    {
      get
      {
        return this.ComponentInfo.GeoAddress.SlotId;
      }
    }

    public override uint SubSlotId
    {
      get
      {
        return 0;
      }
    }

    public override CLinkInfos ClassicLinkInterfaces
    {
      get
      {
        return CLinkInfos.CI_ASINTERFACE;
      }
    }

    public override bool SupportsDiagnostic()
    {
      return !this.m_Is300erCP;
    }

    /// <summary>
    /// ET200SP ASi masters get the four-entry table with the consistent channel, submodule and MFS
    /// bands; all others get the component alarm and info bands.
    /// </summary>
    internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
    {
      get
      {
        if (this.m_xBGMitKanalDiagOhneDS1Diag)
          return (IDictionary<MessageBandType, AlarmCategoryTypeId>) PBTunnelASiCPMaster.s_SupportedMessageTypesAndKanal;
        return (IDictionary<MessageBandType, AlarmCategoryTypeId>) PBTunnelASiCPMaster.s_SupportedMessageTypes;
      }
    }

    public override bool IsValidSubComponent(INodeBaseInfo componentInfo)
    {
      return false;
    }

    /// <summary>
    /// A node counts when its grandparent passes HWCheck.ASiCPMasterisDPASiLink; a null node or
    /// null parent at either level gives false.
    /// </summary>
    private static bool isMasterFromASiLink(INodeBaseInfo node)
    {
      bool isMaster = false;
      if (node != null)
      {
        INodeBaseInfo parent = node.Parent;
        if (parent != null)
          isMaster = PBTunnelASiCPMaster.isHeadFromASiLink(parent);
      }
      return isMaster;
    }

    private static bool isHeadFromASiLink(INodeBaseInfo node)
    {
      bool isHead = false;
      if (node != null)
      {
        INodeBaseInfo nodeBaseInfo = node.Parent;
        if (nodeBaseInfo != null)
          isHead = HWCheck.ASiCPMasterisDPASiLink(nodeBaseInfo);
      }
      return isHead;
    }

    /// <summary>
    /// Counts the free entries, then pulls up to that many virtual addresses and creates a slave
    /// for each free slot. The slot is twice Address, plus one when AddressInfo is 66, and the ASi
    /// address is the slot plus one. For example, Address 5 with AddressInfo 66 gives slot 11 and
    /// ASi address 12; otherwise it gives slot 10 and address 11. The loop stops as soon as no
    /// address is returned.
    /// </summary>
    private void AddDummyASiSlavesto64(IList<IModule> modules, Peripherie peripherie)
    {
      int emptyCount = 0;
      for (int index = 0; index < 64; ++index)
      {
        if (this.m_ASiSlaveArray64[index] == null)
          ++emptyCount;
      }
      for (int index = 0; index < emptyCount; ++index)
      {
        IVirtualAddress nextVirtualAdress = this.GetNextVirtualAdress();
        if (nextVirtualAdress == null)
          break;
        int address = (int) nextVirtualAdress.Address;
        int slaveIndex = address * 2;
        if (nextVirtualAdress.AddressInfo == 66UL)
          ++slaveIndex;
        int iVirtualAddress = (int) nextVirtualAdress.DnnId;
        if (this.m_ASiSlaveArray64[slaveIndex] == null)
        {
          ASiSlave asiSlave = this.CreateAsiSlave((byte) (slaveIndex + 1), iVirtualAddress, peripherie);
          modules.Add(asiSlave);
        }
      }
    }

    /// <summary>
    /// Builds a child node under this master's node with a fixed slave subtype, the given periphery
    /// and product level, and no device item type. It then wraps the node in an ASiSlave whose
    /// parent module is this master.
    /// </summary>
    private ASiSlave CreateAsiSlave(byte asiAdress, int iVirtualAddress, Peripherie peripherie)
    {
      Subtype nodetype = new Subtype("S7300.CP.ASi.Slave");
      NodeBaseInfo nodeBaseInfo = new NodeBaseInfo(this.m_nodeBaseInfo, (ISubtype) nodetype);
      nodeBaseInfo.Peripherie = peripherie;
      nodeBaseInfo.HierarchyLevel = HierarchyLevel.PRODUCT;
      nodeBaseInfo.DeviceItemType = (IRSEDeviceItemType) null;
      return new ASiSlave(AdapterType.AT_ASISLAVE, this.m_station, nodeBaseInfo, this.m_container, this.m_serviceProvider, (IModule) this, asiAdress, iVirtualAddress);
    }

    public override int GetUniqueDPSubsystemID()
    {
      return this.m_UniqueDPSubsystemID;
    }

    /// <summary>
    /// Overrides the base id only for the ET200SP subtype when GetAdditonalTextListId is negative:
    /// it uses 8 when channel errors are flat, else 6. Because the flat flag is set true in the
    /// constructor, that case yields 8.
    /// </summary>
    public override int GetNormalTextListId()
    {
      int textListId = base.GetNormalTextListId();
      if (this.m_xBGMitKanalDiagOhneDS1Diag && this.GetAdditonalTextListId() < 0)
      {
        if (this.IsSDiagPNIOChannelErrorsFlat())
          textListId = 8;
        else
          textListId = 6;
      }
      return textListId;
    }

    /// <summary>
    /// Turns a base result of 6 into 8 while channel errors are flat; any other id passes through
    /// unchanged.
    /// </summary>
    public override int GetAlarmTextListId(AlarmCategoryTypeId actID)
    {
      int alarmTextListId = base.GetAlarmTextListId(actID);
      if (alarmTextListId == 6 && this.IsSDiagPNIOChannelErrorsFlat())
        alarmTextListId = 8;
      return alarmTextListId;
    }

    public override bool IsSDiagPNIOChannelErrorsFlat()
    {
      return this.m_xSDiag_PNIOChannelErrorsFlat;
    }

    public override bool ASiMasterSupportDS1()
    {
      return !this.m_xBGMitKanalDiagOhneDS1Diag;
    }

    public override bool ASiMasterSupportTunnelDiag()
    {
      return true;
    }
  }
}
