/*
 * Models the master system under an IEPBMaster and links itself to that master when constructed,
 * so the master can report this system's id. It has no diagnostics, disables slave alarms and
 * takes its address from its parent node.
 */
using System;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
  public class IEPBMasterSystem : CentralSubModuleMasterSystem
  {
    public IEPBMasterSystem(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
      : base(adapterType, station, nodeBaseInfo, serviceProvider)
    {
      // Linking happens only when the parent node's associated component is already an IEPBMaster;
      // otherwise the master stays unattached and keeps returning -1.
      IEPBMaster master = IEPBMasterSystem.GetMaster(nodeBaseInfo);
      if (master == null)
        return;
      master.SetMasterSystem(this);
    }

    public override bool SupportsDiagnostic()
    {
      return false;
    }

    /// <summary>
    /// Uses the parent node's DnnId, or 49185 when there is no ComponentInfo, parent or NodeBase;
    /// the type is vendor in both cases.
    /// </summary>
    public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
    {
      ushort addressValue = 49185;
      INodeBaseInfo parentNode;
      if (this.ComponentInfo != null)
      {
        parentNode = this.ComponentInfo.Parent;
      }
      else
      {
        parentNode = (INodeBaseInfo) null;
      }
      if (parentNode != null && parentNode.NodeBase != null)
        addressValue = parentNode.NodeBase.DnnId;
      return new ComponentInfoBaseGetAddressReturnValue((int) addressValue, AddressType.ADTP_VENDOR);
    }

    public override SlaveAlarmModes GetSlaveAlarmMode()
    {
      return SlaveAlarmModes.SAM_DISABLED;
    }

    public static IEPBMaster GetMaster(INodeBaseInfo node)
    {
      IEPBMaster iepbMaster = (IEPBMaster) null;
      if (node != null && node.Parent != null)
        iepbMaster = node.Parent.AssociatedComponent as IEPBMaster;
      return iepbMaster;
    }
  }
}
