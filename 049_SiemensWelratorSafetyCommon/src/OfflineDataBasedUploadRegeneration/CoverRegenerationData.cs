/*
 * Builds, from an F-CPU, its blocks and its F-modules, the lookups used to regenerate cover-module
 * data. The constructor fills most of them once: cover modules (sorted by logical address and in
 * input order), driver-concept code and instance blocks keyed by name, and instance blocks keyed
 * by the start address in their M_SEND or M_REC member, split into shadow ("SH_" names) and
 * user-relevant sets. The F-CPU core object, the multi-instance members of each schema and a
 * prefix index of instance block names are built on first use and cached. Name lookup falls back
 * to that prefix index when the exact name is not found.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FModuleParameters;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Model.FOM.Supplements.DriverConcepts.F_COVER;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration
{
  internal class CoverRegenerationData : ICoverRegenerationData
  {
    private readonly IFCpu                                    m_FCpu;
    private          ICoreObject                              m_FCpuCoreObject;
    private readonly IHwcnInfo                                m_HwcnInfo;
    /// <summary>
    /// Filled by GetMultiinstanceMembers, one entry per schema code block; entries are never
    /// removed or refreshed.
    /// </summary>
    private readonly IDictionary<IFCodeBlock, IDictionary<string, IFDataMember>> m_MultiinstancesForSchemata;
    /// <summary>
    /// Stays null until GetPeripheryInstanceBlocksByPrefix first runs. It is then built from
    /// PeripheryInstanceBlocks as set by the constructor.
    /// </summary>
    private          IDictionary<string, IFInstanceDataBlock> m_PeripheryInstanceBlocksByPrefix;

    public CoverRegenerationData(IFCpu                     fCpu,
                                 IEnumerable<IFBlock>      allFBlocks,
                                 IEnumerable<IFModule>     fModules,
                                 IHwcnInfo                 hwcnInfo)
    {
      m_FCpu    = fCpu;
      m_HwcnInfo = hwcnInfo;

      // ToArray runs the sort and the driver-concept lookup once, so later enumerations do not
      // repeat them.
      this.CoverModules = fModules.Select(t => t.GetDriverConceptModule<ICoverModule>())
                                  .OrderBy(t => t.Module.ModuleInformation.LogicalAdr)
                                  .ToArray();
      this.CoverModulesUnsorted = fModules.Select(t => t.GetDriverConceptModule<ICoverModule>()).ToArray();

      var relevantFBlocks = allFBlocks.Where(PeripheryBlocksFilter).ToArray();

      // ToDictionary throws if two relevant blocks share a name.
      this.PeripheryCodeBlocks = relevantFBlocks.OfType<IFCodeBlock>().ToDictionary(t => t.Name, t => t);
      this.PeripheryInstanceBlocks = relevantFBlocks.OfType<IFInstanceDataBlock>().ToDictionary(t => t.Name, t => t);


      this.PeripheryUserRelevantInstanceBlocksByStartAddress = GetPeripheryInstanceBlocksByStartAddress(relevantFBlocks.OfType<IFInstanceDataBlock>(), out var dictShadowidbs);
      this.PeripheryShadowInstanceBlocksByStartAddress = dictShadowidbs;
      m_MultiinstancesForSchemata = new Dictionary<IFCodeBlock, IDictionary<string, IFDataMember>>();
    }

    private IDictionary<string, IFInstanceDataBlock> GetPeripheryInstanceBlocksByStartAddress(IEnumerable<IFInstanceDataBlock> instanceBlocks, out IDictionary<string, IFInstanceDataBlock> dictShadowidbs)
    {
      var dict = new Dictionary<string, IFInstanceDataBlock>();
      dictShadowidbs = new Dictionary<string, IFInstanceDataBlock>();
      foreach (var fidb in instanceBlocks)
      {
        // M_SEND wins when a block has both members; blocks with neither are left out of both
        // maps.
        var db = fidb.BlockInterface.Children.FirstOrDefault(t => t.Name == "M_SEND") ??
                 fidb.BlockInterface.Children.FirstOrDefault(t => t.Name == "M_REC");
        if (db != null)
        {
          var sas = db.GetChildByName("dnSTART_ADDRESS");
          // Blocks whose start address has no explicit value are skipped. Add throws if two blocks
          // in the same map share a start address.
          if (sas.HasExplicitValue)
          {
            if (fidb.Name.StartsWith("SH_"))
            {
              dictShadowidbs.Add(sas.Value, fidb);
            }
            else
            {
              dict.Add(sas.Value, fidb);
            }
          }
        }
      }

      return dict;
    }

    private bool PeripheryBlocksFilter(IFBlock fBlock)
    {
      // A block with no extension can't be classified and is excluded.
      if (!fBlock.HasBlockExtension) return false;
      return fBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.DriverConcepts;
    }

    public IEnumerable<ICoverModule> CoverModules { get; }
    public IEnumerable<ICoverModule> CoverModulesUnsorted { get; }
    public IDictionary<string, IFCodeBlock> PeripheryCodeBlocks { get; }


    public bool GetHwcnAttributeAutomaticNumberFor(ICoverModule coverModule)
    {
      SuccessCode hwcn_succ = SuccessCode.Success; uint ui4_Objundef = uint.MaxValue;
      var gsd = m_HwcnInfo.GetPeripheryUInt32Attribute("Failsafe_IDB_Number_Handling", FCpuCoreObject,
                                                       coverModule.Module.ExtractEncapsulatedCoreObject(),
                                                       ref hwcn_succ, ui4_Objundef);
      // Returns false only when the attribute reads exactly 1; any other value, including the
      // uint.MaxValue default passed for an undefined attribute, gives true.
      return !(gsd == 1);
    }

    /// <summary>
    /// Resolved on first access and reused afterwards.
    /// </summary>
    private ICoreObject FCpuCoreObject => m_FCpuCoreObject ?? (m_FCpuCoreObject = m_FCpu.ExtractEncapsulatedCoreObject());

    
    public IDictionary<string, IFInstanceDataBlock> PeripheryInstanceBlocks { get; }
    public IDictionary<string, IFInstanceDataBlock> PeripheryUserRelevantInstanceBlocksByStartAddress { get; }
    public IDictionary<string, IFInstanceDataBlock> PeripheryShadowInstanceBlocksByStartAddress { get; }
    public IEnumerable<ICoverChannel> GetChannelsRelevantForUserRelevantSchema(ICoverModule coverModule)
    {
      // With zero or one cover criteria every channel counts; with two or more, only input
      // channels do.
      return coverModule.CoverCriterias.Count() <= 1 ? coverModule.Channels : coverModule.Channels.Where(t => t.Channel.IsInput);
    }

    public IEnumerable<ICoverChannel> GetChannelsRelevantForShadowSchema(ICoverModule coverModule)
    {
      return coverModule.Channels.Where(t => t.Channel.IsOutput);
    }


    public IDictionary<string, IFDataMember> GetMultiinstanceMembers(IFCodeBlock coverSchema)
    {
      // The first call for a schema collects the static children in the cover sub-instance
      // context, keyed by name (a duplicate name throws). Later calls return the cached
      // dictionary.
      if (!m_MultiinstancesForSchemata.TryGetValue(coverSchema, out var members))
      {
        members = coverSchema.BlockInterface.Statics.Children.Where(t => t.AreYouA(DataMemberContext.CoverTypeSubInstance))
                                                         .ToDictionary(t => t.Name, t => t);
        m_MultiinstancesForSchemata.Add(coverSchema, members);
      }

      return members;
    }

    public bool TryGetInstanceDataBlockByName(string name, out IFInstanceDataBlock block)
    {
      // add backward-compatibility if the cover-module has changed its peripheral adress
      if (PeripheryInstanceBlocks.TryGetValue(name, out block)) return true;

      var instanceBlocksByPrefix = GetPeripheryInstanceBlocksByPrefix();
      // A null value marks a prefix shared by several blocks, so the null check makes an ambiguous
      // prefix a miss. For example, "DB12_7" is not found exactly, but it still matches the single
      // block "DB12_5" through the prefix "DB12".
      if (instanceBlocksByPrefix.Count() != 0 && instanceBlocksByPrefix.TryGetValue(GetAddressPrefix(name), out block) && block != null) return true; // try: fallback to other 

      return false;
    }

    private IDictionary<string, IFInstanceDataBlock> GetPeripheryInstanceBlocksByPrefix()
    {
      if (m_PeripheryInstanceBlocksByPrefix == null)
      {
        m_PeripheryInstanceBlocksByPrefix = new Dictionary<string, IFInstanceDataBlock>();
        foreach (var kv in PeripheryInstanceBlocks)
        {
          // Names without an underscore get no prefix entry and can only be found by their exact
          // name.
          if (kv.Key.Contains('_')) // filtering to relevant address names
          {
            var mainAddressPrefix = GetAddressPrefix(kv.Key);
            if (!m_PeripheryInstanceBlocksByPrefix.ContainsKey(mainAddressPrefix)) // add as find store
            {
              m_PeripheryInstanceBlocksByPrefix.Add(mainAddressPrefix, kv.Value);
            }
            else // same prefix can not be uniquely identified, store null
            {
              // After this the key exists, so any further block with the same prefix keeps the
              // entry null.
              m_PeripheryInstanceBlocksByPrefix[mainAddressPrefix] = null;
            }
          }
        }
      }
      return m_PeripheryInstanceBlocksByPrefix;
    }

    private string GetAddressPrefix( string name)
    {
      // The search skips the "SH_" part so shadow names keep it. "SH_DB12_5" gives "SH_DB12",
      // "DB12_5" gives "DB12", and "DB12" or "SH_X" has no further underscore, so the whole name
      // is returned.
      var index = name.StartsWith("SH_") ? name.IndexOf('_',3) : name.IndexOf('_');
      return index < 0 ? name : name.Substring(0, index);
    }
  }
}
