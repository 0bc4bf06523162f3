/*
 * Models a module inside an I-slave that picks its supported message bands once, in the
 * constructor, from whether it is DPV0. DPV0 modules get only the component alarm band, and all
 * others also get the component info band. Which slot counts as the head module depends on the
 * parent's subtype.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
  public class ISlaveModule : DpDnnModule
  {
    private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesDPV1S7 = ISlaveModule.InternSupportedMessageTypesDPV1S7();
    private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesDPV0 = ISlaveModule.InternSupportedMessageTypesDPV0();
    /// <summary>
    /// Set once from IsDPV0 in the constructor and not refreshed, so later node changes do not
    /// alter SupportedMessageTypes.
    /// </summary>
    private bool m_xIsDPV0;

    private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesDPV0()
    {
      return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
      {
        {
          MessageBandType.BAND_COMP_ALARM,
          AlarmCategoryTypeId.ALCT_MODULF_CLASS
        }
      };
    }

    private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesDPV1S7()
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

    public ISlaveModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
      : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
    {
      this.m_xIsDPV0 = this.IsDPV0();
    }

    /// <summary>
    /// Expects the head module in slot 2, or in slot 0 when the parent's subtype text is exactly
    /// the CP1200 slave string. For example, slot 0 under that parent returns true, while slot 0
    /// under any other parent returns false.
    /// </summary>
    public override bool IsHeadModule()
    {
      int headModuleSlot = 2;
      if (this.ComponentInfo != null && this.ComponentInfo.Parent != null)
      {
        ISubtype subtype = this.ComponentInfo.Parent.Subtype;
        if (subtype != null && subtype.ToString() == "Internal.ISlave.Slave.CP1200")
          headModuleSlot = 0;
      }
      return this.GetSlot() == headModuleSlot;
    }

    public override Peripherie GetPeripherie()
    {
      return Peripherie.PIP_PERIPHERY;
    }

    internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
    {
      get
      {
        if (this.m_xIsDPV0)
          return (IDictionary<MessageBandType, AlarmCategoryTypeId>) ISlaveModule.s_SupportedMessageTypesDPV0;
        return (IDictionary<MessageBandType, AlarmCategoryTypeId>) ISlaveModule.s_SupportedMessageTypesDPV1S7;
      }
    }
  }
}
