/*
 * Models a module with one virtual channel that chooses its message bands once, in the
 * constructor, from the node's channel-errors-flat flag. When the flag is set, it advertises the
 * consistent channel, submodule and MFS bands plus the array-diag status band; otherwise it
 * advertises the plain channel, submodule and MFS bands. It also records whether the subtype text
 * ends with ".PM-E", which IsPME reports.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using System;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using System.Collections.Generic;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
  public class PnioDnnModuleVirtualChannel : PnioDnnModule
  {
    private bool m_IsPME;
    /// <summary>
    /// Copied from the NodeBase in the constructor and not updated; SupportedMessageTypes is its
    /// only reader.
    /// </summary>
    private bool m_xSDiag_PNIOChannelErrorsFlat;
    private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = PnioDnnModuleVirtualChannel.InternSupportedMessageTypes();
    private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanalFlat = PnioDnnModuleVirtualChannel.InternSupportedMessageTypesAndKanalFlat();

    private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
    {
      return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
      {
        {
          MessageBandType.BAND_COMP_ALARM,
          AlarmCategoryTypeId.ALCT_MODULF_CLASS
        },
        {
          MessageBandType.BAND_CHANNEL_DIAG_INFO,
          AlarmCategoryTypeId.ALCT_CHANNEL_DIAGNOSTICS_INFO
        },
        {
          MessageBandType.BAND_SUBMOD_DIAG_INFO,
          AlarmCategoryTypeId.ALCT_SUBMOD_DIAGNOSTICS_INFO
        },
        {
          MessageBandType.BAND_MFS_DIAG_INFO,
          AlarmCategoryTypeId.ALCT_MFS_DIAGNOSTICS_INFO
        }
      };
    }

    private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanalFlat()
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
        },
        {
          MessageBandType.BAND_ARRAYDIAG_STATUSINFO_CONSISTENT,
          AlarmCategoryTypeId.ALCT_ARRAYDIAG_STATUSINFO_CONSISTENT
        }
      };
    }

    public PnioDnnModuleVirtualChannel(AdapterType adapterType, IStation
      station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider
      serviceProvider)
      : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
    {
      // The subtype text feeds a suffix match, so a subtype ending in ".PM-E" makes m_IsPME true.
      string instance = "";
      if (nodeBaseInfo != null && nodeBaseInfo.Subtype != null)
        instance = nodeBaseInfo.Subtype.ToString();
      this.m_IsPME = DnnModule.EndsWithInvariantCulture(instance, ".PM-E");
      // With no NodeBase the flag is false, so the plain band table is used.
      if (nodeBaseInfo.NodeBase != null)
        this.m_xSDiag_PNIOChannelErrorsFlat = nodeBaseInfo.NodeBase.IsSDiagPNIOChannelErrorsFlat;
      else
        this.m_xSDiag_PNIOChannelErrorsFlat = false;
    }

    /// <summary>
    /// Reports one channel regardless of the node.
    /// </summary>
    public override int GetChannelCount()
    {
      int channelCount = 1;
      return channelCount;
    }

    public override bool IsPME()
    {
      return this.m_IsPME;
    }

    /// <summary>
    /// Both tables start with the component alarm band. The flat table uses the consistent band
    /// variants and adds the array-diag status band, giving five entries against four.
    /// </summary>
    internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
    {
      get
      {
        if (this.m_xSDiag_PNIOChannelErrorsFlat)
          return (IDictionary<MessageBandType, AlarmCategoryTypeId>) PnioDnnModuleVirtualChannel.s_SupportedMessageTypesAndKanalFlat;
        return (IDictionary<MessageBandType, AlarmCategoryTypeId>) PnioDnnModuleVirtualChannel.s_SupportedMessageTypes;
      }
    }
  }
}
