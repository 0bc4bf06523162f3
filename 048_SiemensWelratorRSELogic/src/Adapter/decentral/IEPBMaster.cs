/*
 * Models a master sub-module that reports itself as an IEPB link master rather than a DP master or
 * head module, with no diagnostics, one channel and no supported message bands. It learns its I/O
 * system only when an IEPBMasterSystem built beneath it calls SetMasterSystem, so
 * GetConnectedIoSystemId returns -1 until then. Its address is read from its first child node, so
 * the result depends on that child already existing.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
  public class IEPBMaster : DpMasterSubModul
  {
    /// <summary>
    /// Null until SetMasterSystem is called; GetConnectedIoSystemId reads null as no connected
    /// system.
    /// </summary>
    private IEPBMasterSystem m_IEPBMasterSystem;
    private int m_iSubstAddress;
    /// <summary>
    /// Empty table shared by all instances, so this master advertises no message band types.
    /// </summary>
    private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = IEPBMaster.InternSupportedMessageTypes();

    private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
    {
      return new Dictionary<MessageBandType, AlarmCategoryTypeId>();
    }

    public IEPBMaster(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
      : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
    {
      if (container == null)
        throw new ArgumentNullException(nameof (container));
    }

    /// <summary>
    /// Passes the redundant flag through to the attached master system and returns its id, or -1
    /// when none is attached.
    /// </summary>
    public override int GetConnectedIoSystemId(bool redundant)
    {
      int systemId = -1;
      if (this.m_IEPBMasterSystem != null)
        systemId = this.m_IEPBMasterSystem.GetSystemId(redundant);
      return systemId;
    }

    public override bool IsHeadModule()
    {
      return false;
    }

    public override HierarchyLevel GetHierarchy()
    {
      return HierarchyLevel.PRODUCT;
    }

    /// <summary>
    /// Takes the DnnId of the first child's NodeBase, falling back to 49153 when there is no child
    /// or it has no NodeBase; the type is PROFINET in both cases.
    /// </summary>
    public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
    {
      ushort addressValue = 49153;
      INodeBaseInfo firstChild = Siemens.Welrator.Rse.Logic.Adapter.Component.GetFirstChild(this.ComponentInfo);
      if (firstChild != null && firstChild.NodeBase != null)
        addressValue = firstChild.NodeBase.DnnId;
      return new ComponentInfoBaseGetAddressReturnValue((int) addressValue, AddressType.ADTP_PROFINET);
    }

    public override int GetNormalTextListId()
    {
      return 6;
    }

    public override bool SupportsDiagnostic()
    {
      return false;
    }

    public override bool IsDPMaster()
    {
      return false;
    }

    public override int GetChannelCount()
    {
      return 1;
    }

    public override CLinkInfos ClassicLinkInterfaces
    {
      get
      {
        return CLinkInfos.CI_PROFIBUS;
      }
    }

    internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
    {
      get
      {
        return (IDictionary<MessageBandType, AlarmCategoryTypeId>) IEPBMaster.s_SupportedMessageTypes;
      }
    }

    public override bool IsIEPBLinkMaster()
    {
      return true;
    }

    /// <summary>
    /// Called from the IEPBMasterSystem constructor; a later call replaces the earlier system.
    /// </summary>
    internal void SetMasterSystem(IEPBMasterSystem iEPBMasterSystem)
    {
      this.m_IEPBMasterSystem = iEPBMasterSystem;
    }

    internal void SetSubstAddress(int iSubstAddress)
    {
      this.m_iSubstAddress = iSubstAddress;
    }
  }
}
