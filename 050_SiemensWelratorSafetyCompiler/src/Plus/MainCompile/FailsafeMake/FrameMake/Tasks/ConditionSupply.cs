/*
 * Answers yes/no questions that frame generation asks about the current runtime group. These cover
 * whether an optional block exists, whether safety mode can be disabled, whether there are several
 * runtime groups, whether the disabled-safety-mode timeout applies and whether base IDs are
 * supported. Block existence goes through a table built once in the constructor. The table maps
 * each supported Block to a check against either the plain tree's runtime group or the coded
 * tree's used system blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
  internal class ConditionSupply : IConditionSupply
  {
    private readonly IPlainTree m_PlainTree;
    private readonly ICodedTree m_CodedTree;

    private Dictionary<Block, Func<bool>> m_MappingFuncs;
    /// <summary>
    /// ctor.
    /// </summary>
    public ConditionSupply(IPlainTree plainTree, ICodedTree codedTree)
    {
      m_PlainTree = plainTree ?? throw new ArgumentNullException(nameof(plainTree));
      m_CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
      Map();
    }

    public bool IsSafetyModeCanBeDisabled() => m_PlainTree.Runtimegroup.FCpu.FProgramSettings.SafetyModeCanBeDisabled;
    /// <summary>
    /// Count() enumerates all runtime groups of the failsafe program; the result is true only for
    /// two or more.
    /// </summary>
    public bool HasMultipleRuntimeGroups() => m_PlainTree.Runtimegroup.FCpu.FailsafeProgram.Runtimegroups.Count() > 1;
    public bool Exists(Block block)
    {
      // Only the five blocks in Map are supported; any other Block throws KeyNotFoundException
      // from the dictionary indexer.
      return m_MappingFuncs[block]();
    }

    public bool DisabledSafetyModeTimeout()
    {
      // List.Contains matches exactly and case-sensitively, so "V2.3" gives false while "V2.4" or
      // "v2.3" give true.
      IList<string> specificSafetySystemVersions = new List<string>
        {"V1.6", "V2.0", "V2.1", "V2.2", "V2.3"};

      string runtimegroupVersion = m_PlainTree.Runtimegroup.FCpu.FProgramSettings.SafetySystemVersion;
      // A missing or empty version gives false, the same result as a listed version.
      if (string.IsNullOrEmpty(runtimegroupVersion))
      {
        return false;
      }

      return !specificSafetySystemVersions.Contains(runtimegroupVersion);
    }

    public bool SupportBaseId(string coverIdbName)
    {
      var fCpu = m_PlainTree.Runtimegroup.FCpu;

      // With an IDB name, the CPU and the module whose IDB has exactly that name must both support
      // base IDs, and no matching module gives false. Without a name, only the CPU flag counts.
      if (!string.IsNullOrEmpty(coverIdbName))
      {
        return fCpu.IsBaseIdSupported && fCpu.FModules.Any(module => module.Idb.Name.Equals(coverIdbName) && module.ModuleInformationExtension.IsBaseIdSupported);
      }

      return fCpu.IsBaseIdSupported;
    }

    #region ConditionMaps
    private bool ExistsFGlobalCorrectionFc()
    {
      return m_PlainTree.Runtimegroup.FrameLogicBlocks.HasGlobalCorrectionBlock;
    }
    private bool ExistsPreProcessor()
    {
      return m_PlainTree.Runtimegroup.MainBlocks.HasPreProcessor;
    }
    private bool ExistsPostProcessor()
    {
      return m_PlainTree.Runtimegroup.MainBlocks.HasPostProcessor;
    }
    private bool ExistsFAckGl()
    {
      // Only whether the block is present matters; the block that is found is discarded.
      return m_CodedTree.UsedSystemBlocks.TryGetPlainAckGlForRuntimegroup(m_PlainTree.Runtimegroup, out _);
    }
    private bool ExistsFAckGlCoded()
    {
      return m_CodedTree.UsedSystemBlocks.TryGetCodedAckGlForRuntimegroup(m_PlainTree.Runtimegroup, out _);
    }
    #endregion

    private void Map()
    {
      m_MappingFuncs = new Dictionary<Block, Func<bool>>
      {
        {Block.FGlobalCorrectionBlock, ExistsFGlobalCorrectionFc},
        {Block.FAckGl, ExistsFAckGl},
        {Block.FAckGlCoded, ExistsFAckGlCoded},
        {Block.PreProcessor, ExistsPreProcessor},
        {Block.PostProcessor, ExistsPostProcessor},
      };
    }

  }
}
