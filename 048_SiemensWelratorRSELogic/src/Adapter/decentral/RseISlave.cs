/*
 * Models an I-slave that raises component alarms in the master-system category and reports both
 * DPV0 and DPV1 alarm modes. It supports diagnostics in the current configuration only when the
 * base check passes and a flag holds. That flag is computed once in the constructor from the first
 * child's DnnId. Its PROFIBUS address is read from the node's PBPhysicalAddress.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
  public class RseISlave : DpSlave
  {
    private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = RseISlave.InternSupportedMessageTypes();
    private bool m_LocalAdressExistForTransferArea0;

    private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
    {
      return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
      {
        {
          MessageBandType.BAND_COMP_ALARM,
          AlarmCategoryTypeId.ALCT_MASTER_SYSTEM
        }
      };
    }

    public RseISlave(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
      : base(adapterType, station, nodeBaseInfo, serviceProvider)
    {
      this.m_LocalAdressExistForTransferArea0 = RseISlave.GetLocalAdressExistForTransferArea0(nodeBaseInfo);
    }

    /// <summary>
    /// True only when the node has a first child whose NodeBase DnnId is below 49152. For example,
    /// 300 gives true and 49153 gives false, while no children, a null NodeBase or a null node give
    /// false.
    /// </summary>
    private static bool GetLocalAdressExistForTransferArea0(INodeBaseInfo nodeBaseInfo)
    {
      bool localAddressExists = false;
      if (nodeBaseInfo != null && nodeBaseInfo.Children.Count > 0)
      {
        ushort? dnnId = nodeBaseInfo.Children[0].NodeBase?.DnnId;
        localAddressExists = dnnId.HasValue && dnnId.Value < 49152;
      }
      return localAddressExists;
    }

    public override int GetNormalTextListId()
    {
      return 1;
    }

    public override Peripherie GetPeripherie()
    {
      return Peripherie.PIP_PERIPHERY;
    }

    public override SlaveAlarmModes GetSlaveAlarmMode()
    {
      return SlaveAlarmModes.SAM_DPV1_ALARM | SlaveAlarmModes.SAM_DPV0_ALARM;
    }

    public override int GetProfibusAddress()
    {
      // Returns -1 when ComponentInfo or its NodeBase is missing.
      int profibusAddress = -1;
      if (this.ComponentInfo != null && this.ComponentInfo.NodeBase != null)
        profibusAddress = this.ComponentInfo.NodeBase.PBPhysicalAddress;
      return profibusAddress;
    }

    internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
    {
      get
      {
        return (IDictionary<MessageBandType, AlarmCategoryTypeId>) RseISlave.s_SupportedMessageTypes;
      }
    }

    /// <summary>
    /// Both the base check and the transfer-area flag must hold; the flag is not consulted when the
    /// base check fails.
    /// </summary>
    public override bool SupportsDiagnosticsInCurrentConfiguration()
    {
      if (base.SupportsDiagnosticsInCurrentConfiguration())
        return this.m_LocalAdressExistForTransferArea0;
      return false;
    }
  }
}
